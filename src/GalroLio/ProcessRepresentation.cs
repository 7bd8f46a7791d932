using UnityEngine;
using GalroLio.GUI;

namespace GalroLio
{
    /// <summary>
    /// Client mirror of an object's ProcessState: while the object works, a process display with
    /// the icon of what is made floats over it. The ProcessState carries no duration, so the
    /// display fills over a fixed cycle that restarts when a process finishes.
    /// </summary>
    public class ProcessRepresentation : MonoBehaviour
    {
        public enum State : byte
        {
            Idle = 0,
            Working = 1,
        }

        private const float WORK_CYCLE_SECONDS = 1f;

        private TimeManager _timeManager;
        private ProcessDisplay _displayPrefab;
        private Transform _displayParent;
        private Camera _camera;

        private ProcessDisplay _display;
        private State _state = State.Idle;
        private float _cycleStart;
        private bool _showProgressDisplay = true;

        public bool ShowProgressDisplay
        {
            get { return _showProgressDisplay; }
            set
            {
                _showProgressDisplay = value;
                UpdateDisplayVisibility();
            }
        }

        public void Initialize(TimeManager timeManager, ProcessDisplay displayPrefab, Transform displayParent, Camera camera)
        {
            _timeManager = timeManager;
            _displayPrefab = displayPrefab;
            _displayParent = displayParent;
            _camera = camera;
        }

        /// <summary>
        /// textOverride is accepted for the research station's data type; the display shows no text.
        /// </summary>
        public void UpdateProcessState(engineflats.ProcessState state, Sprite icon, ushort? textOverride)
        {
            var newState = (State)state.CurrentState;

            if (newState == State.Working)
            {
                if (_display == null)
                {
                    _display = Instantiate(_displayPrefab, _displayParent, false);
                    _display.Initialize(transform, _camera);
                }

                // A process that starts anew starts its cycle empty.
                if (_state != State.Working)
                {
                    _cycleStart = _timeManager.AbsoluteTime;
                }

                _display.WithIcon(icon).WithProgress(0f);
            }

            _state = newState;
            UpdateDisplayVisibility();
        }

        /// <summary>
        /// One process run is done: the display shows it full and the next cycle starts.
        /// </summary>
        public void FinishProcess()
        {
            if (_display != null)
            {
                _display.WithProgress(1f);
            }

            _cycleStart = _timeManager.AbsoluteTime;
        }

        public void CancelProcessDisplay()
        {
            _state = State.Idle;
            if (_display != null)
            {
                Destroy(_display.gameObject);
                _display = null;
            }
        }

        public void DoLateUpdate()
        {
            if (_display == null || !_display.gameObject.activeSelf)
            {
                return;
            }

            float elapsed = _timeManager.AbsoluteTime - _cycleStart;
            _display.WithProgress((elapsed % WORK_CYCLE_SECONDS) / WORK_CYCLE_SECONDS);
            _display.DoLateUpdate();
        }

        private void UpdateDisplayVisibility()
        {
            if (_display != null)
            {
                _display.gameObject.SetActive(_showProgressDisplay && _state == State.Working);
            }
        }

        private void OnDestroy()
        {
            // The display lives under the bubbles layer, not under this object.
            CancelProcessDisplay();
        }
    }
}
