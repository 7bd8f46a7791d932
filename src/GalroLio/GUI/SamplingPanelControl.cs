using System.Collections.Generic;
using engineflats;
using GalroLio.Assets;

namespace GalroLio.GUI
{
    /// <summary>
    /// Bridges one analysis (sampling) station to its panel: the station state and the player's
    /// inventory and task queue are pushed into the panel, and panel requests become messages for
    /// the station.
    /// </summary>
    public class SamplingPanelControl : SamplingPanel.IControl
    {
        private uint _entity;
        private SamplingPanel _panel;
        private PlayerWatcher _playerWatcher;
        private SessionManager _session;

        private bool _moduleListSet;
        private SamplingStationState _currentStationState;
        private InventoryState _currentPlayerInventory;

        public void Initialize(SamplingPanel panel, uint entity, PlayerWatcher playerWatcher, SessionManager session)
        {
            _entity = entity;
            _playerWatcher = playerWatcher;
            _session = session;

            _panel = panel;
            _panel.Initialize(this, entity, session);

            PanelStateDependency.Declare(panel, entity, session.StateSync, StateType.SamplingStationStateType);
            // The player's inventory is watched before the station, so the first station update
            // already knows how much can be sampled.
            PanelStateWatcher.WatchUpdates(panel, session.Player.ID, session.StateSync, OnPlayerInventoryUpdated, StateType.Inventory);
            PanelStateWatcher.WatchUpdates(panel, session.Player.ID, session.StateSync, OnPlayerTaskQueueUpdated, StateType.PlayerTaskQueueStateType);
            PanelStateWatcher.WatchUpdates(panel, entity, session.StateSync, OnStationUpdated, StateType.SamplingStationStateType);
        }

        /// <summary>
        /// Modules that yield sampling data, in module order.
        /// </summary>
        private Module[] GetSampleableModules()
        {
            var modules = new List<Module>();
            foreach (var module in _session.GameDB.Modules.Values)
            {
                if (module.SamplingDataYield != null && module.SamplingDataYield.Length > 0)
                {
                    modules.Add(module);
                }
            }

            modules.Sort();
            return modules.ToArray();
        }

        private void OnStationUpdated(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            _currentStationState = SamplingStationState.GetRootAsSamplingStationState(buffer);

            // The list is built on the first update; it also applies that state.
            if (!_moduleListSet)
            {
                _moduleListSet = true;
                _panel.UpdateModuleList(GetSampleableModules(), _currentStationState);
            }
            else
            {
                _panel.UpdateSamplingState(_currentStationState);
            }
        }

        private void OnPlayerInventoryUpdated(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            _currentPlayerInventory = InventoryState.GetRootAsInventoryState(buffer);

            // The sampleable amount depends on the inventory, so the last station state is shown
            // again.
            if (_moduleListSet)
            {
                _panel.UpdateSamplingState(_currentStationState);
            }
        }

        private void OnPlayerTaskQueueUpdated(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            var state = PlayerTaskQueueState.GetRootAsPlayerTaskQueueState(buffer);
            _panel.ChangeSliderAmount(state.Amount);
        }

        float SamplingPanel.IControl.GetTime()
        {
            return _session.TimeManager.AbsoluteTime;
        }

        void SamplingPanel.IControl.StartSampling(ushort moduleID, byte amount)
        {
            // The player stops walking before the station is used, as at the crafter.
            _session.GameState.MainGame.PlayerMovement.Input.StopMovement();
            _session.MsgSender.SendStartSamplingMessage(_entity, moduleID, amount);
        }

        void SamplingPanel.IControl.StopSampling()
        {
            _session.MsgSender.SendStopSamplingMessage(_entity);
            _playerWatcher.CancelActivity();
        }

        /// <summary>
        /// The module's material summed over the player's material slots; 0 before the player's
        /// inventory is known.
        /// </summary>
        int SamplingPanel.IControl.GetMaxSampleableAmoutFromPlayerInventory(ushort moduleID)
        {
            if (_currentPlayerInventory.ByteBuffer == null)
            {
                return 0;
            }

            var module = _session.GameDB.Modules.Find(moduleID);
            if (module == null || module.Material == null)
            {
                return 0;
            }

            int amount = 0;
            for (int i = 0; i < _currentPlayerInventory.SlotsLength; i++)
            {
                var slot = _currentPlayerInventory.Slots(i).Value;
                if (slot.ContentType == InventorySlotContentType.Material && slot.ContentMaterialID == module.Material.ID)
                {
                    amount += slot.ContentMaterialAmount;
                }
            }

            return amount;
        }

        void SamplingPanel.IControl.AllowModuleForSampling(ushort moduleID)
        {
            _session.MsgSender.SendAllowModuleForSamplingMessage(_entity, moduleID);
        }

        void SamplingPanel.IControl.DisallowModuleForSampling(ushort moduleID)
        {
            _session.MsgSender.SendDisallowModuleForSamplingMessage(_entity, moduleID);
        }

        string SamplingPanel.IControl.GetEntityName()
        {
            if (_session.StateSync.TryGetStateOfObject(_entity, StateType.Name, out var buffer))
            {
                return NameState.GetRootAsNameState(buffer).Name.LocalizeAndParse();
            }

            return string.Empty;
        }

        void SamplingPanel.IControl.SendEntityName(string newName)
        {
            _session.MsgSender.SendSetNameMessage(_entity, newName);
        }
    }
}
