/*
 * Builds a conveyor belt's visual from the corner coordinates of an axis-aligned grid path. It
 * spawns one pooled segment prefab per tile under this transform: a start piece, straights, left
 * or right turns, and an end piece. All non-holographic segments share two material instances, so
 * the colour index and the belt scroll position are each written once. A spline through the
 * segment pivots lets callers place objects by fraction of the belt. Belt scroll is extrapolated
 * from the speed, check time and distance in the latest state. Initialize must run before
 * SetConveyorShape, because it creates the segment list and loads the prefabs.
 */
using System;
using System.Collections.Generic;
using Dreamteck.Splines;
using GalroLio.Assets;
using GalroLio.Utilities;
using UnityEngine;
using Random = System.Random;

namespace GalroLio
{
    public class ConveyorRepresentation : MonoBehaviour, IOutlineable
    { 
        [SerializeField] private AssetCollection _assets;

        /// <summary>
        /// Asset ids for the five segment kinds, in the order used by AssetIDs and
        /// Initialize(string[]).
        /// </summary>
        [Header("Segment Prefab Paths")]
        [SerializeField] private string _startAsset;
        [SerializeField] private string _straightAsset;
        [SerializeField] private string _leftTurnAsset;
        [SerializeField] private string _rightTurnAsset;
        [SerializeField] private string _endAsset;

        /// <summary>
        /// Prefabs loaded from the asset ids. Pools are created only for those that have a
        /// ConveyorSegment.
        /// </summary>
        private ConveyorSegment _startSegment;
        private ConveyorSegment _straightSegment;
        private ConveyorSegment _leftTurnSegment;
        private ConveyorSegment _rightTurnSegment;
        private ConveyorSegment _endSegment;

        /// <summary>
        /// Shared material instances, created from the first start segment placed. Changing one of
        /// these updates every segment that uses it.
        /// </summary>
        private Material _baseMaterial;
        private Material _beltMaterial;

        private Spline _spline;

        /// <summary>
        /// A holographic conveyor skips colour, belt scrolling, material assignment and outlines.
        /// </summary>
        private bool _holographic;

        /// <summary>
        /// One divided by the tile count, so the spline fraction covered by a single tile. With 6
        /// segments it is about 0.167.
        /// </summary>
        public float InverseLength { get; private set; }
        private const int INIT_POOL_SIZE = 10;

        /// <summary>
        /// A new array is built on each read.
        /// </summary>
        public string[] AssetIDs => new [] {_startAsset, _straightAsset, _leftTurnAsset, _rightTurnAsset, _endAsset};

        public int ColorIndex
        {
            get => _colorIndex;
            set
            {
                // Holographic belts ignore colour changes, and the stored index is not updated.
                if (_holographic) return;
                _colorIndex = value;
                if (_baseMaterial != null)
                {
                    _baseMaterial.SetInt("_colorID", _colorIndex);
                }
            }
        }
        public float BeltPosition
        {
            get => _beltPosition;
            set
            {
                if (_holographic) return;
                _beltPosition = value;
                if (_beltMaterial != null)
                {
                    _beltMaterial.SetFloat("_belt_pos", _beltPosition);
                }
            }
        }

        private int _colorIndex;
        private float _beltPosition;

        /// <summary>
        /// Grid directions. Grid Y is placed on world z (see AddSegment).
        /// </summary>
        private enum Direction { None, X, Y, Xneg, Yneg }

        private List<ConveyorSegment> _allSegments;

        /// <summary>
        /// After a shape is built, this is the end piece, so lamp and outline state are read from
        /// it.
        /// </summary>
        private ConveyorSegment _lastSegment => (_allSegments.Count > 0 ? _allSegments[_allSegments.Count - 1] : null);

        /// <summary>
        /// Speed in tiles per second. It is used with CheckTime and DistanceMovedAtCheckTime to
        /// extrapolate how far the belt has moved.
        /// </summary>
        public float BeltSpeed { get; private set; }
        public float CheckTime { get; private set; }
        public float DistanceMovedAtCheckTime { get; private set; }

