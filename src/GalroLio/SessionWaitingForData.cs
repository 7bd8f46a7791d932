using System.Collections.Generic;
using System.Text;
using GalroLio.Backend;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Connected, waiting for the game data: the game server's InitGameMessage carries the game data
    /// manifest (JSON). With it the session starts the game, tells the server it is ready and runs.
    /// </summary>
    public class SessionWaitingForData : ISessionState
    {
        private readonly SessionStateManager _sessionState;

        /// <summary>
        /// The content of the InitGameMessage, until the game is started with it.
        /// </summary>
        private byte[] _gameData;

        /// <summary>
        /// Listens to the connection from the start: a remote connection reports itself established on
        /// the main thread, so the game data may be handed out while the connecting state is still active.
        /// </summary>
        public SessionWaitingForData(SessionStateManager sessionState, Connection connection)
        {
            _sessionState = sessionState;
            connection.OnPackagesArrived += HandlePackages;
        }

        private void HandlePackages(List<BytePackage> packages)
        {
            for (int i = 0; i < packages.Count; i++)
            {
                if (packages[i].Type == MessageType.InitGameMessage && packages[i].Content != null)
                {
                    _gameData = packages[i].Content;
                }
            }
        }

        void IState.Activate()
        {
            _sessionState.Disconnected += HandleDisconnected;
        }

        void IState.Deactivate()
        {
            _sessionState.Disconnected -= HandleDisconnected;
        }

        /// <summary>
        /// The game is started here rather than while the packages are handed out, so that the session's
        /// listeners are all through with that batch.
        /// </summary>
        void IState.DoUpdate()
        {
            if (_gameData == null)
            {
                return;
            }

            var manifest = GameDataManifest.Deserialize(Encoding.UTF8.GetString(_gameData));
            _gameData = null;

            var session = _sessionState.Session;
            session.StartGame(manifest);
            session.MsgSender.SendClientReadyForGameMessage();

            _sessionState.SwitchState(_sessionState.RunningState);
        }

        /// <summary>
        /// The game has not started yet, so a lost connection is tried again, as while connecting.
        /// </summary>
        private void HandleDisconnected(Connection.DisconnectReason reason)
        {
            if (reason == Connection.DisconnectReason.Error)
            {
                Debug.Log("[SessionWaitingForData] connection lost, retrying");
                _sessionState.SetupState.SetMode(SessionSetup.Mode.RetryConnection);
                _sessionState.SwitchState(_sessionState.SetupState);
            }
            else
            {
                _sessionState.Terminate();
            }
        }
    }
}
