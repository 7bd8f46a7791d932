/*
 * Input receiver for the help panel. Help opens the panel when it is closed and Cancel closes it
 * when it is open. Each is consumed only when it changes the panel, so other receivers still see
 * it otherwise.
 */
using UnityEngine;

namespace GalroLio
{
    public class HelpSystemInputHandler : IInputReceiver
    {
        private GUI.GoodCompanionPanel _goodCompanion;

        public HelpSystemInputHandler(GUI.GoodCompanionPanel companion)
        {
            _goodCompanion = companion;
        }

        bool IInputReceiver.BlocksState(InputState state)
            => false;

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            // When the panel is closed, Cancel falls through and other receivers can handle it.
            if (action == InputAction.Cancel && _goodCompanion.IsOpen)
            {
                _goodCompanion.ClosePanel();
                return true;
            }

            // Help is ignored while the panel is already open, and returning false lets the action
            // pass on.
            if (action == InputAction.Help && !_goodCompanion.IsOpen)
            {
                _goodCompanion.OpenPanel();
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
    }
}
