/*
 * Zooms a menu camera by tweening its root transform's scale between 1 and 2 with DOTween; each
 * zoom first snaps the root to its start scale, so the tween always covers the full range.
 */
using DG.Tweening;
using UnityEngine;

namespace GalroLio
{
    public class MenuCamera : MonoBehaviour
    {
        public Camera Camera;
        [SerializeField] 
        private Transform _cameraRoot = null;
        private const float ZOOMMAX = 2;
        private const float ZOOMMIN = 1;

        public void ResetCamera()
        {
            Camera.transform.localPosition = Vector3.zero;
        }
        
        public void ZoomOut(float duration)
        {
            _cameraRoot.localScale = Vector3.one * ZOOMMIN;
            _cameraRoot.DOScale(ZOOMMAX, duration);
        }

        public void ZoomIn(float duration)
        {
            _cameraRoot.localScale = Vector3.one * ZOOMMAX;
            _cameraRoot.DOScale(ZOOMMIN, duration);
        }
    }
}
