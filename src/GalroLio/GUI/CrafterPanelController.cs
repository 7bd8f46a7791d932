/*
 * Connects a CrafterPanel to game state and server messages for one crafter entity. Initialize
 * wires the panel and subscribes to updates of the player's task queue, inventory and crafting
 * capabilities and to the crafter's own state. These callbacks push decoded FlatBuffers states
 * into the panel. Panel requests travel back through the explicit IControl methods and become
 * messages, and the inventory queries work on the most recent cached player inventory.
 */
using UnityEngine;
using engineflats;
using GalroLio.Assets;

namespace GalroLio.GUI
{
    public class CrafterPanelController : CrafterPanel.IControl
    {
        private TimeManager _timeManager;
        private MessageSender _msgSender;

        private uint _entity;
        private CrafterPanel _panel;
        private PlayerWatcher _playerWatcher;

        // Session Manager
        private SessionManager _session;

        // states
        private InventoryState _currentPlayerInventory;
        /// <summary>
        /// This stays a default struct until the first crafter update arrives, and its null
        /// ByteBuffer marks that no crafter state has been received yet.
        /// </summary>
        private CrafterState _currentCrafterState;

        public void Initialize(
            CrafterPanel panel,
            uint entity,
            TimeManager timeManager,
            GameAssetDB assetDB,
            GameDB gameDB,
            MessageSender msgSender,
            StateSynchronizer stateSync,
            PlayerWatcher playerWatcher,
            InventoryInteractions inventories,
            SessionManager session)
        {
            _entity = entity;
            _msgSender = msgSender;
            _timeManager = timeManager;
            _playerWatcher = playerWatcher;
            _session = session;

            _panel = panel;
            // The controller is registered with the panel before InitializePanel runs, so the
            // panel can call back into it during initialization.
            _panel.SetController(this);

            // The entity's own Inventory state decides whether the panel gets inventory handling
            // and the related info texts.
            bool hasInventory = _session.StateSync.HasObjectState(entity, StateType.Inventory);

            _panel.InitializePanel(gameDB, entity, session, hasInventory);

            // The player's task queue, inventory and crafting capabilities are watched on the
            // player's ID, and the crafter state is watched on the crafter entity's ID.
            PanelStateWatcher.WatchUpdates(panel, session.Player.ID, stateSync, PlayerTaskQueueChanged, StateType.PlayerTaskQueueStateType);
            PanelStateWatcher.WatchUpdates(panel, session.Player.ID, stateSync, PlayerInventoryChanged, StateType.Inventory); // needed for calc amount still craftable
            PanelStateWatcher.WatchUpdates(panel, _session.Player.ID, stateSync, OnCraftingCapabilitiesUpdated, StateType.CraftingCapabilitiesStateType);
            PanelStateWatcher.WatchUpdates(panel, entity, stateSync, OnCrafterUpdated, StateType.Crafter);

            if (hasInventory)
            {
                // The shared static info texts are localized and parsed only once, on the first
                // Initialize that finds them unset, and are then reused by every panel.
                if (CrafterPanel.INFO_OUTPUT_NOT_EMPTY == null)
                {
                    CrafterPanel.INFO_OUTPUT_NOT_EMPTY = TextParser.ParseText(global::Utilities.Localization.Localizer.Instance["LBL_Output_not_empty"], null);
                }
                if (CrafterPanel.INFO_INPUT_MATS_NEEDED == null)
                {
                    CrafterPanel.INFO_INPUT_MATS_NEEDED = TextParser.ParseText(global::Utilities.Localization.Localizer.Instance["LBL_Input_materials_needed"], null);
                }

                var inventoryController = new OpenInventoryController(panel, entity, inventories, session, OnInventoryUpdated);
                // The handler is invoked directly once, so the panel shows the inventory contents
                // without waiting for the first change.
                OnInventoryUpdated(inventoryController);
            }
        }

        private void PlayerTaskQueueChanged(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            var state = PlayerTaskQueueState.GetRootAsPlayerTaskQueueState(buffer);

            // The task queue's Amount is forwarded to the panel's slider.
            _panel.ChangeSliderAmount(state.Amount);
        }

        private void PlayerInventoryChanged(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            _currentPlayerInventory = InventoryState.GetRootAsInventoryState(buffer);

            // Replays the last crafter state so the panel re-evaluates it against the new
            // inventory. The replay is skipped until a crafter state has arrived.
            if (_currentCrafterState.ByteBuffer != null)
            {
                OnCrafterUpdated(_entity, _currentCrafterState.ByteBuffer);
            }
        }

        float CrafterPanel.IControl.GetTime()
        {
            return _timeManager.AbsoluteTime;
        }

        private void OnCrafterUpdated(uint entity, FlatBuffers.ByteBuffer crafterStateBuf)
        {
            _currentCrafterState = CrafterState.GetRootAsCrafterState(crafterStateBuf);

            _panel.UpdateCrafterState(_currentCrafterState);
        }

