namespace GalroLio.GUI
{
    /// <summary>
    /// Remembers the one window a caller opens through WindowManager. WindowID is 0 while that
    /// window is not open, also after it was closed some other way (its close button).
    /// </summary>
    public class WindowHandle
    {
        public byte WindowID
        {
            get;
            private set;
        }

        /// <summary>
        /// Opens the window with a new panel from the prefab, or, when it is open already, brings
        /// it forward and returns its panel.
        /// </summary>
        public T OpenWindow<T>(WindowManager windowManager, T panelPrefab, out bool alreadyOpen, WindowManager.SpecialPosition positionSlot = WindowManager.SpecialPosition.None) where T : GUIPanel
        {
            alreadyOpen = WindowID != 0 && windowManager.GetWindow(WindowID) != null;

            byte id;
            var panel = windowManager.OpenWindowWithPanel(WindowID, panelPrefab, out id, positionSlot);
            WindowID = id;

            if (!alreadyOpen)
            {
                panel.PanelClosed += () => OnPanelClosed(id);
            }

            return panel;
        }

        public void CloseWindow(WindowManager windowManager)
        {
            if (WindowID == 0)
                return;

            windowManager.CloseWindow(WindowID);
            WindowID = 0;
        }

        private void OnPanelClosed(byte id)
        {
            // A later window under another ID is not this panel's.
            if (WindowID == id)
                WindowID = 0;
        }
    }
}
