/*
 * A panel that shows a building's price, floor area, buy and sell zone counts and floor-plan
 * image, plus a buy button. Initilaize must be called first to route the button to the control's
 * BuyBuilding. UpdateBuildingData then refreshes every field.
 */
using UnityEngine;
using TMPro;
using Utilities.Localization;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Panel)]
    public class BuildingForSalePanel : GUIPanel
    {
        [SerializeField] private TMP_Text _priceLabel;
        [SerializeField] private TMP_Text _sizeLabel;
        [SerializeField] private TMP_Text _buyZoneLabel;
        [SerializeField] private TMP_Text _sellZoneLabel;
        [SerializeField] private RawImage _floorPlan;
        [SerializeField] private GUIButton _buyButton;

        /// <summary>
        /// The single action the panel hands off to its controller.
        /// </summary>
        public interface IControl
        {
            void BuyBuilding();
        }

        private IControl _control;

        public void Initilaize(IControl control)
        {
            _control = control;
            // Each call adds a click listener bound to the given control.
            _buyButton.OnClick.AddListener(_control.BuyBuilding);
        }

        public void UpdateBuildingData(uint price, int area, int buyZones, int sellZones, Texture2D floorPlan)
        {
            _priceLabel.text = price.ToMonetaryString();
            _sizeLabel.text = string.Format("{0} m²", area.ToSpaceSeparatedValue());
            // A count of zero or less shows a dash. Otherwise the count is followed by an inline
            // TextMeshPro sprite tag; for example, 3 gives "3" and then the buy-zone icon.
            _buyZoneLabel.text = buyZones <= 0 ? "-" : string.Format("{0} <sprite=\"icons_buildables\" name=\"bld_buyzone_tier01\">", buyZones.ToString());
            _sellZoneLabel.text = sellZones <= 0 ? "-" : string.Format("{0} <sprite=\"icons_buildables\" name=\"bld_sellzone_tier01\">", sellZones.ToString());
            _floorPlan.texture = floorPlan;
            // Resizes the image to the texture's pixel dimensions.
            _floorPlan.SetNativeSize();
        }

        public override string GetPanelName()
        {
            return Localizer.Instance["TITLE_Buy_Building"];
        }
    }
}
