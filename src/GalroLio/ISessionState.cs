namespace GalroLio
{
    /// <summary>
    /// A state of the session state machine (SessionStateManager): setup, connecting, waiting for the
    /// game data, running.
    /// </summary>
    public interface ISessionState : IState
    {
    }
}
