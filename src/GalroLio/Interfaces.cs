namespace GalroLio
{
    /// <summary>
    /// interface for state mechines
    /// </summary>
    public interface IState
    {
        /// <summary>
        /// method called when the state is activated
        /// </summary>
        void Activate();

        /// <summary>
        /// method called when the state is deactivated
        /// </summary>
        void Deactivate();

        /// <summary>
        /// method called every frame when the scene updates
        /// </summary>
        void DoUpdate();
    }

    /// <summary>
    /// interface for game states
    /// </summary>
    public interface IGameState
    {
        /// <summary>
        /// method called when the game state is activated
        /// </summary>
        void Activate();

        /// <summary>
        /// method called when the game state is deactivated
        /// </summary>
        void Deactivate();

        /// <summary>
        /// method called to update the game state
        /// </summary>
        void DoUpdate();
    }

    /// <summary>
    /// interface for managing states
    /// </summary>
    public interface IStateControl
    {
        /// <summary>
        /// method called to cancel the current state
        /// </summary>
        void CancelState();
    }

    /// <summary>
    /// interface for filtering entities
    /// </summary>
    public interface IEntityFilter
    {
        /// <summary>
        /// Returns whether the entity with this ID passes the current filter.
        /// </summary>
        bool CheckFilterForEntity(uint entityID);

        /// <summary>
        /// Resets the filter to its empty state.
        /// </summary>
        void ClearFilter();
    }
}
