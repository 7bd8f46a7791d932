namespace GalroLio.GUI
{
    /// <summary>
    /// This class is used when there is some entity whose state the panel depends on.
    /// If the specified state is deleted for the specified entity, the panel is closed
    /// and this class is destroyed. This class registers its callback with the state synchronizer,
    /// so the state synchronizer will NOT be automatically deallocated. It is the responsibility of the
    /// caller to call the Destroy method on this class when it is no longer needed.
    /// </summary>
    public class PanelStateDependency
    {
        private readonly GUIPanel _panel;
        private readonly uint _entity;
        private readonly StateType[] _stateTypes;
        private readonly StateSynchronizer _stateSync;
        
        private PanelStateDependency(GUIPanel panel, uint entity, StateSynchronizer stateSync, params StateType[] stateTypes)
        {
            _panel = panel;
            _entity = entity;
            _stateTypes = stateTypes;
            _stateSync = stateSync;
            
            // Each state type gets its own callback, and any one of them being deleted for the
            // entity closes the panel.
            for (int i = 0; i < _stateTypes.Length; i++)
            {
                _stateSync.RegisterStateDeletedCallback(_stateTypes[i], this.OnStateDeleted);
            }
            _panel.PanelClosed += this.OnPanelClosed;
        }


        /// <summary>
        /// Callbacks fire for every entity of the state type, so other entities are ignored.
        /// </summary>
        private void OnStateDeleted(uint entity)
        {
            if(_entity != entity)
            {
                return;
            }
            _panel.Close();
        }
        
        /// <summary>
        /// Closing the panel is the only teardown path. It unregisters every callback so the
        /// synchronizer stops holding this object.
        /// </summary>
        private void OnPanelClosed()
        {
            for (int i = 0; i < _stateTypes.Length; i++)
            {
                _stateSync.UnregisterStateDeletedCallback(_stateTypes[i], this.OnStateDeleted);
            }
            _panel.PanelClosed -= this.OnPanelClosed;
        }


        /// <summary>
        /// The instance is not kept by the caller. It stays alive only through the synchronizer and
        /// panel delegates until the panel closes.
        /// </summary>
        public static void Declare(GUIPanel panel, uint entity, StateSynchronizer stateSync,
            params StateType[] stateTypes)
        {
            new PanelStateDependency(panel, entity, stateSync, stateTypes);
        }
    }
}