        #region Init
        public void Initialize(AssetCollection assetCollection, string[] assetIDs)
        {
            // Requires exactly five ids. Anything else is logged and leaves the object
            // uninitialized.
            if (assetIDs.Length != 5) 
            { 
                Debug.LogError("ConveyorRepresentation.Initialize: wrong number of assetIDs! Must be 5! Initialuzation failed!");
                return;
            }
            _startAsset = assetIDs[0];
            _straightAsset = assetIDs[1];
            _leftTurnAsset = assetIDs[2];
            _rightTurnAsset = assetIDs[3];
            _endAsset = assetIDs[4];
            _assets = assetCollection;
            Initialize(false);
        }
        /// <summary>
        /// Resets the segment list and creates a pool of INIT_POOL_SIZE for each segment prefab
        /// found.
        /// </summary>
        public void Initialize(bool isHolographic = false)
        {
            _holographic = isHolographic;
            _allSegments = new List<ConveyorSegment>();

            _startSegment = _assets.Models.Find(_startAsset).GetComponent<ConveyorSegment>();
            if (_startSegment != null) ObjectPool.CreatePool(_startSegment, INIT_POOL_SIZE);
            _straightSegment = _assets.Models.Find(_straightAsset).GetComponent<ConveyorSegment>();
            if (_straightSegment != null) ObjectPool.CreatePool(_straightSegment, INIT_POOL_SIZE);
            _leftTurnSegment = _assets.Models.Find(_leftTurnAsset).GetComponent<ConveyorSegment>();
            if (_leftTurnSegment != null) ObjectPool.CreatePool(_leftTurnSegment, INIT_POOL_SIZE);
            _rightTurnSegment = _assets.Models.Find(_rightTurnAsset).GetComponent<ConveyorSegment>();
            if (_rightTurnSegment != null) ObjectPool.CreatePool(_rightTurnSegment, INIT_POOL_SIZE);
            _endSegment = _assets.Models.Find(_endAsset).GetComponent<ConveyorSegment>();
            if (_endSegment != null) ObjectPool.CreatePool(_endSegment, INIT_POOL_SIZE);
        }
        #endregion
    
        public void DoUpdate(float currentTime)
        {
            if (_holographic) return;
            // Only the fractional part drives the belt texture, so it loops once per tile. For
            // example, a distance of 3.25 gives 0.25.
            BeltPosition = GetCurrentDistance(currentTime) % 1;
            
        }

        public float GetCurrentDistance(float currentTime)
        {
            // Linear extrapolation from the last state. With 10 tiles at check time 2, speed 1.5
            // and current time 4, the result is 10 + 2 × 1.5 = 13.
            return DistanceMovedAtCheckTime + (currentTime - CheckTime) * BeltSpeed;
        }

        public void UpdateConveyorState(engineflats.ConveyorbeltState state)
        {
            BeltSpeed = state.SpeedTilesPerSecond;
            if(_lastSegment != null)
            {
                // Lamp 0 lights while the belt moves and lamp 1 when it is stopped or reversed.
                _lastSegment.SetLamp(BeltSpeed > 0 ? 0 : 1);
            }
            CheckTime = state.CheckTime;
            DistanceMovedAtCheckTime = state.DistanceMovedAtCheckTime;
        }

        public void UpdateConveyorPath(engineflats.ConveyorPathState state, GameObject endPiece)
        {
            // Copies the FlatBuffers corner vector into an array, because SetConveyorShape works
            // on arrays.
            var points = new Coordinate2[state.CornerCoordinatesLength];
            for (int i = 0; i < points.Length; i++)
            {
                var buf = state.CornerCoordinates(i).Value;
                points[i].X = buf.X;
                points[i].Y = buf.Y;
            }

            SetConveyorShape(points, endPiece, false);
        }

        public void SetAllMaterialsTo(Material mat)
        {
            _baseMaterial = mat;
            _beltMaterial = mat;
            for (int i = 0; i < _allSegments.Count; i++)
            {
                _allSegments[i].SetAllMaterialsTo(mat);
            }
        }

