using System;
using GalroLio.Assets;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Content of a window. The window that shows the panel raises the focus events and closes
    /// itself when the panel closes; text input start and end are passed on by WindowManager.
    /// </summary>
    public abstract class GUIPanel : MonoBehaviour
    {
        public event Action PanelClosed = delegate { };
        public event Action PanelFocused = delegate { };
        public event Action PanelDefocused = delegate { };
        public event Action TextInputStart = delegate { };
        public event Action TextInputEnd = delegate { };

        protected GameAssetDB _assetDB;
        protected AssetCollection _assetCollection;

        private bool _closed;

        /// <summary>
        /// The window title. Panels without a title of their own give an empty one.
        /// </summary>
        public virtual string GetPanelName()
        {
            return string.Empty;
        }

        public void Initialize(GameAssetDB assetDB, AssetCollection assetCollection)
        {
            _assetDB = assetDB;
            _assetCollection = assetCollection;
            Initialize_Impl(assetDB);
        }

        protected virtual void Initialize_Impl(GameAssetDB assetDB)
        {
        }

        /// <summary>
        /// Called every frame by the window while the panel is shown.
        /// </summary>
        public virtual void DoUpdate()
        {
        }

        /// <summary>
        /// Runs Close_Impl and raises PanelClosed once; later calls do nothing.
        /// </summary>
        public void Close()
        {
            if (_closed)
                return;

            _closed = true;
            Close_Impl();
            PanelClosed();
        }

        protected virtual void Close_Impl()
        {
        }

        public void StartTextInput()
        {
            TextInputStart();
        }

        public void EndTextInput()
        {
            TextInputEnd();
        }

        /// <summary>
        /// Called by the window when its focus in the window group changes.
        /// </summary>
        internal void SetFocused(bool focused)
        {
            if (focused)
                PanelFocused();
            else
                PanelDefocused();
        }
    }
}
