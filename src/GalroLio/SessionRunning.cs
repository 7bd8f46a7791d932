/*
 * The running state of the session state machine. Activating it subscribes to disconnects and to
 * the session's game-left event, hides the login window if there is one, and announces the game
 * start. Each update drives the session, and either event ends it through Terminate.
 */
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// The game runs: the session is updated every frame. A lost connection or leaving the game (level
    /// end, game over) ends the session.
    /// </summary>
    public class SessionRunning : ISessionState
    {
        private readonly SessionStateManager _sessionState;

        public SessionRunning(SessionStateManager sessionState)
        {
            _sessionState = sessionState;
        }

        void IState.Activate()
        {
            _sessionState.Disconnected += HandleDisconnected;
            _sessionState.Session.GameLeft += HandleGameLeft;

            if (_sessionState.LoginWindow != null)
            {
                _sessionState.LoginWindow.gameObject.SetActive(false);
            }

            _sessionState.RaiseGameStarted();
        }

        void IState.Deactivate()
        {
            // These remove exactly the subscriptions added in Activate, so a state left behind no
            // longer ends the session.
            _sessionState.Disconnected -= HandleDisconnected;
            _sessionState.Session.GameLeft -= HandleGameLeft;
        }

        void IState.DoUpdate()
        {
            _sessionState.Session.DoUpdate();
        }

        private void HandleDisconnected(Connection.DisconnectReason reason)
        {
            Debug.Log("[SessionRunning] disconnected (" + reason + "), ending the session");
            _sessionState.Terminate();
        }

        private void HandleGameLeft()
        {
            _sessionState.Terminate();
        }
    }
}
