/*
 * Handles the pause toggle while active: Activate pushes it onto the input handler and Deactivate
 * pops it. In between, it consumes only the TogglePause action, sending a pause message with the
 * opposite of the current pause state, and leaves other actions and input states to other
 * receivers.
 */
namespace GalroLio
{
    public class TogglePauseInput : IInputReceiver, IState
    {
        private SessionManager _session;

        public TogglePauseInput(SessionManager session)
        {
            _session = session;
        }

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            if (action == InputAction.TogglePause)
            {
                bool wasPaused = _session.TimeManager.IsPaused;
                // Pause is not flipped locally; IsPaused is read only to choose the requested
                // value.
                _session.MsgSender.SendPauseMessage(!wasPaused);
                return true;
            }
            else
            {
                return false;
            }
        }

        void IInputReceiver.HandleStateChange(InputStateData state)
        {
        }

        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason)
        {
        }

        void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
        {
        }

        bool IInputReceiver.BlocksState(InputState state)
        {
            return false;
        }

        void IState.Activate()
        {
            _session.InputHandler.PushReceiver(this);
        }

        void IState.Deactivate()
        {
            _session.InputHandler.PopReceiver(this);
        }

        void IState.DoUpdate()
        {
        }
    }
}
