/*
 * Shows one material chip in a construction row: an icon, an amount and a background tinted by
 * availability. The tooltip component is added on demand and asks this item for its text through
 * the provider interface, which returns the stored material name.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class MaterialCostItem : MonoBehaviour, ProvidedGUITooltip.ITooltipProvider
    {

        [SerializeField]
        private UITheme _theme;
        [SerializeField]
        private Image _amountBackground;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private TMP_Text _amountText;
        private ProvidedGUITooltip _tooltip;

        private string _materialName;

        public MaterialCostItem WithSprite(Sprite materialSprite)
        {
            _icon.sprite = materialSprite;
            return this;
        }

        public MaterialCostItem WithAmount(uint amount)
        {
            _amountText.text = amount.ToString();
            return this;
        }

        public MaterialCostItem WithTooltip(string tooltipText)
        {
            // The tooltip component is added only on the first call; later calls just replace the
            // name it will show.
            if (_tooltip == null)
            {
                _tooltip = this.gameObject.AddComponent<ProvidedGUITooltip>();
                _tooltip.SetTooltipProvider(this);
            }
            _materialName = tooltipText;
            return this;
        }

        public MaterialCostItem WithMissingIndicator(bool missing)
        {
            // Missing materials get the theme's accent color; available ones keep a black
            // background.
            _amountBackground.color = missing ? _theme.Accent : Color.black;

            return this;
        }


        string ProvidedGUITooltip.ITooltipProvider.GetTooltip()
        {
            return _materialName;
        }


    }
}