        private void OnCraftingCapabilitiesUpdated(uint entity, FlatBuffers.ByteBuffer capabilitiesStateBuf)
        {
            // Only updates for the player's own ID reach the panel.
            if (entity == _session.Player.ID)
            {
                CraftingCapabilitiesState capabilitiesState = CraftingCapabilitiesState.GetRootAsCraftingCapabilitiesState(capabilitiesStateBuf);

                _panel.UpdateCapabilitiesState(capabilitiesState);
            }
        }

        void CrafterPanel.IControl.SwitchSelectedModule(ushort moduleID)
        {
            _msgSender.SendSwitchSelectedModuleMessage(_entity, moduleID);
        }

        void CrafterPanel.IControl.StartCrafting(byte amount)
        {
            // Player movement is stopped before the start crafting message is sent.
            _session.GameState.MainGame.PlayerMovement.Input.StopMovement();
            _msgSender.SendStartCraftingMessage(_entity, amount);
        }

        void CrafterPanel.IControl.StopCrafting()
        {
            _msgSender.SendStopCraftingMessage(_entity);

            // Stopping also cancels the player's current activity locally, in addition to the
            // server message.
            _playerWatcher.CancelActivity();
        }

        private void OnInventoryUpdated(OpenInventoryController inv)
        {
            _panel.UpdateInventory(inv.Inventory);
        }

        /// <summary>
        /// Subtracts the quantity in every slot holding the material from the required amount. For
        /// example, needing 5 with slots of 3 and 4 gives 5 - 3 - 4 = -2, which is at most 0, so
        /// the result is true.
        /// </summary>
        bool CrafterPanel.IControl.IsMaterialAmountInPlayerInventory(GalroLio.Assets.MaterialAmount materialAmount)
        {
            ushort materialID = materialAmount.Material.ID;
            int amount = (int)materialAmount.Amount;
            for (int i = 0; i < _currentPlayerInventory.SlotsLength; i++)
            {
                if (_currentPlayerInventory.Slots(i).Value.ContentMaterialID == materialID)
                {
                    amount -= _currentPlayerInventory.Slots(i).Value.ContentMaterialAmount;
                }
            }
            return amount <= 0;
        }

        /// <summary>
        /// Totals the material across all slots and divides by the amount needed per craft. For
        /// example, 7 in stock at 3 per craft gives 2. The division is between integers, so it
        /// already truncates before FloorToInt.
        /// </summary>
        int CrafterPanel.IControl.AmountCraftableFromPlayersInventory(GalroLio.Assets.MaterialAmount materialAmount)
        {
            ushort materialID = materialAmount.Material.ID;
            int amount = (int)materialAmount.Amount;
            int totalAmount = 0;
            int amountCraftable = 0;

            for (int i = 0; i < _currentPlayerInventory.SlotsLength; i++)
            {
                if (_currentPlayerInventory.Slots(i).Value.ContentMaterialID == materialID)
                {
                    totalAmount += _currentPlayerInventory.Slots(i).Value.ContentMaterialAmount;
                }
            }

            amountCraftable = Mathf.FloorToInt(totalAmount / amount);

            return amountCraftable;
        }

        /// <summary>
        /// An empty slot offers a full stack of room, and a slot with the same material offers the
        /// stack size minus its current amount. For example, with a stack of 10, one empty slot and
        /// one slot holding 6, the room is 10 + 4 = 14.
        /// </summary>
        bool CrafterPanel.IControl.IsSpaceForMaterialAmountInPlayerInventory(GalroLio.Assets.MaterialAmount materialAmount)
        {
            ushort materialID = materialAmount.Material.ID;
            byte stack = materialAmount.Material.StackSize;
            int spaceInSlots = 0;

            for (int i = 0; i < _currentPlayerInventory.SlotsLength; i++)
            {
                if (_currentPlayerInventory.Slots(i).Value.ContentType == InventorySlotContentType.Empty)
                {
                    spaceInSlots += stack;
                    continue;
                }

                if (_currentPlayerInventory.Slots(i).Value.ContentMaterialID == materialID)
                {
                    spaceInSlots += (stack - _currentPlayerInventory.Slots(i).Value.ContentMaterialAmount);
                }
            }

            return spaceInSlots >= materialAmount.Amount;
        }

        string CrafterPanel.IControl.GetEntityName()
        {
            // The stored name is localized and parsed before it is returned, and an empty string
            // is returned when the entity has no Name state.
            if (_session.StateSync.TryGetStateOfObject(_entity, StateType.Name, out var buffer))
            {
                var state = NameState.GetRootAsNameState(buffer);

                return state.Name.LocalizeAndParse();
            }

            return string.Empty;
        }

        void CrafterPanel.IControl.SendEntityName(string newName)
        {
            _session.MsgSender.SendSetNameMessage(_entity, newName);
        }
    }
}
