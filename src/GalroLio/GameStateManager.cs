/*
 * Owns the game's three states and switches between them, keeping at most one active at a time.
 * The constructor registers this object with the session, and DoUpdate forwards each frame's
 * update to the current state. When the session ends the state is cleared, and no state is active
 * until SwitchState is first called.
 */
namespace GalroLio
{
	public class GameStateManager : SessionManager.ISessionLifetime
	{
		public MainGameState MainGame;
		public ProfileSetupState ProfileSetup;
		public WaitForPlayerDataState WaitForPlayer;

		public GameStateManager(SessionManager session)
		{
			InitializeSessionLifetime(session);

			MainGame = new MainGameState(session);
			ProfileSetup = new ProfileSetupState(session);
			WaitForPlayer = new WaitForPlayerDataState(session);
		}

		public IGameState CurrentState { get; private set; }

		public void SwitchState(IGameState state)
		{
			// Switching to the current state is a no-op, so Activate is never called twice in a
			// row on the same state.
			if (state == CurrentState)
			{
				return;
			}
			if (CurrentState != null)
			{
				// The old state is deactivated before the new one activates; null is accepted and
				// means no state.
				CurrentState.Deactivate();
			}
			CurrentState = state;
			if (CurrentState != null)
			{
				CurrentState.Activate();
			}
		}

		public void DoUpdate()
		{
			if (CurrentState != null)
			{
				CurrentState.DoUpdate();
			}
		}

		public void OnSessionEnded()
		{
			// Switching to null deactivates whatever state was active and leaves DoUpdate idle.
			SwitchState(null);
		}

		public void InitializeSessionLifetime(SessionManager session)
		{
			session.RegisterAtSession(this);
		}
	}
}
