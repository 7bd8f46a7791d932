/*
 * Zooms a camera rig in response to the mouse wheel and the Home, PageUp and PageDown keys. Input
 * moves a target zoom factor within -1 to 1, and a DOTween tween drives the current factor toward
 * it. On every tween step EvaluateZoomFactor maps the factor through two animation curves, one for
 * this object's uniform scale and one for the camera's local height, then re-aims the camera.
 * Initialize must run first to subscribe to scroll events and supply the camera, and disabling the
 * component snaps the factor back to 0.
 */
using DG.Tweening;

using UnityEngine;

namespace GalroLio
{
    public class CameraZoom : MonoBehaviour
    {
        /// <summary>
        /// Amount one wheel notch moves the target factor; with 0.07, fifteen notches take it from
        /// 0 past the limit of 1.
        /// </summary>
        [SerializeField]
        private float _zoomStep = .07f;
        [SerializeField]
        private AnimationCurve _transitionValuesHeight;
        [SerializeField]
        private AnimationCurve _transitionValuesZoom;

        [SerializeField]
        private float _tweenDuration = .1f;

        private const float MIN_ZOOM_FACTOR = -1f;
        private const float MAX_ZOOM_FACTOR = 1f;

        private float _targetZoomFactor;
        private float _zoomFactor;

        private MouseInput _mouseInput;

        private Camera _cam;

        /// <summary>
        /// When true, scrolling zooms only while a Shift key is held.
        /// </summary>
        private bool _isSecondaryScrollAction;

        private Tween _zoomTween;

        public void Initialize(MouseInput mouseInput, Camera cam)
        {
            _mouseInput = mouseInput;
            _mouseInput.Events.MouseScroll += OnMouseScroll;
            _cam = cam;
        }

        public void SetAsSecondaryScrollAction(bool isSecondary)
        {
            _isSecondaryScrollAction = isSecondary;
        }

        private void OnMouseScroll(MouseState mouseState)
        {
            // Ignored while inactive, while the wheel is over UI, or when this is a secondary
            // action and neither Shift key is down.
            if (!gameObject.activeInHierarchy || mouseState.WheelOnUI ||  (_isSecondaryScrollAction && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift)))
            {
                return;
            }
            if (mouseState.Wheel.ScrolledUp)
            {
                // Scrolling up lowers the factor toward -1 and scrolling down raises it toward 1.
                _targetZoomFactor -= _zoomStep;
            }
            else if (mouseState.Wheel.ScrolledDown)
            {
                _targetZoomFactor += _zoomStep;
            }

            // Example: a target of 0.98 plus one 0.07 step gives 1.05, which is clamped to 1.
            _targetZoomFactor = Mathf.Clamp(_targetZoomFactor, MIN_ZOOM_FACTOR, MAX_ZOOM_FACTOR);

            // Killing the running tween first keeps two tweens from writing _zoomFactor at once;
            // the new tween starts from wherever the factor currently is.
            _zoomTween?.Kill();
            // SetUpdate(true) runs the tween on unscaled time, so zooming still animates when the
            // time scale is zero.
            _zoomTween = DOTween.To(() =>
            {
                return _zoomFactor;
            }, x =>
            {
                _zoomFactor = x;
            }, _targetZoomFactor, _tweenDuration).SetUpdate(true).SetEase(Ease.Linear).OnUpdate(EvaluateZoomFactor);
        }

        private void EvaluateZoomFactor()
        {
            if (_cam == null)
            {
                return;
            }

            // Both curves are evaluated at a factor in -1 to 1, so their keys need to span that
            // range.
            transform.localScale = Vector3.one * _transitionValuesZoom.Evaluate(_zoomFactor);
            SetCameraHeight(_transitionValuesHeight.Evaluate(_zoomFactor));
        }
        private void SetCameraHeight(float localCamHeight)
        {
            _cam.transform.localPosition = new Vector3(_cam.transform.localPosition.x, localCamHeight, _cam.transform.localPosition.z);
            // After the vertical move the camera is re-aimed at a point one unit above its parent,
            // which keeps that point centred at every height.
            _cam.transform.LookAt(_cam.transform.parent.position + new Vector3(0f, 1f, 0f), Vector3.up);
        }

        private void Reset()
        {
            _zoomTween.Kill();
            // Only the current factor is reset here; _targetZoomFactor keeps its value, so the
            // next scroll steps from that old target.
            _zoomFactor = 0f;
            EvaluateZoomFactor();
        }

        private void OnDisable()
        {
            Reset();
        }

        private void Update()
        {
            // Home, PageDown and PageUp glide to 0, 1 and -1 respectively over a fixed one second,
            // regardless of _tweenDuration.
            if (Input.GetKeyUp(KeyCode.Home))
            {
                _zoomTween?.Kill();
                _targetZoomFactor = 0f;
                _zoomTween = DOTween.To(() =>
                {
                    return _zoomFactor;
                }, x =>
                {
                    _zoomFactor = x;
                }, _targetZoomFactor, 1f).SetUpdate(true).SetEase(Ease.Linear).OnUpdate(EvaluateZoomFactor);
            }

            if (Input.GetKeyUp(KeyCode.PageDown))
            {
                _zoomTween?.Kill();
                _targetZoomFactor = 1f;
                _zoomTween = DOTween.To(() =>
                {
                    return _zoomFactor;
                }, x =>
                {
                    _zoomFactor = x;
                }, _targetZoomFactor, 1f).SetUpdate(true).SetEase(Ease.Linear).OnUpdate(EvaluateZoomFactor);
            }

            if (Input.GetKeyUp(KeyCode.PageUp))
            {
                _zoomTween?.Kill();
                _targetZoomFactor = -1f;
                _zoomTween = DOTween.To(() =>
                {
                    return _zoomFactor;
                }, x =>
                {
                    _zoomFactor = x;
                }, _targetZoomFactor, 1f).SetUpdate(true).SetEase(Ease.Linear).OnUpdate(EvaluateZoomFactor);
            }
        }
    }
}
