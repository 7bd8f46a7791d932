/*
 * Ties a state-created subscription to a panel's lifetime. The constructor registers OnCreation
 * for one state type, and when the panel closes, OnPanelClosed drops that callback and its own
 * PanelClosed handler.
 */
using FlatBuffers;

namespace GalroLio.GUI
{
    public class StateCreationPanelWatcher
    {
        readonly PanelStateWatcher.StateProcessor _stateProcessor;
        readonly StateSynchronizer _stateSync;
        readonly StateType _stateType;
        readonly GUIPanel _panel;
        readonly uint _entity;

        internal StateCreationPanelWatcher(GUIPanel panel, uint entity, StateSynchronizer stateSync, PanelStateWatcher.StateProcessor updateFunction, StateType stateType)
        {
            _panel = panel;
            panel.PanelClosed += OnPanelClosed;

            _entity = entity;
            _stateType = stateType;
            _stateSync = stateSync;
            _stateProcessor = updateFunction;

            stateSync.RegisterStateCreatedCallback(_stateType, OnCreation);
        }

        void OnCreation(uint entity)
        {
            // An _entity of 0 accepts every entity; otherwise creations of other entities are
            // ignored.
            if (_entity != 0 && _entity != entity)
            {
                return;
            }

            // The processor runs only if the new state's buffer can be fetched for that entity.
            if (_stateSync.TryGetStateOfObject(entity, _stateType, out ByteBuffer buffer))
            {
                _stateProcessor(entity, buffer);
            }
        }

        void OnPanelClosed()
        {
            _stateSync.UnregisterStateCreatedCallback(_stateType, OnCreation);
            _panel.PanelClosed -= OnPanelClosed;
        }
    }
}
