using TMPro;
using UnityEngine;

namespace GalroLio.GoodCompanion
{
    /// <summary>
    /// A simple text element.
    /// </summary>
    public class GoodCompanionTextElement : GoodCompanionElement
    {
        private TextMeshProUGUI _textMesh = null;

        /// <inheritdoc/>
        protected override void InitializeImpl()
        {
            //Check Element Prefab
            _textMesh = GetComponentInChildren<TextMeshProUGUI>();

            //_elementData.Text is a Unique Translation Key for the quest -> Text
            string translation = global::Utilities.Localization.Localizer.Instance[_elementData.Text];
            // Element text is a translation key, so the localized string is looked up before being
            // parsed for markup.
            _textMesh.text = TextParser.ParseText(translation, null);
            _rectTransform = GetComponent<RectTransform>();

            //Check if we need other alignment
            if (_elementData.Type == "centeredtext" || _elementData.Type == "header")
            {
                _textMesh.alignment = TextAlignmentOptions.Center;
            }
        }

        /// <inheritdoc/>
        public override void SetWidth(float width)
        {
            // A height of 0 lets the text report the height it needs at this width, and the rect
            // takes that height.
            Vector2 size = _textMesh.GetPreferredValues(width, 0);
            _rectTransform.sizeDelta = new Vector2(width, size.y);
        }
    }
}
