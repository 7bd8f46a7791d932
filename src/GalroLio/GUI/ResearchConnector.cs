/*
 * Draws a research-tree connector line as a custom UI mesh. A path of points given in world space
 * is converted into this graphic's local space. Each pair of neighbouring points then becomes
 * either a straight quad, or an elbow: it runs level to a vertical corridor, turns through a
 * rounded corner, runs vertically, and turns again toward the end point. Initialize must be called
 * first, since OnPopulateMesh emits nothing while no path is set. Corridor x positions come from
 * the path's columns on the first mesh build and are cached by elbow order, so later rebuilds
 * reuse the same corridors.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace GalroLio.GUI
{
    /// <summary>
    /// Points start in world space and become local to the connector only after TransformAllPoints.
    /// Columns is read per segment, so entry i belongs to the segment from Points[i] to Points[i +
    /// 1].
    /// </summary>
    public class ResearchConnectorPath
    {
        public Vector2 ObjectOffset;
        public List<ResearchTreeColumn> Columns = new List<ResearchTreeColumn>();
        public List<Vector2> Points = new List<Vector2>();

        /// <summary>
        /// First and Last both need at least one point; with a single point they return the same
        /// value.
        /// </summary>
        public Vector2 First => Points[0];
        public Vector2 Last => Points[Points.Count - 1];

        public void TransformAllPoints(RectTransform rt)
        {
            for (int i = 0; i < Points.Count; i++)
            {
                // Entries are overwritten in place, so a second call would convert already-local
                // points again; call it once per path.
                Points[i] = rt.InverseTransformPoint(Points[i]);
            }
        }
    }

    public class ResearchConnector : MaskableGraphic
    {
        [SerializeField] private float _lineThickness = 5f;
        [SerializeField] private float _cornerRadius = 16f;
        [SerializeField] private int _cornerSegments = 8;

        [SerializeField] private RectTransform _rt;
        [SerializeField] private Texture _mainTexture;

        /// <summary>
        /// The uv0 values set on each vertex map this texture across the line's thickness (v 0 to
        /// 1) and, for the straight pieces, along their length (u 0 to 1).
        /// </summary>
        public override Texture mainTexture => _mainTexture;

        private ResearchConnectorPath _path;
        private float _thicknessHalf;
        private float _defaultCornerAngleIncrement;

        /// <summary>
        /// Position of the current elbow within one mesh build, reset at the start of
        /// OnPopulateMesh and used as the index into _corridorPositions.
        /// </summary>
        private int _angledLinesCount;
        /// <summary>
        /// Cached local x of each elbow's vertical corridor, in the order the elbows are drawn;
        /// nothing here clears it, so a later Initialize with another path reuses these entries.
        /// </summary>
        private List<float> _corridorPositions = new List<float>();

        public void Initialize(ResearchConnectorPath path)
        {
            // The RectTransform is placed first because TransformAllPoints converts points
            // relative to its current position; swapping these steps would offset every point by
            // the old position.
            _rt.position = path.ObjectOffset;

            _path = path;
            _path.TransformAllPoints(_rt);

            // Width spans the horizontal extent of the path, e.g. First.x = -150 and Last.x = 250
            // give 400; the height is fixed at 100.
            _rt.sizeDelta = new Vector2(path.Last.x - path.First.x, 100f);

            _thicknessHalf = _lineThickness * 0.5f;
            // With the default 8 segments this is 11.25 degrees, the largest angular step
            // AddRoundedCorner takes along an arc.
            _defaultCornerAngleIncrement = 90f / _cornerSegments;
            // Geometry is built later by OnPopulateMesh during the canvas update, not here.
            ForceGeometryUpdate();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            // A rebuild before Initialize leaves the graphic empty.
            if (_path == null)
            {
                return;
            }

            // Reset so each rebuild reads the cached corridors from the first elbow on, in the
            // same order.
            _angledLinesCount = 0;
            for (int i = 0; i < _path.Points.Count - 1; i++)
            {
                Vector2 p0 = _path.Points[i];
                Vector2 p1 = _path.Points[i + 1];

                // Points less than 1 unit apart vertically count as level and get a plain quad;
                // anything else gets an elbow through a corridor of that segment's column.
                if (Mathf.Abs(p1.y - p0.y) < 1f)
                {
                    DrawSimpleLine(vh, p0, p1);
                }
                else
                {
                    // Only the last segment of the path asks its column for a secondary corridor;
                    // every earlier elbow uses a primary one.
                    DrawAngledLine(vh, p0, p1, _path.Columns[i], i == _path.Points.Count - 2);
                }
            }
        }

        private void DrawSimpleLine(VertexHelper vh, Vector2 start, Vector2 end)
        {
            // The normal is perpendicular to the segment, so offsetting half the thickness both
            // ways gives a quad as wide as _lineThickness. E.g. start (0,0) and end (10,0) give
            // normal (0,-1) and, at thickness 5, vertices 2.5 below and above the line.
            Vector2 diff = start - end;
            Vector2 normal = new Vector2(diff.y, -diff.x).normalized;
            Vector2 offset = normal * _thicknessHalf;

            int index = vh.currentVertCount;

            UIVertex uivert = new UIVertex();
            uivert.color = color;

            uivert.position = start + offset;
            uivert.uv0 = new Vector2(0f, 1f);
            vh.AddVert(uivert);

            uivert.position = end + offset;
            uivert.uv0 = new Vector2(1f, 1f);
            vh.AddVert(uivert);

            uivert.position = end - offset;
            uivert.uv0 = new Vector2(1f, 0f);
            vh.AddVert(uivert);

            uivert.position = start - offset;
            uivert.uv0 = new Vector2(0f, 0f);
            vh.AddVert(uivert);

            // Two triangles over the four vertices in order make the quad.
            vh.AddTriangle(index, index + 1, index + 2);
            vh.AddTriangle(index + 2, index + 3, index);
        }

        private void DrawAngledLine(VertexHelper vh, Vector2 start, Vector2 end, ResearchTreeColumn column, bool useSecondaryCorridor)
        {
            //  Precalc corridor
            float centerX;
            Vector2 startCorridor;
            Vector2 endCorridor;

            // The column is asked only when this elbow has no cached corridor yet; its world
            // position is converted to local space and only x is kept.
            if (_angledLinesCount >= _corridorPositions.Count)
            {
                var worldPos = useSecondaryCorridor ? column.GetNextSecondaryVerticalCorridor() : column.GetNextPrimaryVerticalCorridor();
                centerX = _rt.InverseTransformPoint(worldPos).x;

                _corridorPositions.Add(centerX);
            }
            else
            {
                centerX = _corridorPositions[_angledLinesCount];
            }

            _angledLinesCount++;

            startCorridor = new Vector2(centerX, start.y);
            endCorridor = new Vector2(centerX, end.y);

            bool isAscending = startCorridor.y < endCorridor.y;

            float angleIncrement = 90f;
            // Half the vertical drop is the room available to each of the two corners.
            float distance = Mathf.Abs(startCorridor.y - endCorridor.y) * 0.5f;

            float radius = _cornerRadius;
            // When half the drop is smaller than the corner radius, full quarter circles would
            // overshoot, so each arc is cut short to meet the other at mid-height. With radius 16
            // and distance 8, asin(0.5) is 30 degrees, so each arc sweeps 60 degrees. The circle
            // centre moves to cos(30°)·16 ≈ 13.86 from the corridor, which puts the arc's end
            // exactly on the corridor x at mid-height.
            if (distance < _cornerRadius)
            {
                float tanAlpha = Mathf.Asin((_cornerRadius - distance) / _cornerRadius);
                angleIncrement = 90 - tanAlpha * Mathf.Rad2Deg;

                radius = Mathf.Cos(tanAlpha) * _cornerRadius;
            }

            int index = vh.currentVertCount;

            UIVertex uivert = new UIVertex();
            uivert.color = color;

            // These two vertices at start, joined by the triangles below to the first pair of the
            // first corner, form the straight lead-in.
            uivert.position = start + Vector2.up * _thicknessHalf;
            uivert.uv0 = new Vector2(0f, 1f);
            vh.AddVert(uivert);

            uivert.position = start - Vector2.up * _thicknessHalf;
            uivert.uv0 = new Vector2(0f, 0f);
            vh.AddVert(uivert);

            // Ascending elbows turn up from the left, descending ones turn down; the arc starts at
            // the bottom or top of its circle so its first vertex pair lies level with start.
            AddRoundedCorner(vh, startCorridor, (isAscending ? -90f : 90f), (isAscending ? -90f + angleIncrement : 90f - angleIncrement), radius,
                (isAscending ? CornerDirection.FromLeftToUp : CornerDirection.FromLeftToDown));

            vh.AddTriangle(index, index + 2, index + 3);
            vh.AddTriangle(index, index + 3, index + 1);

            // index now marks the second corner's first vertex pair, so index - 2 and index - 1
            // are the first corner's last pair.
            index = vh.currentVertCount;

            AddRoundedCorner(vh, endCorridor, (isAscending ? 90f + angleIncrement : 270f - angleIncrement), (isAscending ? 90f : 270f), radius,
                (isAscending ? CornerDirection.FromDownToRight : CornerDirection.FromUpToRight));

            // A vertical run between the corners exists only when the drop exceeds two radii;
            // otherwise the arcs already meet.
            if (distance > _cornerRadius)
            {
                vh.AddTriangle(index - 1, index - 2, index);
                vh.AddTriangle(index - 1, index, index + 1);
            }

            index = vh.currentVertCount;

            uivert.position = end + new Vector2(0f, 1f) * _thicknessHalf;
            uivert.uv0 = new Vector2(1f, 1f);
            vh.AddVert(uivert);

            uivert.position = end - new Vector2(0f, 1f) * _thicknessHalf;
            uivert.uv0 = new Vector2(1f, 0f);
            vh.AddVert(uivert);

            // Joins the second corner's last vertex pair to the end pair, forming the straight
            // lead-out.
            vh.AddTriangle(index - 2, index, index - 1);
            vh.AddTriangle(index - 1, index, index + 1);
        }

        private enum CornerDirection
        {
            FromLeftToUp,
            FromDownToRight,
            FromLeftToDown,
            FromUpToRight
        }

        /// <summary>
        /// Emits cornerSegments + 1 vertex pairs along an arc of radius _cornerRadius, joins
        /// consecutive pairs with two triangles each, and returns the segment count. The centre is
        /// shifted from cornerPosition by centerXOffset horizontally and by one radius vertically.
        /// The step count is rounded up so no step exceeds the default increment, e.g. a 60 degree
        /// arc with 11.25 degree steps takes 6 segments of 10 degrees.
        /// </summary>
        private int AddRoundedCorner(VertexHelper vh, Vector2 cornerPosition, float startAngle, float endAngle, float centerXOffset, CornerDirection direction)
        {
            int startIndex = vh.currentVertCount;

            UIVertex uivert = new UIVertex();
            uivert.color = color;

            Vector2 radiusCenter = Vector2.zero;
            Vector2 radiusPosition = Vector2.right * _cornerRadius;

            int cornerSegments = Mathf.CeilToInt(Mathf.Abs(endAngle - startAngle) / _defaultCornerAngleIncrement);
            float segmentAngleIncrement = Mathf.Abs(endAngle - startAngle) / cornerSegments;

            switch (direction)
            {
                case CornerDirection.FromLeftToUp:
                    radiusCenter = new Vector2(cornerPosition.x - centerXOffset, cornerPosition.y + _cornerRadius);
                    break;

                case CornerDirection.FromDownToRight:
                    radiusCenter = new Vector2(cornerPosition.x + centerXOffset, cornerPosition.y - _cornerRadius);
                    break;

                case CornerDirection.FromLeftToDown:
                    radiusCenter = new Vector2(cornerPosition.x - centerXOffset, cornerPosition.y - _cornerRadius);
                    break;

                case CornerDirection.FromUpToRight:
                    radiusCenter = new Vector2(cornerPosition.x + centerXOffset, cornerPosition.y + _cornerRadius);
                    break;
            }

            float curAngle = startAngle;
            for (int i = 0; i <= cornerSegments; i++)
            {
                Vector2 offset = Quaternion.AngleAxis(curAngle, Vector3.forward) * radiusPosition;
                Vector2 normal = offset.normalized;

                // These two directions sweep the angle downward. Inner and outer vertices swap
                // order between the branches so the first vertex of each pair stays on the same
                // edge as the first vertex of the adjoining straight pieces.
                if (direction == CornerDirection.FromLeftToDown || direction == CornerDirection.FromDownToRight)
                {
                    uivert.position = radiusCenter + offset + normal * _thicknessHalf;
                    uivert.uv0 = new Vector2(0f, 1f);
                    vh.AddVert(uivert);

                    uivert.position = radiusCenter + offset - normal * _thicknessHalf;
                    uivert.uv0 = new Vector2(0f, 0f);
                    vh.AddVert(uivert);

                    curAngle -= segmentAngleIncrement;
                }
                else
                {
                    uivert.position = radiusCenter + offset - normal * _thicknessHalf;
                    uivert.uv0 = new Vector2(0f, 1f);
                    vh.AddVert(uivert);

                    uivert.position = radiusCenter + offset + normal * _thicknessHalf;
                    uivert.uv0 = new Vector2(0f, 0f);
                    vh.AddVert(uivert);

                    curAngle += segmentAngleIncrement;
                }
            }

            for (int i = 0; i < cornerSegments; ++i)
            {
                int index = startIndex + i * 2;
                vh.AddTriangle(index + 0, index + 2, index + 1);
                vh.AddTriangle(index + 1, index + 2, index + 3);
            }

            return cornerSegments;
        }

        public void ForceGeometryUpdate()
        {
            // Marking vertices dirty schedules OnPopulateMesh; marking the material dirty lets the
            // canvas pick up mainTexture.
            SetVerticesDirty();
            SetMaterialDirty();
        }
    }
}
