/*
 * Drives a top-down camera rig: the scroll wheel dollies by scaling a root transform, and a
 * left-button drag pans the root so the ground point first pressed stays under the cursor. Ground
 * points come from raycasts against the horizontal plane through the origin, cast from a disabled
 * copy of the camera that is placed at the camera's position on each press. Pan and dolly are
 * clamped to serialized limits.
 */
using DG.Tweening;
using UnityEngine;

namespace GalroLio
{
    public class PanAndZoomCamera : MonoBehaviour
    {
        public Camera Camera = null;
        private Camera _rayCastCamera = null;
        [SerializeField] 
        private Transform _cameraRoot = null;
        [SerializeField] 
        private Vector4 _panLimits = Vector4.zero;
        [SerializeField] 
        private Vector2 _dollyLimits = Vector2.zero;
        [SerializeField] 
        private float _dollyDefault = 1;
        private float _zoomSpeed = 200;
        private float _camScale = 0;
        private Vector3 _cameraCenteringOffset = new Vector3(10,0,-10);
        private Vector3 _camPos;
        private Vector3 oldCamPos;
        private Vector3 panOrigin;
        private Plane m_Plane;
        private Vector3 _mouseStartPos;
        private bool _startedDrag;
        public bool IsDragging;
        /// <summary>
        /// Screen-space pixels the cursor must move from the press point before a press counts as a
        /// drag; below that, the frame's pan is skipped.
        /// </summary>
        private const int MINMOUSEMOVEPANTHRESHOLD = 10;

        private void Start()
        {
            _cameraRoot.localScale = Vector3.one * _dollyDefault;
            m_Plane = new Plane(Vector3.up, Vector3.zero);
            GameObject rayCastCameraObject = new GameObject("PanRaycastCamera");
            rayCastCameraObject.transform.parent = transform;
            _rayCastCamera = rayCastCameraObject.AddComponent<Camera>() as Camera;
            _rayCastCamera.CopyFrom(Camera);
            _rayCastCamera.enabled = false;
        }

        public void ZoomOut(float duration)
        {
            _cameraRoot.localScale = Vector3.one * _dollyLimits.x;
            _cameraRoot.DOScale(_dollyDefault, duration);
        }

        public void ZoomIn(float duration)
        {
            _cameraRoot.DOScale(_dollyLimits.x, duration);
        }
        
        public void SetPosition(Vector3 pos)
        {
            _cameraRoot.localPosition = pos + _cameraCenteringOffset;
        }

        private void Update()
        {
            float scrollWheelRaw = Input.GetAxisRaw ("Mouse ScrollWheel");
            if(scrollWheelRaw != 0)
            {
                _camScale = _cameraRoot.localScale.x;
                // Scrolling up shrinks the scale, e.g. raw 0.1 at speed 200 over a 0.02 s frame
                // subtracts 0.4, and the result is then clamped to the dolly limits.
                _camScale -= scrollWheelRaw * _zoomSpeed * Time.deltaTime;
                _camScale = Mathf.Clamp(_camScale, _dollyLimits.x, _dollyLimits.y);
                _cameraRoot.localScale = Vector3.one * _camScale;
            }

            if (Input.GetMouseButtonDown(0))
            {
                oldCamPos = _cameraRoot.position;
                _mouseStartPos = Input.mousePosition;
                _rayCastCamera.transform.position = Camera.transform.position;
                panOrigin = GetMouseHitpoint();
                _startedDrag = true;
                IsDragging = false;
            }

            if (Input.GetMouseButton(0))
            {
                if (_startedDrag)
                {
                    if (Vector3.Distance(_mouseStartPos, Input.mousePosition) < MINMOUSEMOVEPANTHRESHOLD)
                    {
                        return;
                    }
                }

                IsDragging = true;
                _startedDrag = false;
                Vector3 currentHit = GetMouseHitpoint();
                // Moves the root by the ground distance between the press hit and the current hit,
                // e.g. a press at (2,0,3) with the cursor now at (5,0,3) shifts the root by
                // (-3,0,0) from its position at the press.
                _camPos = oldCamPos + (panOrigin - currentHit);
                Vector3 localCamPos = transform.InverseTransformPoint(_camPos);
                localCamPos.x = Mathf.Clamp(localCamPos.x, _panLimits.x, _panLimits.y);
                localCamPos.z = Mathf.Clamp(localCamPos.z, _panLimits.z, _panLimits.w);
                _cameraRoot.localPosition = localCamPos;
            }

            if (Input.GetMouseButtonUp(0))
            {
                IsDragging = false;
            }
        }

        private Vector3 GetMouseHitpoint()
        {
            Ray mousePos = _rayCastCamera.ScreenPointToRay(Input.mousePosition);
            float distance = 0;

            if (m_Plane.Raycast(mousePos, out distance))
            {
                Vector3 targetPoint = mousePos.GetPoint(distance);
                return targetPoint;
            }
            else
            {
                Debug.LogWarning("PanAndZoomCamera: Raycast did not hit origin plane");
            }

            return Vector3.zero;
        }
    }
}
