using System;
using DG.Tweening;
using GalroLio.Assets;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// A window that belongs to an object in the world. The GUIWorldPos on this object keeps it at
    /// the target's screen position, and the frame with the panel hangs from it; once detached,
    /// the frame stays where it is while the anchor (and its connector line) follow the target.
    /// Whoever opened the window listens to WindowClosed and destroys it.
    /// </summary>
    [RequireComponent(typeof(GUIWorldPos))]
    public class InteractionWindow : MonoBehaviour, ICloseableWindow
    {
        public event Action<InteractionWindow> WindowClosed = delegate { };

        [SerializeField] private RectTransform _frame;
        [SerializeField] private DraggableGUIElement _draggable;
        [SerializeField] private TMP_Text _title;
        [SerializeField] private GUIButton _closeButton;
        [SerializeField] private RectTransform _content;

        private GUIWorldPos _worldPos;
        private bool _worldSpace;
        private bool _closing;
        private bool _frameDetached;

        public Transform Target
        {
            get;
            private set;
        }

        public GUIPanel Panel
        {
            get;
            private set;
        }

        /// <summary>
        /// With worldSpace the window follows the target's projection through the camera;
        /// otherwise the target is a screen-space object and the window takes its position.
        /// The GUI elements and asset database are the session's; the frame itself needs neither.
        /// </summary>
        public void Initialize(GUIElementsCollection guiElements, GameAssetDB assetDB, WindowGroup windowGroup, Transform target, Camera camera, bool worldSpace)
        {
            Target = target;
            _worldSpace = worldSpace;
            _worldPos = GetComponent<GUIWorldPos>();

            if (worldSpace)
                _worldPos.Initialize(target, _draggable, camera);

            // The frame can be dragged within the group's rect.
            _draggable.Initialize(camera, windowGroup.Rect);
            _closeButton.OnClick.AddListener(Close);
        }

        public void SetContentPanel(GUIPanel panel)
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
        /// Places the window once at the target, then moves the frame under parent so that it no
        /// longer moves with the target.
        /// </summary>
        public void DetatchWindowPositionFromTarget(RectTransform parent)
        {
            DoLateUpdate();
            _frame.SetParent(parent, true);
            _frameDetached = true;
        }

        public void BlinkHint()
        {
            _frame.DOKill(true);
            _frame.DOPunchScale(Vector3.one * 0.05f, 0.3f);
        }

        public void DoUpdate()
        {
            if (Panel != null)
                Panel.DoUpdate();
        }

        public void DoLateUpdate()
        {
            if (_worldSpace)
                _worldPos.DoLateUpdate();
            else
                transform.position = Target.position;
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
            WindowClosed(this);
            _closing = false;
        }

        private void OnDestroy()
        {
            // A detached frame is no longer a child, so it goes with the window here.
            if (_frameDetached && _frame != null)
                Destroy(_frame.gameObject);
        }

        private void OnPanelClosed()
        {
            Close();
        }
    }
}
