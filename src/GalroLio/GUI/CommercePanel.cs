/*
 * Market panel that switches between a buy view and a sell view and passes user actions to an
 * IControl. SetControl must run before the update methods, because they read _control, and the
 * inventory and cart are initialized there. Buy mode shows the buy tabs and shopping cart, and
 * sell mode shows the sell tabs and shipment display. DoUpdate and UpdateSellTimeModel refresh
 * only whichever of these is active, using time values pulled from the control.
 */
using TMPro;
using UnityEngine;

namespace GalroLio.GUI {

  [GUIElement(Type = ElementType.Panel)]
  public class CommercePanel : GUIPanel {
    [SerializeField] private GameObject _buyTabs = default;
    [SerializeField] private GameObject _sellTabs = default;
    [SerializeField] private TextMeshProUGUI _zoneText = default;
    [SerializeField] private MarketShoppingCartDisplay _shoppingCart = null;
    [SerializeField] private ShipmentDisplay _shipmentDisplay = null;
    [SerializeField] private InventoryBag _inventory = null;
    [SerializeField] private RenameRecolorWidgetSpawner _renameRecolorWidgetSpawner = null;
    private RenameRecolorWidget _renameRecolorWidget;

    IControl _control = null;

    public override string GetPanelName() {
      return global::Utilities.Localization.Localizer.Instance["TITLE_Commerce"];
    }

    public void SetControl(IControl control, uint entityID, SessionManager session) {
      _control = control;
      // The slot filter lambda accepts every slot.
      _inventory.Initialize(_control.GetSlotPrefab(), (InventorySlotData slot)=>true);
      _shoppingCart.Initialize();
      // Cart increase and decrease events go straight to the control; nothing here removes these
      // handlers, so each SetControl call subscribes them again.
      _shoppingCart.MaterialAmountIncreased += _control.IncreaseMaterialOrder;
      _shoppingCart.MaterialAmountDecreased += _control.DecreaseMaterialOrder;

      // The rename/recolor widget is optional. When its spawner is assigned, the widget is created
      // with the control's rename callback and filled with the current entity name.
      if (_renameRecolorWidgetSpawner != null) {
        _renameRecolorWidget = _renameRecolorWidgetSpawner.Initialize(this, entityID, session, _control.SendEntityName, null);
        _renameRecolorWidget.SetName(_control.GetEntityName());
      }
    }

    public void UpdateInventory(IInventory inventory) {
      _inventory.UpdateState(inventory);
    }

    public void SwitchPalletMode() {
      _control.SwitchPalletModeSend();
    }

    public void SwitchPanelMode(bool isBuy) {
      _buyTabs.SetActive(isBuy);
      _shoppingCart.gameObject.SetActive(isBuy);
      _sellTabs.SetActive(!isBuy);
      _shipmentDisplay.gameObject.SetActive(!isBuy);
      // The zone label key depends on the mode: the tier01 buy zone or the tier01 sell zone.
      _zoneText.text = isBuy ? global::Utilities.Localization.Localizer.Instance["bld_buyzone_tier01"] : global::Utilities.Localization.Localizer.Instance["bld_sellzone_tier01"];
    }

    public void UpdateBuyPlaceState(BuyPlaceStateModel buyPlaceModel) {
      _shoppingCart.UpdateBuyPlaceState(buyPlaceModel);
    }

    public void UpdateSellTimeModel(SellTimeModel sellTime) {
      // Sell-time data is ignored while the shipment display is hidden, which is the case in buy
      // mode.
      if(_shipmentDisplay.gameObject.activeSelf) {
        _shipmentDisplay.UpdateSellTimeModel(sellTime);
        _shipmentDisplay.UpdateTime(_control.GetDayPrecise(),_control.GetDayDuration());
      }
    }

    public override void DoUpdate() {
      if (_shoppingCart.gameObject.activeSelf) {
        _shoppingCart.DoUpdate(_control.GetTime());
      }
      if(_shipmentDisplay.gameObject.activeSelf) {
        _shipmentDisplay.UpdateTime(_control.GetDayPrecise(),_control.GetDayDuration());
      }
    }

    /// <summary>
    /// Operations the panel needs from the game side: material orders, the slot prefab, time and
    /// day values, pallet mode switching, and reading and sending the entity name.
    /// </summary>
    public interface IControl {
      void IncreaseMaterialOrder(ushort materialID);
      void DecreaseMaterialOrder(ushort materialID);
      InventorySlot GetSlotPrefab();
      float GetTime();
      float GetDayPrecise();
      float GetDayDuration();
      void SwitchPalletModeSend();
      string GetEntityName();
      void SendEntityName(string newName);
    }
  }
}
