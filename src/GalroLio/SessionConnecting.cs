/*
 * Session state for a connection in progress: while current it listens to the state manager's
 * connect and disconnect events, moves on to the waiting-for-data state on success, and on
 * disconnect either returns to setup in retry mode or ends the session.
 */
using GalroLio.GUI;

namespace GalroLio
{
    /// <summary>
    /// Represents the state where the connection has been started.
    /// Allows canceling the connection process.
    /// </summary>
    public class SessionConnecting : ISessionState
    {
        private readonly SessionStateManager _sessionState;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="sessionState"> The managing state instance </param>
        public SessionConnecting(SessionStateManager sessionState)
        {
            _sessionState = sessionState;
        }

        #region << ISessionState >>

        /// <summary>
        /// Subscribing here rather than in the constructor means the handlers run only while this
        /// state is current. The login window is optional and is switched to its connecting view
        /// only when present.
        /// </summary>
        void IState.Activate()
        {
            _sessionState.Connected += HandleConnected;
            _sessionState.Disconnected += HandleDisconnected;

            if (_sessionState.LoginWindow != null)
            {
                _sessionState.LoginWindow.ChangeState(LoginWindow.WindowState.Connecting);
            }
        }

        private void HandleDisconnected(Connection.DisconnectReason reason)
        {
            //* decide upon why it disconnected
            if (reason == Connection.DisconnectReason.Error)
            {
                // Only an error disconnect is retried. The mode is set before the switch so the
                // setup state already has it when it becomes current.
                _sessionState.SetupState.SetMode(SessionSetup.Mode.RetryConnection);
                _sessionState.SwitchState(_sessionState.SetupState);
            }
            else
            {
                _sessionState.Terminate();
            }
        }

        /// <summary>
        /// Must remove exactly the handlers added in Activate. Otherwise later connect or
        /// disconnect events would still drive transitions from this inactive state.
        /// </summary>
        void IState.Deactivate()
        {
            _sessionState.Connected -= HandleConnected;
            _sessionState.Disconnected -= HandleDisconnected;
        }

        private void HandleConnected()
        {
            _sessionState.SwitchState(_sessionState.WaitingForDataState);
        }

        void IState.DoUpdate()
        {
            // Do nothing
        }

        #endregion
    }
}
