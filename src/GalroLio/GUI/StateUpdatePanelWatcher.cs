/*
 * Feeds one state type to a panel from construction until the panel closes. The constructor
 * subscribes to updates and then replays the states that already exist, so the processor gets
 * current data without waiting for the next change. Closing the panel removes both subscriptions.
 */
using FlatBuffers;
using System.Collections.Generic;

namespace GalroLio.GUI
{
    public class StateUpdatePanelWatcher
    {
        private readonly PanelStateWatcher.StateProcessor _stateProcessor;
        private readonly uint _entity;
        private readonly StateSynchronizer _stateSync;
        private readonly StateType _stateType;
        private readonly GUIPanel _panel;

        internal StateUpdatePanelWatcher(GUIPanel panel, uint entity, StateSynchronizer stateSync, PanelStateWatcher.StateProcessor updateFunction, StateType stateType)
        {
            _panel = panel;
            panel.PanelClosed += OnPanelClosed;

            _stateType = stateType;
            _stateSync = stateSync;
            _entity = entity;
            _stateProcessor = updateFunction;

            stateSync.RegisterStateUpdateCallback(_stateType, OnUpdate);
            UpdateInitialStates();
        }

        void UpdateInitialStates()
        {
            // With _entity 0, every stored state of the type is replayed. Otherwise only the
            // watched entity's state is replayed, and nothing happens if it has none yet.
            if (_entity == 0)
            {
                foreach (KeyValuePair<uint, ByteBuffer> s in _stateSync.GetStatesOfType(_stateType).States)
                {
                    _stateProcessor(s.Key, s.Value);
                }
            }
            else
            {
                if(_stateSync.TryGetStateOfObject(_entity, _stateType, out ByteBuffer state))
                {
                    _stateProcessor(_entity, state);
                }
            }
        }

        void OnUpdate(uint entity, ByteBuffer buffer)
        {
            // This uses the same filter as the replay: 0 means every entity, any other id means
            // just that one.
            if (entity != _entity && _entity != 0)
            {
                return;
            }

            _stateProcessor(entity, buffer);
        }

        void OnPanelClosed()
        {
            _stateSync.UnregisterStateUpdateCallback(_stateType, OnUpdate);
            _panel.PanelClosed -= OnPanelClosed;
        }
    }
}
