/*
 * A UI item that shows a material sprite with a badge in one of two layouts: a numeric amount in
 * the bottom-right corner or an uppercase tag centered at the bottom. Its With methods return the
 * item itself, so setup calls can be chained. The badge font size adapts to the item's width
 * whenever the rect size changes.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class CraftingItem : MonoBehaviour
    {
        #region variables
        [SerializeField, FormerlySerializedAs("_amount")] 
        private TMP_Text _amountText = null;
        [SerializeField] private Image _materialImage = null;
        [SerializeField] private Image _amountBackground = null;
        [SerializeField] private StaticGUITooltip _tooltip = null;

        private RectTransform _itemRect;
        private float _itemWidth;
        
        /// <summary>
        /// Amount is set only by WithAmount; WithTag changes the badge text but leaves Amount as it
        /// was.
        /// </summary>
        public int Amount { get; private set; }
        public ushort CustomID { get; private set; }

        #endregion
        #region methods

        public CraftingItem WithAmount(int amount, bool visible = true)
        {
            Amount = amount;
            // These anchors and this pivot pin the badge to the bottom-right corner, shifted 2
            // units outward on both axes.
            _amountBackground.rectTransform.anchorMin = new Vector2(1f, 0f);
            _amountBackground.rectTransform.anchorMax = new Vector2(1f, 0f);
            _amountBackground.rectTransform.pivot = new Vector2(1f, 0f);
            _amountBackground.rectTransform.anchoredPosition = new Vector2(2f, 2f);
            _amountText.text = amount.ToString();

            _amountBackground.gameObject.SetActive(visible);

            return this;
        }

        public CraftingItem WithTag(string tagtext, bool visible = true)
        {
            // These anchors and this pivot center the badge horizontally along the bottom edge, 2
            // units up.
            _amountBackground.rectTransform.anchorMin = new Vector2(0.5f, 0f);
            _amountBackground.rectTransform.anchorMax = new Vector2(0.5f, 0f);
            _amountBackground.rectTransform.pivot = new Vector2(0.5f, 0f);
            _amountBackground.rectTransform.anchoredPosition = new Vector2(0f, 2f);
            _amountText.text = tagtext.ToUpper();

            _amountBackground.gameObject.SetActive(visible);

            return this;
        }

        public CraftingItem WithCustomID(ushort id)
        {
            CustomID = id;

            return this;
        }

        public CraftingItem WithMaterialSprite(Sprite materialSprite)
        {
            _materialImage.sprite = materialSprite;

            return this;
        }

        public CraftingItem WithTooltip(string tooltip)
        {
            _tooltip.Text = tooltip;

            return this;
        }

        public CraftingItem WithTextColor(Color color)
        {
            _amountText.color = color;

            return this;
        }

        public CraftingItem WithColor(Color color)
        {
            _amountBackground.color = color;

            return this;
        }

        public CraftingItem WithFadeInEffect(float pDelay)
        {
            // Text, badge and sprite start fully transparent and then tween to full opacity over
            // 0.5 seconds after the delay. The sprite's tint is also forced to white.
            _amountText.alpha = 0;
            
            var col = _amountBackground.color;
            col.a = 0;
            _amountBackground.color = col;
            _materialImage.color = new Color(1, 1, 1, 0);

            _amountText.DOFade(1, 0.5f).SetDelay(pDelay);
            _amountBackground.DOFade(1, 0.5f).SetDelay(pDelay);
            _materialImage.DOFade(1, 0.5f).SetDelay(pDelay);

            return this;
        }

        #endregion

        private void Awake()
        {
            // Runs the size check once at startup, because Unity calls the dimensions callback
            // only when the size changes.
            OnRectTransformDimensionsChange();
        }

        /// <summary>
        /// Picks the badge font from the current width, for example 12 at a width of 50 and 24 at
        /// 60 or more. It skips a zero width and a width that is unchanged from the last one
        /// applied.
        /// </summary>
        private void OnRectTransformDimensionsChange()
        {
            if (_itemRect == null)
            {
                _itemRect = GetComponent<RectTransform>();
            }

            if (_itemRect.rect.width == 0)
            {
                // seems we aren't ready yet
                return;
            }

            if (_itemWidth == _itemRect.rect.width)
            {
                // no update necessary
                return;
            }

            _itemWidth = _itemRect.rect.width;

            if (_itemWidth < 60)
            {
                _amountText.fontSize = 12;
            }
            else
            {
                _amountText.fontSize = 24;
            }
        }
    }
}
