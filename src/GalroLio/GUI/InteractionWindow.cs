using System;
using GalroLio.Assets;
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
    public class InteractionWindow : GUIWindow
    {
        public new event Action<InteractionWindow> WindowClosed = delegate { };

        [SerializeField] private RectTransform _frame;

        private GUIWorldPos _worldPos;
        private bool _worldSpace;
        private bool _frameDetached;

        public Transform Target
        {
            get;
            private set;
        }

        protected override Transform Frame => _frame;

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
            SetPanelAsContent(panel);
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

        public void DoLateUpdate()
        {
            if (_worldSpace)
                _worldPos.DoLateUpdate();
            else
                transform.position = Target.position;
        }

        protected override void RaiseWindowClosed()
        {
            WindowClosed(this);
        }

        private void OnDestroy()
        {
            // A detached frame is no longer a child, so it goes with the window here.
            if (_frameDetached && _frame != null)
                Destroy(_frame.gameObject);
        }
    }
}