        public void SetConveyorShape(Coordinate2[] points, GameObject endPiece, bool omitFirstSegment)
        {
            // The shape is rebuilt from scratch each time. A null or empty point list leaves no
            // segments and no new spline.
            Clear();
            if (points == null || points.Length == 0) return;

            Direction lastDir = Direction.None;
            // For each pair of corners, a point piece goes on the start corner and straights fill
            // the tiles strictly between. For example, (0,0),(3,0),(3,2) gives a start at (0,0),
            // straights at x 1 and 2, a right turn at (3,0), a straight at (3,1) and an end at
            // (3,2): six segments.
            for(int i = 0, ii = points.Length - 1; i < ii; ++i)
            {
                var start = points[i];
                var end = points[i+1];
                if (start.X == end.X)
                {
                    // Equal x means the run is along Y. Two identical points count as Yneg and add
                    // no straights.
                    var dir = start.Y >= end.Y ? Direction.Yneg : Direction.Y;
                    // With omitFirstSegment set, no start piece is placed on the first corner.
                    if(i != 0 || !omitFirstSegment) PlacePointSegment(lastDir, dir, start);
                    CreateLineY(start.Y, end.Y, start.X);
                    lastDir = dir;
                }
                else if (start.Y == end.Y)
                {
                    var dir = start.X >= end.X ? Direction.Xneg : Direction.X;
                    if(i != 0 || !omitFirstSegment) PlacePointSegment(lastDir, dir, start);
                    CreateLineX(start.X, end.X, start.Y);
                    lastDir = dir;
                }
                else
                {
                    // A diagonal pair aborts the build and leaves nothing spawned.
                    Debug.LogError("Error while creating conveyor representation: non-axis-aligned line detected!");
                    Clear();
                    return;
                }
            }
            // The end piece sits on the final corner and is rotated by the last run's direction. A
            // single point only produces a start piece.
            PlacePointSegment(lastDir, Direction.None, points[points.Length - 1]);

            if(endPiece != null)
            {
                // The end-piece object moves onto the last segment, and the segment is parented to
                // it with its world position kept.
                endPiece.transform.position = _lastSegment.transform.position;
                _lastSegment.transform.SetParent(endPiece.transform, true);
            }

            // Reapplies the stored colour to a base material that may have just been created.
            ColorIndex = _colorIndex;

            UpdateSpline(points);
        }

        private void CreateLineX(int start, int end, int yPos)
        {
            // The rotations match RotationFromDirection: Xneg is 0 and X is 180.
            var lineRot = Quaternion.Euler(-90, start >= end ? 0 : 180, 0);
            var delta = start >= end ? -1 : 1;
            // Endpoints are excluded because they get point segments. From 0 to 3 this fills 1 and
            // 2, and from 3 to 0 it fills 2 and 1.
            var current = start >= end ? start - 1 : start + 1;
            while (start >= end ? current > end : current < end)
            {
                var segment = AddSegment(_straightSegment, current, yPos, lineRot);
                if (!_holographic)
                {
                    segment.BaseMaterial = _baseMaterial;
                    segment.BeltMaterial = _beltMaterial;
                }
                current += delta;
            }
        }

        private void CreateLineY(int start, int end, int xPos)
        {
            var lineRot = Quaternion.Euler(-90, start >= end ? 270 : 90, 0);
            var delta = start >= end ? -1 : 1;
            var current = start >= end ? start - 1 : start + 1;
            while (start >= end ? current > end : current < end)
            {
                var segment = AddSegment(_straightSegment, xPos, current, lineRot);
                if (!_holographic)
                {
                    segment.BaseMaterial = _baseMaterial;
                    segment.BeltMaterial = _beltMaterial;
                }
                current += delta;
            }
        }

