/*
 * A hinge door. Open uses DOTween to rotate the pivot about its local Z axis to the open angle,
 * then starts a delayed rotation back to the closed angle. _opening stays true until the opening
 * tween completes, which keeps the base class from restarting it every frame.
 */
using DG.Tweening;
using UnityEngine;

namespace GalroLio
{
    public class FacilityDoorHindge : FacilityDoorBase
    {
        [Header("Hinge Door")]
        [SerializeField]
        private Transform _hindgePivot = null;

        [SerializeField]
        private float _openAngle = 0;
        [SerializeField]
        private float _closedAngle = 0;

        private Quaternion _openQ = new Quaternion();
        private Quaternion _closedQ = new Quaternion();

        private new void Awake()
        {
            // The angles are turned into rotations before base.Awake records the start position.
            _openQ = Quaternion.Euler(0, 0, _openAngle);
            _closedQ = Quaternion.Euler(0, 0, _closedAngle);

            base.Awake();
        }

        protected override void Open()
        {
            // Cancels any running or pending tween on the pivot, including a delayed close, so
            // detection during closing swings the door open again from where it is.
            _hindgePivot.DOKill();
            _opening = true;
            _hindgePivot.DOLocalRotateQuaternion(_openQ, _speed).OnComplete(() =>
            {
                _opening = false;
                TryClose();
            })
            .SetUpdate(false);
        }
        protected override void TryClose()
        {
            _hindgePivot.DOLocalRotateQuaternion(_closedQ, _speed).SetDelay(_delay);
        }
    }
}
