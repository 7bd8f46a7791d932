/*
 * Puts the game into a logistics editing mode. Activate hides bubbles, info overlays and progress
 * bubbles, closes interaction windows, shows all logistics widgets and starts the connection
 * interaction; Deactivate restores these, but it does not reopen the closed windows. Depending on
 * the AutoPause setting and the pause state found on entry, the game may be paused on entry and
 * unpaused on exit.
 */
using UnityEngine;


namespace GalroLio
{
    /// <summary>
    /// Logistic mode to visualize the graph of delivery chains and allow user to modify them
    /// </summary>
    public class LogisticsInteractionState : IInteractionState
    {
        private readonly SessionManager _session;

        public LogisticsConnectionsInteraction ConnectInteraction;

        /// <summary>
        /// The pause state seen at Activate. Deactivate uses it so that a game already paused
        /// before entering stays paused after leaving.
        /// </summary>
        bool _wasPausedWhenActivated = false;

        MouseMovementHandler _mouseMovement;

        public LogisticsInteractionState(SessionManager session, MainGameState gameState)
        {
            this._session = session;
            ConnectInteraction = new LogisticsConnectionsInteraction(_session.MsgSender.Requests, 
                _session.InputHandler, _session.MouseInput, _session.LogisticsWidgets, _session.Tooltips);
            _mouseMovement = new MouseMovementHandler(gameState.PlayerMovement, session);
        }

        /// <summary>
        /// GetMode always reports Edit and ChangeMode does nothing, so the mode cannot be switched.
        /// </summary>
        public LogisticsInteractionType GetMode()
        {
            return LogisticsInteractionType.Edit;
        }

        public void ChangeMode(LogisticsInteractionType mode)
        {            
        }

        void IState.Activate()
        {
            _mouseMovement.Activate();
            _session.BubblesLayer.SetVisibilityOfAllBubbles(false);
            _session.InfoOverlays.SetVisibilityOfAllInfoOverlays(false);
            _session.ProcessManager.ShowProgressBubbles = false;
            _session.WindowManager.CloseAllInteractionWindows();
            _session.LogisticsWidgets.ShowAllLogisticsWidgets();

            ConnectInteraction.Activate();

            _wasPausedWhenActivated = _session.TimeManager.IsPaused;
            // Pauses only when AutoPause is on and the game was running; e.g. if the game was
            // already paused, no message is sent now and no unpause is sent later.
            if (GlobalSettings.AutoPause.Value && !_wasPausedWhenActivated)
            {
                _session.MsgSender.SendPauseMessage(true);
            }
        }

        void IState.Deactivate()
        {
            _session.BubblesLayer.SetVisibilityOfAllBubbles(true);
            _session.InfoOverlays.SetVisibilityOfAllInfoOverlays(true);
            _session.ProcessManager.ShowProgressBubbles = true;
            _session.LogisticsWidgets.HideAllLogisticsWidgets();
            ConnectInteraction.Deactivate();

            if (GlobalSettings.AutoPause.Value && !_wasPausedWhenActivated)
            {
                _session.MsgSender.SendPauseMessage(false);
            }
            _mouseMovement.Deactivate();
        }

        void IState.DoUpdate()
        {
            
        }
    }
}
