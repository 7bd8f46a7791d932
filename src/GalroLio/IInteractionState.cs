namespace GalroLio
{
    /// <summary>
    /// A mode of the player's interaction with the world (general, construction, placement, ...);
    /// InteractionStateManager keeps one of them active at a time.
    /// </summary>
    public interface IInteractionState : IState
    {
    }
}
