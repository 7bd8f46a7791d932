/*
 * A sliding door: Open tweens the moving part to _openPos in local space, then a delayed tween
 * brings it back to the local origin, so the closed position is local (0,0,0).
 */
using DG.Tweening;
using UnityEngine;

namespace GalroLio
{
    public class FacilityDoorSlide : FacilityDoorBase
    {
        [Header("Slide Door")]
        [SerializeField]
        private Transform _movingTransform;

        [SerializeField]
        private Vector3 _openPos = new Vector3();

        protected override void Open()
        {
            // Cancels a pending or running close, so the door reopens from its current position.
            _movingTransform.DOKill();
            _opening = true;
            _movingTransform.DOLocalMove(_openPos, _speed).OnComplete(() =>
            {
                _opening = false;
                TryClose();
            })
            .SetUpdate(false);
        }
        protected override void TryClose()
        {
            _movingTransform.DOLocalMove(new Vector3(), _speed).SetDelay(_delay);
        }
    }
}
