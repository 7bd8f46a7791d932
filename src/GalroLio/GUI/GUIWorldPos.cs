/*
 * Pins a UI element to a world point, either a moving Transform or a fixed position, by projecting
 * it through a camera. One of the two Initialize overloads must run first to store the camera and
 * an optional draggable element and to cache the RectTransforms. DoLateUpdate is then called from
 * outside each frame, and it does nothing until initialization has set _rt. Each update places
 * this element, then drags or constrains the draggable, then refreshes the connector line.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    public class GUIWorldPos : MonoBehaviour
    {
        [Header("References")]
        public Transform FollowTarget;

        /// <summary>
        /// Used only while FollowTarget is null.
        /// </summary>
        public Vector3 FollowPosition;

        [Header("Offsets")]
        public Vector3 WorldOffset;

        public Vector2 ScreenOffset;

        [Header("Children")]
        [SerializeField] private GUIConnectorLine _connector;

        /* ---------- FIELDS ---------------------------------------------------*/
        private                  DraggableGUIElement _draggable;
        private                  RectTransform       _draggableRt;
        private                  RectTransform       _rt;
        private                  Camera              _mainCamera;

        /* ---------- PROPERTIES -----------------------------------------------*/
        public Vector2 ScreenPosition
        {
        // Returns the projected point without ScreenOffset, and the conversion to Vector2 drops
        // the depth that WorldToScreenPoint returns.
        get
        {
            if (FollowTarget != null)
            { return _mainCamera.WorldToScreenPoint(FollowTarget.position + WorldOffset); }
            else
            { return _mainCamera.WorldToScreenPoint(FollowPosition + WorldOffset); }
        }
        }

        /* ---------- PUBLIC METHODS -------------------------------------------*/
        public void Initialize(Vector3           position,
                               DraggableGUIElement draggable,
                               Camera            mainCamera)
        {
            _mainCamera = mainCamera;
            _draggable = draggable;
            Initialize_Internal(position, null);
        }

        public void Initialize(Transform target, DraggableGUIElement draggable, Camera mainCamera)
        {
            _mainCamera = mainCamera;
            _draggable = draggable;
            // Following a Transform sets FollowPosition to zero, so clearing FollowTarget later
            // pins the element at the world origin plus WorldOffset.
            Initialize_Internal(Vector3.zero, target);
        }

        /* ---------- INTERNAL -------------------------------------------------*/

        private void Initialize_Internal(Vector3 position, Transform target)
        {
            FollowTarget = target;
            FollowPosition = position;
            _rt = GetComponent<RectTransform>();

            if (_draggable != null)
            { _draggableRt = _draggable.GetComponent<RectTransform>(); }

            // The connector is given the draggable's RectTransform, which is still null when no
            // draggable was passed.
            if (_connector != null)
            { _connector.Initialize(_draggableRt); }
        }

        public void DoLateUpdate()
        {
            if (_rt == null) return;

            // For example, a projected point of (400, 300, 12) with ScreenOffset (0, 20) puts the
            // element at (400, 320, 12).
            if (FollowTarget != null)
            { _rt.position = _mainCamera.WorldToScreenPoint(FollowTarget.position + WorldOffset)
                           + (Vector3)ScreenOffset; }
            else
            { _rt.position = _mainCamera.WorldToScreenPoint(FollowPosition + WorldOffset)
                           + (Vector3)ScreenOffset; }

            if (_draggable != null)
            {
                if (_draggable.Dragging) // Update dragging first before applying any restrictions
                 { _draggable.UpdateDragging(); }
                else
                 { _draggable.RespectConstraints(); }
            }

            if (_connector != null)
            { _connector.DoLateUpdate(); }
        }
    }
}
