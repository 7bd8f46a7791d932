using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// A window frame with a title bar and a close button around one panel. Closing the window
    /// closes its panel and the other way round; whoever opened the window listens to
    /// WindowClosed and destroys it.
    /// </summary>
    public class GUIWindow : MonoBehaviour, ICloseableWindow
    {
        public event Action<GUIWindow> WindowClosed = delegate { };

        [SerializeField] private TMP_Text _title;
        [SerializeField] private TMP_Text _subtitle;
        [SerializeField] private GameObject _titleBar;
        [SerializeField] protected GUIButton _closeButton;
        [SerializeField] private RectTransform _content;
        [SerializeField] protected DraggableGUIElement _draggable;

        private bool _closing;

        public RectTransform Rect => transform as RectTransform;

        /// <summary>
        /// The part that BlinkHint pulses: the whole window here.
        /// </summary>
        protected virtual Transform Frame => transform;

        public GUIPanel Panel
        {
            get;
            private set;
        }

        public WindowGroupChild WinGroupChild
        {
            get;
            private set;
        }

        /// <summary>
        /// The camera and group may be null (a window outside a group): the window then is not
        /// kept within the group's rect and takes no part in its focus order. A minimized window
        /// hides its content.
        /// </summary>
        public void Initialize(Camera camera, WindowGroup windowGroup, bool minimized, bool draggable, bool closeable, bool showTitle, bool focusOnOpen = true, string title = "", string subtitle = "")
        {
            WinGroupChild = GetComponent<WindowGroupChild>();
            if (WinGroupChild == null)
                WinGroupChild = gameObject.AddComponent<WindowGroupChild>();
            WinGroupChild.Initialize(windowGroup, OnFocusChanged);

            _draggable.IsDraggable = draggable;
            _draggable.Initialize(camera, windowGroup != null ? windowGroup.Rect : null);

            _content.gameObject.SetActive(!minimized);
            _closeButton.gameObject.SetActive(closeable);
            _closeButton.OnClick.AddListener(Close);
            _titleBar.SetActive(showTitle);

            SetTitle(title);
            _subtitle.text = subtitle;

            if (focusOnOpen && windowGroup != null)
                windowGroup.FocusOnChild(WinGroupChild);
        }

        /// <summary>
        /// Puts the panel into the content area; a panel shown before is no longer followed.
        /// </summary>
        public void SetPanelAsContent(GUIPanel panel)
        {
            if (Panel != null)
                Panel.PanelClosed -= OnPanelClosed;

            Panel = panel;
            panel.transform.SetParent(_content, false);
            panel.PanelClosed += OnPanelClosed;
        }

        public void SetTitle(string title)
        {
            _title.text = title;
        }

        /// <summary>
        /// A short pulse that draws the eye to a window that was asked to open again.
        /// </summary>
        public void BlinkHint()
        {
            Frame.DOKill(true);
            Frame.DOPunchScale(Vector3.one * 0.05f, 0.3f);
        }

        public void DoUpdate()
        {
            if (Panel != null)
                Panel.DoUpdate();
        }

        /// <summary>
        /// Closes the panel, then raises WindowClosed.
        /// </summary>
        public void Close()
        {
            // The panel's PanelClosed calls back into Close; the flag ends that round trip.
            if (_closing)
                return;

            _closing = true;
            if (Panel != null)
                Panel.Close();
            RaiseWindowClosed();
            _closing = false;
        }

        protected virtual void RaiseWindowClosed()
        {
            WindowClosed(this);
        }

        private void OnPanelClosed()
        {
            Close();
        }

        private void OnFocusChanged(bool focused)
        {
            if (Panel != null)
                Panel.SetFocused(focused);
        }
    }
}
