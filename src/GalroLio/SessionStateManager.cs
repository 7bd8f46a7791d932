using System;
using GalroLio.GUI;

namespace GalroLio
{
    /// <summary>
    /// The session's state machine, owned by GameRoot from InitializeSession until Terminated: setup
    /// (connects), connecting, waiting for the game data, running. It pumps the connection every frame
    /// and passes the connection's events on to the states and to GameRoot, MainMenu and the console.
    /// </summary>
    public class SessionStateManager
    {
        private readonly Connection _connection;

        /// <summary>
        /// The login window shows the credentials and the connection's progress; null without one.
        /// </summary>
        public SessionStateManager(LoginWindow loginWindow, SessionManager session, Connection connection)
        {
            LoginWindow = loginWindow;
            Session = session;
            _connection = connection;

            _connection.OnConnectionEstablished += RaiseConnected;
            _connection.OnDisconnected += RaiseDisconnected;

            SetupState = new SessionSetup(this, connection);
            ConnectingState = new SessionConnecting(this);
            WaitingForDataState = new SessionWaitingForData(this, connection);
            RunningState = new SessionRunning(this);
        }

        public SessionStateManager(SessionManager session, Connection connection)
            : this(null, session, connection)
        {
        }

        public SessionManager Session { get; private set; }
        public LoginWindow LoginWindow { get; private set; }

        public SessionSetup SetupState { get; private set; }
        public ISessionState ConnectingState { get; private set; }
        public ISessionState WaitingForDataState { get; private set; }
        public ISessionState RunningState { get; private set; }

        /// <summary>
        /// The current state; null before the first switch and after Terminate.
        /// </summary>
        public ISessionState State { get; private set; }

        public event Action Connected = delegate { };
        public event Action<Connection.DisconnectReason> Disconnected = delegate { };
        public event Action GameStarted = delegate { };
        public event Action Terminated = delegate { };

        /// <summary>
        /// The old state is deactivated before the new one is activated; a state may switch again from
        /// its Activate.
        /// </summary>
        public void SwitchState(ISessionState state)
        {
            if (state == State)
            {
                return;
            }
            if (State != null)
            {
                State.Deactivate();
            }
            State = state;
            if (State != null)
            {
                State.Activate();
            }
        }

        /// <summary>
        /// Hands the packages received since the last frame to their listeners, then updates the state.
        /// </summary>
        public void DoUpdate()
        {
            _connection.DoUpdate();

            if (State != null)
            {
                State.DoUpdate();
            }
        }

        public void DoLateUpdate()
        {
            if (State == RunningState)
            {
                Session.DoLateUpdate();
            }
        }

        /// <summary>
        /// Connects to a remote game server; the port is given as text, as typed.
        /// </summary>
        public void JoinRemoteSessionWithCredentials(string user, string host, string port)
        {
            SetupState.JoinRemoteSession(user, host, port);
        }

        /// <summary>
        /// Ends the session: the current state is left, the connection closed while the backend still
        /// exists, the session manager cleans up, then Terminated is raised.
        /// </summary>
        public void Terminate()
        {
            SwitchState(null);

            _connection.OnConnectionEstablished -= RaiseConnected;
            _connection.OnDisconnected -= RaiseDisconnected;
            _connection.Disconnect();

            if (LoginWindow != null)
            {
                LoginWindow.gameObject.SetActive(false);
            }

            Session.OnTerminated();

            Terminated();
        }

        /// <summary>
        /// Raised by the running state once the game has started.
        /// </summary>
        internal void RaiseGameStarted()
        {
            GameStarted();
        }

        private void RaiseConnected()
        {
            Connected();
        }

        private void RaiseDisconnected(Connection.DisconnectReason reason)
        {
            Disconnected(reason);
        }
    }
}