        private void PlacePointSegment(Direction previousDir, Direction currentDir, Coordinate2 localPosition)
        {
            ConveyorSegment segment = null;
            var localRot = RotationFromDirection(currentDir);
            if (previousDir == Direction.None)
            {
                segment = AddSegment(_startSegment, localPosition.X, localPosition.Y, localRot);
                if(!_holographic)
                {
                    // The material instances are created only once, from the first start piece,
                    // and later segments reuse them.
                    if(_baseMaterial == null || _beltMaterial == null)
                    {
                        _baseMaterial = segment.CreateNewBaseMaterialInstance();
                        _beltMaterial = segment.CreateNewBeltMaterialInstance();
                    }
                }
            }
            else if ((previousDir == Direction.X && currentDir == Direction.Yneg) || 
                (previousDir == Direction.Yneg && currentDir == Direction.Xneg)   || 
                (previousDir == Direction.Xneg && currentDir == Direction.Y)      ||  
                (previousDir == Direction.Y && currentDir == Direction.X))
            {
                segment = AddSegment(_leftTurnSegment, localPosition.X, localPosition.Y, localRot);
            }
            else if ((previousDir == Direction.X && currentDir == Direction.Y)      || 
                (previousDir == Direction.Y && currentDir == Direction.Xneg)   || 
                (previousDir == Direction.Xneg && currentDir == Direction.Yneg)   ||  
                (previousDir == Direction.Yneg && currentDir == Direction.X))
            {
                segment = AddSegment(_rightTurnSegment, localPosition.X, localPosition.Y, localRot);
            }
            else if (previousDir == currentDir)
            {
                segment = AddSegment(_straightSegment, localPosition.X, localPosition.Y, localRot);
            }
            else if (currentDir == Direction.None)
            {
                segment = AddSegment(_endSegment, localPosition.X, localPosition.Y, RotationFromDirection(previousDir));
            }

            if(segment != null && !_holographic)
            {
                segment.BaseMaterial = _baseMaterial;
                segment.BeltMaterial = _beltMaterial;
            }
        }

        /// <summary>
        /// Every rotation tilts -90 on x. None falls back to the Xneg facing.
        /// </summary>
        private Quaternion RotationFromDirection(Direction direction)
        {
            switch(direction)
            {
                case Direction.X:
                return Quaternion.Euler(-90, 180, 0);
                case Direction.Y:
                return Quaternion.Euler(-90, 90, 0);
                case Direction.Xneg:
                return Quaternion.Euler(-90, 0, 0);
                case Direction.Yneg:
                return Quaternion.Euler(-90, 270, 0);
            }        
            return Quaternion.Euler(-90, 0, 0);
        }

        private ConveyorSegment AddSegment(ConveyorSegment prefab, int x, int y, Quaternion localRotation)
        {
            // The grid Y value goes to z, so the belt lies flat on the x-z plane.
            var segment = prefab.Spawn(transform, new Vector3(x, 0, y));

            // Only the first child is rotated, which leaves the segment's own transform unrotated.
            segment.transform.GetChild(0).localRotation = localRotation;
            _allSegments.Add(segment);

            return segment;
        }

