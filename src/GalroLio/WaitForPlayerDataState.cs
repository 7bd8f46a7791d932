namespace GalroLio
{
    /// <summary>
    /// The game state from StartGame until the player's data is known (PlayerData is set once the player
    /// has spawned and its company state arrived). Then the profile is applied once (ProfileSetupState,
    /// which comes back here), and the main game begins.
    /// </summary>
    public class WaitForPlayerDataState : IGameState
    {
        private readonly SessionManager _session;
        private bool _profileApplied;

        public WaitForPlayerDataState(SessionManager session)
        {
            _session = session;
        }

        void IGameState.Activate()
        {
        }

        void IGameState.Deactivate()
        {
        }

        void IGameState.DoUpdate()
        {
            if (_session.Player == null)
            {
                return;
            }

            if (!_profileApplied)
            {
                _profileApplied = true;
                _session.GameState.SwitchState(_session.GameState.ProfileSetup);
            }
            else
            {
                _session.GameState.SwitchState(_session.GameState.MainGame);
            }
        }
    }
}
