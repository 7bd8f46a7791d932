/*
 * Base for facility doors that open by themselves. While the door is unlocked, Update casts a box
 * upward from just below the door's starting position every frame and checks for hits on the
 * detection layer. If something is found and no opening is under way, it calls Open. Subclasses
 * supply Open and TryClose and set _opening around their animations.
 */
using UnityEngine;

namespace GalroLio
{
    public abstract class FacilityDoorBase : MonoBehaviour
    {
        [SerializeField]
        private bool _locatedAtBackSide = false;
        [SerializeField]
        private GameObject _visiblePart = null;

        [SerializeField]
        private Vector3 _boxCastExtents = Vector3.zero;
        [SerializeField]
        private float _boxCastDistance = 1.5f;
        [SerializeField]
        private LayerMask _hitDetectionLayer = 0;

        [SerializeField]
        protected float _speed;
        [SerializeField]
        protected float _delay;

        [SerializeField]
        private bool _locked = true;

        protected bool _characterDetected = false;
        protected bool _opening = false;

        private Vector3 _startPos = new Vector3();

        protected void Awake()
        {
            // The start position is taken once, so the cast origin stays fixed while the door
            // itself moves.
            _startPos = transform.position;
        }

        private void Update()
        {
            if (_locked)
                return;

            // The origin is moved down by the box's y half-extent and then swept up by
            // _boxCastDistance; with extents.y 1 and distance 1.5, the sweep starts 1 unit below
            // the start position.
            _characterDetected = Physics.BoxCast(_startPos + Vector3.down * _boxCastExtents.y, _boxCastExtents, Vector3.up, transform.rotation, _boxCastDistance, (int)_hitDetectionLayer);
    
            if (!_opening && _characterDetected)
            {
                Open();
            }
        }

        protected virtual void Open() { }
        protected virtual void TryClose() { }
        
        public void SetLocked(bool locked)
        {
            _locked = locked;
        }

        public void SetVisible(bool visible, bool ignoreBackSideLocation = false)
        {
            if (_visiblePart != null)
                _visiblePart.SetActive(!ignoreBackSideLocation && _locatedAtBackSide ? true : visible);
        }
    }
}
