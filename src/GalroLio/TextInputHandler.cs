using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// While a text field of a window is being typed into, this receiver sits on top of the input
    /// handler and takes every key action and state, so typing does not also move or command the player.
    /// </summary>
    public class TextInputHandler : IInputReceiver
    {
        private readonly InputHandler _inputHandler;
        private bool _active;

        public TextInputHandler(InputHandler inputHandler)
        {
            _inputHandler = inputHandler;
        }

        public void StartTextInput()
        {
            if (_active)
            {
                return;
            }
            _active = true;
            _inputHandler.PushReceiver(this);
        }

        public void EndTextInput()
        {
            if (!_active)
            {
                return;
            }
            _active = false;
            _inputHandler.PopReceiver(this);
            // The key that ended the typing (Return) is still down in this frame, and the game's input reads it after
            // the UI has: it is used up here, so it does not act again (e.g. open the chat it just sent).
            Input.ResetInputAxes();
        }

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            return InputHandler.InputHandled;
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
            return true;
        }
    }
}
