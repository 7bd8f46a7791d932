using GalroLio.GUI;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Starts the connection and hands over to the connecting state: a local session connects at once
    /// with the profile's name, a remote one once host, port and user are given (login window or
    /// JoinRemoteSessionWithCredentials); a retry connects again as before after a short wait.
    /// </summary>
    public class SessionSetup : ISessionState
    {
        public enum Mode
        {
            NewConnection,
            NewLocalConnection,
            RetryConnection
        }

        /// <summary>
        /// Seconds a retry waits before connecting again.
        /// </summary>
        private const float RetryDelay = 2f;

        private readonly SessionStateManager _sessionState;
        private readonly Connection _connection;

        private Mode _mode;
        private float _retryTime;

        // The last connection made, for a retry.
        private bool _remote;
        private string _user;
        private string _host;
        private int _port;

        public SessionSetup(SessionStateManager sessionState, Connection connection)
        {
            _sessionState = sessionState;
            _connection = connection;
        }

        public void SetMode(Mode mode)
        {
            _mode = mode;
        }

        /// <summary>
        /// Connects to the game server at host and port; a port that is not a number is refused and the
        /// setup goes on waiting.
        /// </summary>
        public void JoinRemoteSession(string user, string host, string port)
        {
            int portNumber;
            if (!int.TryParse(port, out portNumber))
            {
                Debug.LogError("[SessionSetup] '" + port + "' is not a port number.");
                return;
            }

            _remote = true;
            _user = user;
            _host = host;
            _port = portNumber;
            Connect();
        }

        void IState.Activate()
        {
            if (_sessionState.LoginWindow != null)
            {
                _sessionState.LoginWindow.LoginRequested += JoinRemoteSession;
            }

            switch (_mode)
            {
                case Mode.NewLocalConnection:
                    _remote = false;
                    _user = ProfileHelper.GetStringValue("charname", "???");
                    Connect();
                    break;

                case Mode.NewConnection:
                    if (_sessionState.LoginWindow != null)
                    {
                        _sessionState.LoginWindow.ChangeState(LoginWindow.WindowState.EnterCredentials);
                    }
                    break;

                case Mode.RetryConnection:
                    _retryTime = Time.unscaledTime + RetryDelay;
                    break;
            }
        }

        void IState.Deactivate()
        {
            if (_sessionState.LoginWindow != null)
            {
                _sessionState.LoginWindow.LoginRequested -= JoinRemoteSession;
            }
        }

        void IState.DoUpdate()
        {
            if (_mode == Mode.RetryConnection && Time.unscaledTime >= _retryTime)
            {
                Debug.Log("[SessionSetup] retrying the connection");
                Connect();
            }
        }

        /// <summary>
        /// The connecting state is active before the connection starts, as a local connection reports
        /// itself established within LocalConnect.
        /// </summary>
        private void Connect()
        {
            _sessionState.SwitchState(_sessionState.ConnectingState);

            if (_remote)
            {
                _connection.RemoteConnect(_user, _host, _port);
            }
            else
            {
                _connection.LocalConnect(_user);
            }
        }
    }
}
