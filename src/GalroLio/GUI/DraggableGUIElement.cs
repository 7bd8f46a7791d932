/*
 * Moves a UI RectTransform with the pointer and keeps it inside an optional constraint rectangle.
 * Initialize must run first: it stores the camera and links a DraggableGUIArea on DraggableArea
 * back to this element. A drag starts only if the stored start mouse position lies in
 * DraggableArea. Each drag event then offsets the start position by how far the mouse has moved
 * and clamps the result. When the drag ends, ElementDragged reports the total pointer offset. In
 * ScreenSpaceCameraMode every mouse position is first projected onto ConstraintRect's plane.
 */
namespace GalroLio.GUI
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;


    public class DraggableGUIElement : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public bool IsDraggable = true;

        public RectTransform DraggableArea;
        public RectTransform ConstraintRect;

        public bool ScreenSpaceCameraMode;

        private RectTransform _rt;
        /// <summary>
        /// Starts with an empty handler so invoking it with no subscribers does not throw.
        /// </summary>
        public event Action<RectTransform, Vector2> ElementDragged = (a, b) => { };  // this event is triggered when the drag is ended


        public bool Dragging { get; private set; }

        private Vector2 _startDragPos;
        private Vector2 _startMousePos;

        private Camera _cam;

        /// <summary>
        /// A null constraint keeps the ConstraintRect already assigned in the inspector.
        /// </summary>
        public void Initialize(Camera cam, RectTransform constraint)
        {
            _cam = cam;
            if (constraint != null)
            {
                ConstraintRect = constraint;
            }

            DraggableGUIArea area = DraggableArea.GetComponent<DraggableGUIArea>();
            if (area == null)
            {
                area = DraggableArea.gameObject.AddComponent<DraggableGUIArea>();
            }
            area.SetParentDraggableElement(this);
        }

        /// <summary>
        /// This start point is what later mouse positions are measured against; in camera mode it
        /// is turned into a world point on ConstraintRect's plane.
        /// </summary>
        public void SetStartMousePosition(Vector2 startPos)
        {
            if (ScreenSpaceCameraMode)
            {
                Vector3 mousePos; 
                RectTransformUtility.ScreenPointToWorldPointInRectangle(ConstraintRect, startPos, _cam, out mousePos);
                _startMousePos = mousePos;
            }
            else
            {
                _startMousePos = startPos;
            }
        }

        void OnEnable()
        {
            _rt = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Moves each edge back inside ConstraintRect in world space. For pivot x 0.5, scaled width
        /// 100 and right limit 500, a right edge at 520 sets position x to 500 - 0.5*100 = 450. The
        /// left limit uses constraintMin + pivot*width, so with left limit 0 the position becomes
        /// 50. Left is checked after right and bottom after top, so for an element larger than the
        /// constraint the left and bottom edges win.
        /// </summary>
        public void RespectConstraints()
        {
            if (ConstraintRect == null)
            {
                return;
            }

            var max = _rt.TransformPoint(_rt.rect.max);
            var min = _rt.TransformPoint(_rt.rect.min);

            var constraintMax = ConstraintRect.TransformPoint(ConstraintRect.rect.max);
            var constraintMin = ConstraintRect.TransformPoint(ConstraintRect.rect.min);

            var scaledSize = _rt.TransformVector(_rt.rect.size);

            if (max.x > constraintMax.x)
            {
                _rt.position = new Vector2(constraintMax.x - (1 - _rt.pivot.x) * scaledSize.x, _rt.position.y);
                // The corner is read again so later checks use the moved position.
                min = _rt.TransformPoint(_rt.rect.min);
            }
            if (min.y < constraintMin.y)
            {
                _rt.position = new Vector2(_rt.position.x, constraintMin.y - (1 - _rt.pivot.y) * scaledSize.y + scaledSize.y);
                max = _rt.TransformPoint(_rt.rect.max);
            }
            if (min.x < constraintMin.x)
            {
                _rt.position = new Vector2(constraintMin.x - (1 - _rt.pivot.x) * scaledSize.x + scaledSize.x, _rt.position.y);
            }
            if (max.y > constraintMax.y)
            {
                _rt.position = new Vector2(_rt.position.x, constraintMax.y - (1 - _rt.pivot.y) * scaledSize.y);
            }
        }

        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            if (!IsDraggable)
            {
                Dragging = false;
                return;
            }

            // The element's position at drag start; every drag update offsets from it rather than
            // adding to the last frame.
            _startDragPos = _rt.position;

            if (DraggableArea != null)
            {
                // The area's rectangle is tested against the start mouse position minus the area's
                // world position.
                var local = _startMousePos - (Vector2)DraggableArea.position;
                if (DraggableArea.rect.Contains(local))
                {
                    Dragging = true;
                }
            }
        }   

        public void UpdateDragging()
        {
            if (!IsDraggable)
            {
                Dragging = false;
                return;
            }

            if (Dragging)
            {
                var mousePosition = Vector2.zero;
                if (ScreenSpaceCameraMode)
                {
                    Vector3 mouse;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(ConstraintRect, Input.mousePosition, _cam, out mouse);
                    mousePosition = mouse;
                }
                else
                {
                    mousePosition = Input.mousePosition;
                }
                // The element moves by the total mouse offset since the drag began.
                var diff = (Vector2)mousePosition - _startMousePos;

                _rt.position = _startDragPos + diff;

                RespectConstraints();
            }
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            UpdateDragging();
        }

        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            if (!Dragging)
            {
                return;
            }

            Dragging = false;
            if (IsDraggable)
            {
                // In camera mode the end point is projected like the start point, so the reported
                // offset is in world units.
                Vector2 endPos = Input.mousePosition;
                if (ScreenSpaceCameraMode)
                {
                    Vector3 mouse;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(ConstraintRect, Input.mousePosition, _cam, out mouse);
                    endPos = mouse;
                }
                // The offset is measured from the same start point as the drag updates, before any
                // clamping.
                var diff = endPos - _startMousePos;
                ElementDragged.Invoke(_rt, diff);
            }
        }
    }
}
