/*
 * Opens a chat window when the player submits input while this state is active. Activation pushes
 * the object onto the session's input handler so it receives actions, and deactivation pops it
 * again. A Submit action opens a chat panel and gives it the session's message sender. Every other
 * action is left for other receivers.
 */
using UnityEngine;

namespace GalroLio
{
    public class ChatInteractions : IInputReceiver, IState
    {
        private SessionManager _session;

        public ChatInteractions(SessionManager session)
        {
            _session = session;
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

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            if (action == InputAction.Submit)
            {
                var panel = _session.WindowManager.OpenWindowWithPanel<GalroLio.GUI.ChatPanel>(_session.GUIElements.Panels.Get<GUI.ChatPanel>(),
                                                                                      GUI.WindowManager.SpecialPosition.None);
                
                // The panel needs the sender before the player can send anything from it.
                panel.SetMessageSender(_session.MsgSender);
                // Returning true marks Submit as consumed.
                return true;
            }
            return false;
        }

        void IInputReceiver.HandleStateChange(InputStateData state)
        {
        }

        void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
        {
        }

        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason)
        {
        }

        bool IInputReceiver.BlocksState(InputState state) => false;
    }
}
