using GalroLio.GUI;

namespace GalroLio
{
    /// <summary>
    /// Closes the frontmost open window of a window group on Cancel. The windows the session keeps
    /// for its HUD (the player's inventory bar, the notifications, the milestone or challenge bar)
    /// stay. With no other window open, Cancel falls through to the receivers below.
    /// </summary>
    public class WindowCloserInputHandler : IInputReceiver
    {
        private readonly WindowGroup _windowGroup;

        public WindowCloserInputHandler(WindowGroup windowGroup)
        {
            _windowGroup = windowGroup;
        }

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            if (action != InputAction.Cancel)
            {
                return false;
            }

            // The focused window is moved to the last sibling, so the search runs from the end.
            var group = _windowGroup.transform;
            for (int i = group.childCount - 1; i >= 0; i--)
            {
                var child = group.GetChild(i);
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                var window = child.GetComponent<ICloseableWindow>();
                if (window != null && !IsHudWindow(window))
                {
                    window.Close();
                    return true;
                }
            }

            return false;
        }

        // The HUD's windows are plain windows; an object's inventory opens in an interaction window.
        private static bool IsHudWindow(ICloseableWindow window)
        {
            return window is GUIWindow guiWindow && !(window is InteractionWindow)
                && guiWindow.Panel is InventoryPanel or NotificationPanel or MilestonesPanel or ChallengePanel;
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
    }
}