        /// <summary>
        /// A fresh spline replaces the old one on every rebuild. With fewer than two points it
        /// stays empty, and InverseLength is not updated.
        /// </summary>
        private void UpdateSpline(Coordinate2[] points)
        {
            _spline = new Spline(Spline.Type.BSpline, 0.9);
            if (points.Length < 2) return;

            Vector3 previousDir = Vector3.zero;
            // Two control points per segment: its pivot and a half-tile step toward the next
            // pivot. The last segment adds one extra point, giving 2n+1 points.
            _spline.points = new SplinePoint[_allSegments.Count * 2 + 1];

            for (int i = 0; i < _allSegments.Count; i++)
            {
                if(i == _allSegments.Count - 1)
                {
                    _spline.points[i * 2] = new SplinePoint(_allSegments[i].PivotPosition);

                    // The last segment's direction points from its pivot toward a spot half a unit
                    // along z from its origin. The spline is then extended two half-steps past the
                    // pivot.
                    Vector3 dir = GetDirectionFromSegments(_allSegments[i].PivotPosition, _allSegments[i].transform.position + new Vector3(0, 0, 0.5f), previousDir);

                    _spline.points[i * 2 + 1] = new SplinePoint(_allSegments[i].PivotPosition + dir);
                    _spline.points[i * 2 + 2] = new SplinePoint(_allSegments[i].PivotPosition + dir + dir);
                }
                else
                {
                    var start = _allSegments[i];
                    var end = _allSegments[i + 1];
                    Vector3 dir = GetDirectionFromSegments(start.PivotPosition, end.PivotPosition, previousDir);

                    // Keeps the part of the offset not covered by dir. When the next pivots differ
                    // on both axes, GetDirectionFromSegments uses it to pick the axis to step
                    // along.
                    previousDir = end.PivotPosition - start.PivotPosition - dir;

                    _spline.points[i * 2] = new SplinePoint(start.PivotPosition);
                    _spline.points[i * 2 + 1] = new SplinePoint(start.PivotPosition + dir);
                }
            }
            InverseLength = 1f / _allSegments.Count;
        }

        private Vector3 GetDirectionFromSegments(Vector3 start, Vector3 end, Vector3 previousDir, float vectorLength = 0.5f)
        {
            // Pivots that share an axis give a half-unit step along the other axis.
            if(start.x == end.x) // if x positions are equal -> Y-Normal
            {
                if (start.z < end.z) return new Vector3(0, 0, 1) * vectorLength;
                else return new Vector3(0, 0, -1) * vectorLength;
            }
            if (start.z == end.z)  // if z position are equal -> X-Normal
            {
                if (start.x < end.x) return new Vector3(1, 0, 0) * vectorLength;
                else return new Vector3(-1, 0, 0) * vectorLength;
            }
            // For pivots that differ on both axes, a previous remainder with x ≈ 0 means stepping
            // along z, and otherwise along x.
            if (Math.Round(previousDir.x, 1) == 0)
            {
                if (start.z < end.z) return new Vector3(0, 0, 1) * vectorLength;
                else return new Vector3(0, 0, -1) * vectorLength;
            }
            if (start.x < end.x) return new Vector3(1, 0, 0) * vectorLength;
            else return new Vector3(-1, 0, 0) * vectorLength;
        }

        /// <summary>
        /// positionPercentage is a fraction of the whole spline, so it is 0–1. The object is turned
        /// to face along the spline's direction at that point.
        /// </summary>
        public void SetObjectToConveyorPosition(ref Transform obj, float positionPercentage)
        {
            SplineResult res = _spline.Evaluate(positionPercentage);
            obj.position = res.position;
            obj.LookAt(res.position+res.direction, Vector3.up);
        }

        /// <summary>
        /// Returns every spawned segment to its pool. The end piece is included even if it was
        /// reparented under an end object.
        /// </summary>
        public void Clear()
        {
            for(int i = 0; i < _allSegments.Count; i++)
            {
                _allSegments[i].Recycle();
            }
            _allSegments.Clear();
        }

        #region IOutlineable
        public bool SetOutlineColor(Color col)
        {
            for (int i = 0; i < _allSegments.Count; i++)
            {
                _allSegments[i].SetOutlineColor(col);
            }            
            return true;
        }
        public bool SetOutlineActive(bool active)
        {
            for (int i = 0; i < _allSegments.Count; i++)
            {
                // Holographic belts are never outlined.
                _allSegments[i].SetOutlineActive(active && !_holographic);
            }
            return true;
        }
        /// <summary>
        /// The end segment's outline stands for the whole belt.
        /// </summary>
        public Color OutlineColor 
        { 
            get
            {
                if (_lastSegment != null)
                {
                    return _lastSegment.OutlineColor;
                }
                return Color.clear;
            }
        }
        public bool OutlineIsActive 
        { 
            get
            {
                return _lastSegment != null && _lastSegment.OutlineIsActive;
            }
        }
    #endregion
    }
}
