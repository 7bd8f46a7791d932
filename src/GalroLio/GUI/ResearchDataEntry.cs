/*
 * One entry shows a research data type's icon, amount and localized tooltip. The widget rebuilds a
 * pooled list of these entries from a data storage model.
 */
using GalroLio.Assets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public class ResearchDataEntry : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;

        [SerializeField]
        private TextMeshProUGUI _amount;

        [SerializeField]
        private StaticGUITooltip _tooltip;

        [SerializeField]
        private UITheme _theme;

        public void SetData(ushort id, Sprite pIcon, uint pAmount, int pChangeAmount, string pTooltipIdentifier)
        {
            _icon.sprite = pIcon;
            _amount.text = pAmount.ToString();
            // The identifier is a localization key, looked up through the Localizer.
            _tooltip.Text = Localizer.Instance[pTooltipIdentifier];
        }
    }

    public class ResearchDataStorageWidget : MonoBehaviour
    {
        [SerializeField]
        ResearchDataEntry _entryPrefab;

        [SerializeField]
        RectTransform _contentRect;

        GUIList<ResearchDataEntry> _list;

        public void Initialize()
        {
            // Initialize must run before UpdateModel, which uses the list it creates.
            _list = new GUIList<ResearchDataEntry>(_contentRect, GalroLio.Utilities.Lifetime.Pooled(_entryPrefab));
        }

        public void UpdateModel(DataStorageModel model)
        {
            // The list is cleared and rebuilt on every update, with one entry per data amount in
            // array order; an empty array leaves it empty.
            _list.Clear();
            for (int i = 0; i < model.DataAmounts.Length; i++)
            {
                AddDataEntry(model.DataAmounts[i]);
            }
        }

        private void AddDataEntry(SamplingDataAmount data)
        {
            var entry = _list.Add();
            entry.SetData(data.Type.ID, data.Type.Icon, data.Amount, 0, data.Type.Name);
        }
    }
}
