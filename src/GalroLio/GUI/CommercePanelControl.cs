/*
 * Connects a commerce panel for one entity to synchronized state and outgoing messages. The
 * constructor wires the panel, an open-inventory controller, watchers for market, buy-place and
 * sell-place state, and a sell-time subscription that is removed again when the panel closes.
 * Market and buy-place states are cached so that whichever arrives later can rebuild the buy-place
 * model from both. The IControl methods answer the panel's queries for time, slot prefab and name,
 * and forward order, rename and pallet-mode requests through the message sender.
 */
using FlatBuffers;
using engineflats;
using GalroLio.Assets;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public class CommercePanelControl : CommercePanel.IControl
    {
        CommercePanel _panel;
        MessageSender _msgSender;
        GalroLio.Assets.GameDB _gameDB;
        TimeManager _timeManager;
        GameTimeManager _gameTime;
        SessionManager _session;

        uint _entity;
        ushort _switchPanelModeRequestID;
        InventorySlot _slotPrefab;

        /// <summary>
        /// Last decoded states; each stays null until its first update, and the full buy-place
        /// model needs both.
        /// </summary>
        MarketState? _marketState;
        BuyPlaceState? _buyPlaceState;

        public CommercePanelControl(
            CommercePanel panel,
            uint entity,
            StateSynchronizer stateSync,
            MessageSender msgSender,
            TimeManager timeManager,
            InventoryInteractions inventories,
            GalroLio.Assets.GameDB gameDB,
            SessionManager session)
        {
            _panel = panel;
            _entity = entity;
            _msgSender = msgSender;
            _gameDB = gameDB;
            _session = session;

            _timeManager = timeManager;
            _gameTime = session.GameTimeManager;

            // The first InventorySlot widget, handed to the panel through GetSlotPrefab.
            _slotPrefab = session.GUIElements.Widgets.Get<InventorySlot>(0);
            panel.SetControl(this, _entity, session);

            var openInvController = new OpenInventoryController(panel, entity, inventories, session, UpdateInventory);

            // Market state is watched without passing the entity, unlike the two place states
            // below, which are watched for this entity.
            PanelStateWatcher.WatchUpdates(panel, stateSync, OnMarketStateUpdate, StateType.Market);
            PanelStateWatcher.WatchUpdates(panel, _entity, stateSync, BuyPlaceStateUpdate, StateType.BuyPlaceStateType);
            PanelStateWatcher.WatchUpdates(panel, _entity, stateSync, SellPlaceStateUpdate, StateType.SellPlaceStateType);

            PanelStateDependency.Declare(panel, entity, stateSync, StateType.Inventory, StateType.PalletStateType);
            // Fills the panel with the current inventory right away; the controller is also given
            // UpdateInventory as its callback for later changes.
            UpdateInventory(openInvController);

            // Subscribes to sell-time updates of any object, not only this entity; OnClosed
            // removes this callback again when the panel closes.
            _session.StateSync.RegisterStateUpdateCallback(StateType.SellTimeStateType, SellTimeStateUpdate); 
            var sellStates = _session.StateSync.GetStatesOfType(StateType.SellTimeStateType);
            // If no sell-time state exists yet, nothing is shown until the callback fires.
            foreach (var sellstate in sellStates.States) // Take the first state available only
            {
                SellTimeStateUpdate(sellstate.Key, sellstate.Value);
                break;
            }

            _panel.PanelClosed += OnClosed;
        }

        void OnClosed()
        {
            _session.StateSync.UnregisterStateUpdateCallback(StateType.SellTimeStateType, SellTimeStateUpdate);
        }

        void OnMarketStateUpdate(uint objectId, ByteBuffer marketBuffer)
        {
            _marketState = MarketState.GetRootAsMarketState(marketBuffer);

            BuyPlaceStateModel buyPlaceModel;

            // Without a buy-place state yet, the market-only overload builds the model.
            if (_buyPlaceState.HasValue)
                buyPlaceModel = BuyPlaceStateModelBuilder.CreateBuyPlaceStateModel(_buyPlaceState.Value, _marketState.Value, _gameDB, _gameTime);
            else
                buyPlaceModel = BuyPlaceStateModelBuilder.CreateBuyPlaceStateModel(_marketState.Value, _gameDB);

            _panel.UpdateBuyPlaceState(buyPlaceModel);
        }

        void BuyPlaceStateUpdate(uint objectId, ByteBuffer buyPlaceBuffer)
        {
            // A buy-place state switches the panel with true, a sell-place state with false. The
            // model is rebuilt here only when market state is known; otherwise the next market
            // update builds it.
            _panel.SwitchPanelMode(true);
            _buyPlaceState = BuyPlaceState.GetRootAsBuyPlaceState(buyPlaceBuffer);

            if (_marketState.HasValue)
            {
                var buyPlaceModel = BuyPlaceStateModelBuilder.CreateBuyPlaceStateModel(_buyPlaceState.Value, _marketState.Value, _gameDB, _gameTime);
                _panel.UpdateBuyPlaceState(buyPlaceModel);
            }
        }

        void SellPlaceStateUpdate(uint objectID, ByteBuffer sellStateBuffer)
        {
            _panel.SwitchPanelMode(false);
        }

        void SellTimeStateUpdate(uint entityID, ByteBuffer buffer)
        {
            var sellTimeState = SellTimeState.GetRootAsSellTimeState(buffer);
            // Keeps only the previous and next sell day, which ShipmentDisplay uses as the span
            // for its progress and countdown.
            var sellTimeModel = new SellTimeModel(sellTimeState.PreviousSellDay, sellTimeState.NextSellDay);
            _panel.UpdateSellTimeModel(sellTimeModel);
        }

        void UpdateInventory(OpenInventoryController inv)
        {
            _panel.UpdateInventory(inv.Inventory);
        }

        #region Panel Control Interface Methods

        InventorySlot CommercePanel.IControl.GetSlotPrefab()
        {
            return _slotPrefab;
        }

        float CommercePanel.IControl.GetTime()
        {
            return _timeManager.AbsoluteTime;
        }

        float CommercePanel.IControl.GetDayPrecise()
        {
            return _gameTime.DayPrecise;
        }
        float CommercePanel.IControl.GetDayDuration()
        {
            return _gameTime.DayDurationSeconds;
        }

        void CommercePanel.IControl.SwitchPalletModeSend()
        {
            // The returned request ID is kept so the reply handler can ignore replies to any other
            // request.
            _switchPanelModeRequestID = _msgSender.Requests.SendSwitchPalletModeRequest(SwitchPalletModeReceive, _entity);
        }

        void SwitchPalletModeReceive(ushort requestID, byte[] content, int offset)
        {
            if (requestID != _switchPanelModeRequestID)
                return;
        }

        void CommercePanel.IControl.IncreaseMaterialOrder(ushort materialID)
        {
            _msgSender.SendIncreaseMaterialOrderMessage(_entity, materialID);
        }

        void CommercePanel.IControl.DecreaseMaterialOrder(ushort materialID)
        {
            _msgSender.SendDecreaseMaterialOrderMessage(_entity, materialID);
        }

        string CommercePanel.IControl.GetEntityName()
        {
            // Yields an empty string when the entity has no name state; otherwise the stored name
            // is localized and parsed.
            if (_session.StateSync.TryGetStateOfObject(_entity, StateType.Name, out var buffer))
                return NameState.GetRootAsNameState(buffer).Name.LocalizeAndParse();
            else
                return string.Empty;
        }

        void CommercePanel.IControl.SendEntityName(string newName)
        {
            _session.MsgSender.SendSetNameMessage(_entity, newName);
        }

        #endregion
    }
}
