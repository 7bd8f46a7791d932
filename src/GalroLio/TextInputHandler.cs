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
        private int _endFrame = -1;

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
            if (_endFrame < 0)
            {
                _inputHandler.PushReceiver(this);
            }
            _endFrame = -1;
        }

        public void EndTextInput()
        {
            if (!_active)
            {
                return;
            }
            _active = false;
            // The key that ended the typing (Return) is still down in this frame, and the UI reads it before the
            // game's input: the receiver takes the input of this frame too, and leaves at the next input it sees.
            _endFrame = Time.frameCount;
        }

        private bool Typing
        {
            get
            {
                if (!_active && _endFrame >= 0 && Time.frameCount != _endFrame)
                {
                    _endFrame = -1;
                    _inputHandler.PopReceiver(this);
                }
                return _active || _endFrame >= 0;
            }
        }

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            return Typing ? InputHandler.InputHandled : InputHandler.InputNotHandled;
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
            return Typing;
        }
    }
}
