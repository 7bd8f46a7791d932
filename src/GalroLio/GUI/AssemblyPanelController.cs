/*
 * Connects an assembly panel for one entity to synchronized game state and to outgoing messages.
 * Initialize must run first: it stores the services, hands this object to the panel as its
 * control, and registers state watchers keyed to the panel. The watcher callbacks cache the latest
 * assembly and player inventory states. They also fill a container of blueprint models, whose add,
 * remove and update events drive the panel's blueprint list. The panel then calls back through the
 * interface methods, which answer from the cached states or send start, cancel, select and rename
 * messages for the entity.
 */
using engineflats;
using FlatBuffers;
using GalroLio.Assets;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public class AssemblyPanelController : AssemblyPanel.IControl
    {
        /// <summary>
        /// Entity whose assembly state is watched, and the target of every assembly and rename
        /// message sent from here.
        /// </summary>
        private uint _entity;

        private AssemblyPanel _panel;

        private TimeManager _timeManager;
        private MessageSender _msgSender;
        private PlayerWatcher _playerWatcher;
        private SessionManager _session;

        /// <summary>
        /// Holds its default value until the first inventory update arrives, and both inventory
        /// queries read from it.
        /// </summary>
        private InventoryState _currentPlayerInventory;
        /// <summary>
        /// Holds its default value until the first assembly update; a null buffer marks that no
        /// assembly state has arrived yet.
        /// </summary>
        private AssemblyState _currentAssemblyState;

        /// <summary>
        /// Holds only blueprints owned by the player's company that are in production phase; each
        /// change is forwarded to the panel through the three handlers wired below.
        /// </summary>
        private ModelContainer<BlueprintModel> _blueprints;

        public void Initialize(AssemblyPanel panel, uint entity, TimeManager timeManager, StateSynchronizer stateSync, MessageSender msgSender, 
            GameAssetDB assetDB, GameDB gameDB, PlayerWatcher playerWatcher, SessionManager session)
        {
            _entity = entity;
            _timeManager = timeManager;
            _msgSender = msgSender;
            _panel = panel;
            _playerWatcher = playerWatcher;
            _session = session;

            // The panel is initialized before any watcher is registered, so it is ready when their
            // callbacks reach it.
            _panel.InitializeAssemblyPanel(this, assetDB, _entity, _session);

            _blueprints = new ModelContainer<BlueprintModel>();
            _blueprints.ModelAdded += _panel.OnBlueprintAdded;
            _blueprints.ModelRemoved += _panel.OnBlueprintRemoved;
            _blueprints.ModelUpdated += _panel.OnBlueprintUpdated;

            // Blueprint definitions are watched without an entity filter, so updates and deletions
            // for any blueprint reach the handlers below.
            PanelStateWatcher.WatchUpdates(panel, stateSync, OnBlueprintStateUpdate, StateType.BlueprintDefinition);
            PanelStateWatcher.WatchDeletions(panel, stateSync, OnBlueprintStateRemoved, StateType.BlueprintDefinition);
            
            // Inventory and task queue watches are keyed to the player's own ID, while the
            // assembly watch is keyed to the panel's entity.
            PanelStateWatcher.WatchUpdates(panel, session.Player.ID, stateSync, OnPlayerInventoryChanged, StateType.Inventory);
            PanelStateDependency.Declare(panel, entity, stateSync, new StateType[] { StateType.Assembly, StateType.Assembly });
            PanelStateWatcher.WatchUpdates(panel, entity, stateSync, OnAssemblyUpdated, StateType.Assembly);
            PanelStateWatcher.WatchUpdates(panel, session.Player.ID, stateSync, OnPlayerTaskQueueChanged, StateType.PlayerTaskQueueStateType);
        }

        /// <summary>
        /// Parses the buffer, caches the result so inventory changes can replay it, and pushes it
        /// to the panel.
        /// </summary>
        private void OnAssemblyUpdated(uint entity, ByteBuffer buffer)
        {
            _currentAssemblyState = AssemblyState.GetRootAsAssemblyState(buffer);
            _panel.UpdateAssemblyState(_currentAssemblyState);
        }

        private void OnPlayerTaskQueueChanged(uint entity, ByteBuffer buffer)
        {
            PlayerTaskQueueState state = PlayerTaskQueueState.GetRootAsPlayerTaskQueueState(buffer);
            // The amount in the player's task queue sets the panel's slider.
            _panel.ChangeSliderAmount(state.Amount);
        }

        private void OnPlayerInventoryChanged(uint entity, ByteBuffer buffer)
        {
            _currentPlayerInventory = InventoryState.GetRootAsInventoryState(buffer);
            // Replays the cached assembly state so the panel re-evaluates it against the new
            // inventory; this is skipped until an assembly state has been received.
            if (_currentAssemblyState.ByteBuffer != null)
            {
                OnAssemblyUpdated(_entity, _currentAssemblyState.ByteBuffer);
            }
        }

        /// <summary>
        /// Builds the model from the session rather than from the passed buffer, then keeps the
        /// container in step. Blueprints of other companies are ignored. A known blueprint that has
        /// left production phase is removed, and one still in production is updated. An unknown
        /// blueprint is added only when it is in production phase.
        /// </summary>
        private void OnBlueprintStateUpdate(uint blueprintID, ByteBuffer blueprintStateBuf)
        {
            BlueprintModel newModel = BlueprintModelBuilder.CreateBlueprintModel(blueprintID, _session);
            if (newModel.OwnerCompnayID != _session.PlayerData.Value.CompanyID) { return; }

            if (_blueprints.ContainsModelWithID(blueprintID))
            {
                if (newModel.Phase != BlueprintDefinitionPhase.ProductionPhase)
                {
                    _blueprints.RemoveModelByID(newModel.ID);
                }
                else
                {
                    _blueprints.UpdateModel(newModel);
                }
            }
            else
            {
                if (newModel.Phase == BlueprintDefinitionPhase.ProductionPhase)
                {
                    _blueprints.AddModel(newModel);
                }
            }
        }

        #region Implemented Methods
        int AssemblyPanel.IControl.GetMaterialAmountInPlayerInventory(ushort materialID)
        {
            // Sums across every slot holding the material; for example, two slots with 5 and 3
            // units give 8.
            int amount = 0;
            for(int i = 0; i < _currentPlayerInventory.SlotsLength; ++i)
            {
                engineflats.InventorySlot? slot = _currentPlayerInventory.Slots(i);
                engineflats.InventorySlot s = (engineflats.InventorySlot)slot;

                if(s.ContentMaterialID == materialID)
                {
                    amount += _currentPlayerInventory.Slots(i).Value.ContentMaterialAmount;
                }
            }

            return amount;
        }

        int AssemblyPanel.IControl.EmptySlotsInPlayerInventory()
        {
            int emptyCounter = 0;
            // Counts the slots whose content type is Empty, giving 0 when the inventory has no
            // slots.
            for (int i = 0; i < _currentPlayerInventory.SlotsLength; i++)
            {
                if (_currentPlayerInventory.Slots(i).Value.ContentType == InventorySlotContentType.Empty)
                {
                    emptyCounter++;
                }
            }

            return emptyCounter;
        }

        private void OnBlueprintStateRemoved(uint blueprintID)
        {
            _blueprints.RemoveModelByID(blueprintID);
        }

        float AssemblyPanel.IControl.GetTime()
        {
            return _timeManager.AbsoluteTime;
        }

        void AssemblyPanel.IControl.StartAssembly(byte amount)
        {
            // Player movement is stopped before the start request is sent.
            _session.GameState.MainGame.PlayerMovement.Input.StopMovement();
            _msgSender.SendStartAssemblyMessage(_entity, amount);
        }

        void AssemblyPanel.IControl.StopAssembly()
        {
            // Sends the cancel for the entity, then cancels the player's current activity through
            // the watcher.
            _msgSender.SendCancelAssemblyMessage(_entity);
            _playerWatcher.CancelActivity();
        }

        void AssemblyPanel.IControl.SelectBlueprint(uint blueprintID)
        {
            _msgSender.SendSelectBlueprintAssemblyMessage(_entity, blueprintID);
        }

        /// <summary>
        /// Returns null when the ID is not in the container, which holds only this company's
        /// production-phase blueprints.
        /// </summary>
        BlueprintModel AssemblyPanel.IControl.GetBlueprintModel(uint blueprintID)
        {
            int modelIndex = _blueprints.FindIndexByID(blueprintID);
            if (modelIndex >= 0)
            {
                return _blueprints[modelIndex];
            }
            return null;
        }

        string AssemblyPanel.IControl.GetEntityName()
        {
            // Falls back to an empty string when the entity has no name state.
            if(_session.StateSync.TryGetStateOfObject(_entity, StateType.Name, out ByteBuffer nameState))
            {
                return NameState.GetRootAsNameState(nameState).Name.LocalizeAndParse();
            }
            
            return string.Empty;
        }

        void AssemblyPanel.IControl.SendEntityName(string newName)
        {
            _session.MsgSender.SendSetNameMessage(_entity, newName);
        }
        #endregion
    }
}
