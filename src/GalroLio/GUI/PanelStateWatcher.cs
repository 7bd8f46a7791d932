using FlatBuffers;

namespace GalroLio.GUI
{
    /// <summary>
    /// This class is used when you need to do something while some <see cref="GUIPanel"/> is still open,
    /// based on a state update from the server. It schedules the state update checks with the provided <see cref="GUIPanel"/>.
    /// It also registers states with <see cref="StateSynchronizer"/> and so requires the caller to ensure that the
    /// <see cref="StateSynchronizer"/> instance is not deallocated before the panel is closed.
    ///
    /// The optional parameter <see cref="entity"/> is used to specify that this should only takea action upon
    /// the specified <see cref="entity"/>'s state updates.
    /// </summary>
    public static class PanelStateWatcher
    {
        /// <summary>
        /// Receives the entity and the raw FlatBuffers state for it.
        /// </summary>
        public delegate void StateProcessor(uint entity, ByteBuffer buffer);

        public delegate void StateRemovalProcessor(uint entity);
        
        
        /// <summary>
        /// The watcher is not returned. Its lifetime comes from the panel and synchronizer it
        /// registers with.
        /// </summary>
        public static void WatchUpdates(GUIPanel panel, uint entity, StateSynchronizer stateSync, StateProcessor updateFunction, StateType stateType)
        {
            new StateUpdatePanelWatcher(panel, entity, stateSync, updateFunction, stateType);
        }
        
        /// <summary>
        /// Entity 0 means the watcher reacts to every entity of the state type.
        /// </summary>
        public static void WatchUpdates(GUIPanel panel, StateSynchronizer stateSync, StateProcessor updateFunction, StateType stateType)
        {
            WatchUpdates(panel, 0, stateSync, updateFunction, stateType);
        }
        
        /// <summary>
        /// Same entity rule as WatchUpdates, but for state removal.
        /// </summary>
        public static void WatchDeletions(GUIPanel panel, uint entity, StateSynchronizer stateSync, StateRemovalProcessor removalFunction, StateType stateType)
        {
            new StateRemovalPanelWatcher(panel, entity, stateSync, removalFunction, stateType);
        }
        
        public static void WatchDeletions(GUIPanel panel, StateSynchronizer stateSync, StateRemovalProcessor removalFunction, StateType stateType)
        {
            WatchDeletions(panel, 0, stateSync, removalFunction, stateType);
        }
            
        /// <summary>
        /// Same entity rule as WatchUpdates, but for state creation.
        /// </summary>
        public static void WatchCreations(GUIPanel panel, uint entity, StateSynchronizer stateSync, StateProcessor creationFunction, StateType stateType)
        {
            new StateCreationPanelWatcher(panel, entity, stateSync, creationFunction, stateType);
        }
        
        public static void WatchCreations(GUIPanel panel, StateSynchronizer stateSync, StateProcessor creationFunction, StateType stateType)
        {
            WatchCreations(panel, 0, stateSync, creationFunction, stateType);
        }
    }
}
