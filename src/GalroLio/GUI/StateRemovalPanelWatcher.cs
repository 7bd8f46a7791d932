/*
 * Forwards deletions of one state type to a removal processor, from construction until the panel
 * closes; closing drops both subscriptions.
 */
using FlatBuffers;

namespace GalroLio.GUI
{
    public class StateRemovalPanelWatcher
    {
        readonly PanelStateWatcher.StateRemovalProcessor _removalProcessor;
        readonly uint _entity;
        readonly StateSynchronizer _stateSync;
        readonly StateType _stateType;
        readonly GUIPanel _panel;

        internal StateRemovalPanelWatcher(GUIPanel panel, uint entity, StateSynchronizer stateSync, PanelStateWatcher.StateRemovalProcessor removalFunction, StateType stateType)
        {
            _panel = panel;
            panel.PanelClosed += OnPanelClosed;

            _stateType = stateType;
            _stateSync = stateSync;
            _entity = entity;
            _removalProcessor = removalFunction;

            stateSync.RegisterStateDeletedCallback(_stateType, OnDelete);
        }

        void OnDelete(uint entity)
        {
            // With _entity 0 every deletion is forwarded; otherwise only deletions for the watched
            // entity are.
            if (entity != _entity && _entity != 0)
            {
                return;
            }

            // Only the entity id is passed on, and no state buffer is fetched.
            _removalProcessor(entity);
        }

        void OnPanelClosed()
        {
            _stateSync.UnregisterStateDeletedCallback(_stateType, OnDelete);
            _panel.PanelClosed -= OnPanelClosed;
        }
    }
}
