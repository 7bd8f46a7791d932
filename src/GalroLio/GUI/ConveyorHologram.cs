using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The ghost of a conveyor belt while it is dragged out: a marker on the tile under the mouse
    /// and a straight line from the belt's end towards it. The line only grows as far as the server
    /// allows; each step asks the control, which sends the requests.
    /// </summary>
    [GUIElement(Type = ElementType.Hologram)]
    [RequireComponent(typeof(GridTransformFollower))]
    public class ConveyorHologram : MonoBehaviour
    {
        public interface IControl
        {
            void RequestCanStartConveyorAt(short x, short y);
            void RequestStartConveyorAt(short x, short y);
            void RequestMaxAddConveyorSegmentsRequest(byte direction, ushort distance);
            void AddConveyorBeltSegments(byte direction, ushort distance);
            int GetCurrentConveyorLength();
        }

        /// <summary>
        /// Direction byte sent with the segment requests.
        /// </summary>
        private enum LineDirection : byte
        {
            PositiveX,
            PositiveY,
            NegativeX,
            NegativeY
        }

        [SoundGroup]
        [SerializeField]
        string _placeSound = "Workplace_Hologram_Place";
        [SerializeField]
        Material _freeMaterial;
        [SerializeField]
        Material _blockedMaterial;
        [SerializeField]
        MeshRenderer _marker;
        /// <summary>
        /// A unit-long piece along local +X, stretched from the line start to the target.
        /// </summary>
        [SerializeField]
        Transform _line;
        [SerializeField]
        TextMeshProUGUI _lengthLabel;

        IControl _control;
        Camera _camera;
        GridTransformFollower _followTransform;

        /// <summary>
        /// Turns about the world Y axis that point the line piece's +X along each direction; tile Y
        /// is world Z.
        /// </summary>
        static readonly float[] LineAngles = { 0f, -90f, 180f, 90f };

        Coordinate2? _lineStart;
        bool _waitingForNewConveyor;
        LineDirection _direction;

        public bool Blocked { get; private set; }

        /// <summary>
        /// The end of the line as far as the server allows it; the line start while no line is
        /// drawn.
        /// </summary>
        public Coordinate2 CurrentTargetPosition { get; private set; }

        public GridTransformFollower FollowTransform
        {
            get { return _followTransform; }
        }

        /// <summary>
        /// The length label goes onto the given layer and is kept over the line's end with the
        /// camera.
        /// </summary>
        public void Initialize(IControl control, Transform labelLayer, Camera camera)
        {
            _control = control;
            _camera = camera;
            _followTransform = GetComponent<GridTransformFollower>();
            _followTransform.PositionChanged += OnTileChanged;
            _lengthLabel.transform.SetParent(labelLayer, false);
            Reset();
        }

        public void Reset()
        {
            _lineStart = null;
            _waitingForNewConveyor = false;
            CurrentTargetPosition = _followTransform.GridPosition;
            SetBlockedState(false);
            UpdateLineVisual();
        }

        public void SetMouseTilePosition(float x, float y)
        {
            _followTransform.SetPosition(x, y);
        }

        public void DoUpdate()
        {
            if (_lengthLabel.gameObject.activeSelf)
            {
                _lengthLabel.transform.position = _camera.WorldToScreenPoint(TileCenter(CurrentTargetPosition));
            }
        }

        /// <summary>
        /// Starts a new belt at the tile: the server is asked for it, and the line waits for its
        /// answer.
        /// </summary>
        public void StartNewConveyor(Coordinate2 position)
        {
            _waitingForNewConveyor = true;
            StartLine(position);
            _control.RequestStartConveyorAt((short)position.X, (short)position.Y);
        }

        public void StartNewConveyorResponseReceived(uint conveyorID)
        {
            _waitingForNewConveyor = false;
            RequestLine();
        }

        /// <summary>
        /// The next line starts at the tile, the end of the belt so far.
        /// </summary>
        public void StartLine(Coordinate2 start)
        {
            _lineStart = start;
            CurrentTargetPosition = start;
            UpdateLineVisual();
            RequestLine();
        }

        /// <summary>
        /// The server's answer to the last line request: the line is cut to the segments allowed.
        /// </summary>
        public void UpdateHologramLine(byte allowedSegments, Coordinate2 start)
        {
            _lineStart = start;
            CurrentTargetPosition = Step(start, _direction, allowedSegments);
            UpdateLineVisual();
        }

        public void PlaceLine()
        {
            if (!_lineStart.HasValue || _waitingForNewConveyor)
            {
                return;
            }

            ushort distance = Distance(_lineStart.Value, CurrentTargetPosition);
            if (distance == 0)
            {
                return;
            }

            MasterAudio.PlaySoundAndForget(_placeSound);
            _control.AddConveyorBeltSegments((byte)_direction, distance);
        }

        public void SetBlockedState(bool blocked)
        {
            Blocked = blocked;
            _marker.sharedMaterial = blocked ? _blockedMaterial : _freeMaterial;
        }

        void OnTileChanged()
        {
            if (_lineStart.HasValue)
            {
                RequestLine();
            }
            else
            {
                CurrentTargetPosition = _followTransform.GridPosition;
                _control.RequestCanStartConveyorAt(_followTransform.X, _followTransform.Y);
            }
        }

        /// <summary>
        /// Asks how far the belt may go from the line start straight towards the mouse tile, along
        /// the axis on which the mouse is farther away.
        /// </summary>
        void RequestLine()
        {
            if (!_lineStart.HasValue || _waitingForNewConveyor)
            {
                return;
            }

            int dx = _followTransform.X - _lineStart.Value.X;
            int dy = _followTransform.Y - _lineStart.Value.Y;
            LineDirection previous = _direction;
            ushort distance;
            if (Mathf.Abs(dx) >= Mathf.Abs(dy))
            {
                _direction = dx >= 0 ? LineDirection.PositiveX : LineDirection.NegativeX;
                distance = (ushort)Mathf.Abs(dx);
            }
            else
            {
                _direction = dy >= 0 ? LineDirection.PositiveY : LineDirection.NegativeY;
                distance = (ushort)Mathf.Abs(dy);
            }

            // The old direction's length does not hold along a new one: the line waits for the answer.
            if (_direction != previous)
            {
                CurrentTargetPosition = _lineStart.Value;
                UpdateLineVisual();
            }

            if (distance == 0)
            {
                CurrentTargetPosition = _lineStart.Value;
                UpdateLineVisual();
                return;
            }

            _control.RequestMaxAddConveyorSegmentsRequest((byte)_direction, distance);
        }

        void UpdateLineVisual()
        {
            bool hasLine = _lineStart.HasValue && CurrentTargetPosition != _lineStart.Value;
            _line.gameObject.SetActive(hasLine);
            _lengthLabel.gameObject.SetActive(hasLine);
            if (!hasLine)
            {
                return;
            }

            ushort distance = Distance(_lineStart.Value, CurrentTargetPosition);
            Vector3 start = TileCenter(_lineStart.Value);
            Vector3 end = TileCenter(CurrentTargetPosition);
            _line.position = (start + end) * 0.5f;
            _line.rotation = Quaternion.Euler(0, LineAngles[(int)_direction], 0);
            _line.localScale = new Vector3(distance + 1, 1, 1);
            // The label shows how many tiles the line adds.
            _lengthLabel.text = distance.ToString();
        }

        static Coordinate2 Step(Coordinate2 start, LineDirection direction, int distance)
        {
            switch (direction)
            {
                case LineDirection.PositiveX:
                    return new Coordinate2(start.X + distance, start.Y);
                case LineDirection.NegativeX:
                    return new Coordinate2(start.X - distance, start.Y);
                case LineDirection.PositiveY:
                    return new Coordinate2(start.X, start.Y + distance);
                default:
                    return new Coordinate2(start.X, start.Y - distance);
            }
        }

        static ushort Distance(Coordinate2 a, Coordinate2 b)
        {
            return (ushort)(Mathf.Abs(a.X - b.X) + Mathf.Abs(a.Y - b.Y));
        }

        static Vector3 TileCenter(Coordinate2 tile)
        {
            return new Vector3(tile.X + 0.5f, 0, tile.Y + 0.5f);
        }
    }
}
