/*
 * Draws the filled area under a line chart as a UI mesh. For each pair of neighbouring samples it
 * adds a quad that reaches from the bottom edge of the rect up to both sample points. Sample
 * values are mapped into the local corners that ForceGeometryUpdate works out from the rect's
 * pivot and size. Those corners are recomputed, and the mesh marked for rebuild, whenever the data
 * raises DataChanged or the rect is resized.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class LineAreaRenderer : MaskableGraphic
    {
        [SerializeField]
        private LineChartData _data;

        private Vector2 _bottomLeftCorner;
        private Vector2 _topRightCorner;
        private Vector2 _maxValue;
        private Vector2 _minValue;

        public void Initialize(LineChartData data)
        {
            _data = data;

            // Every later change to the data triggers a redraw through this subscription.
            _data.DataChanged += (d) => ForceGeometryUpdate();

            ForceGeometryUpdate();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            // A single sample cannot form a segment, so with fewer than two samples the mesh stays
            // empty.
            if (_data == null || _data.Samples.Count < 2)
            {
                return;
            }

            // These bounds take the fixed ranges when they are set, so all groups sharing a range
            // line up.
            _minValue = new Vector2(_data.MinValueX, _data.MinValueY);
            _maxValue = new Vector2(_data.MaxValueX, _data.MaxValueY);

            for (int i = 0; i < _data.Samples.Count - 1; i++)
            {
                AddSegment(vh, i);
            }
        }

        private void AddSegment(VertexHelper vh, int index)
        {
            var sample = _data.GetValuePositionAtIndex(index, _minValue, _maxValue, _bottomLeftCorner, _topRightCorner);
            var next = _data.GetValuePositionAtIndex(index + 1, _minValue, _maxValue, _bottomLeftCorner, _topRightCorner);

            // The base index of the four vertices added below, used by both triangles.
            int vertexIndex = vh.currentVertCount;

            UIVertex uiVertex = new UIVertex()
            {
                color = color,
            };

            // Vertices go bottom-left, sample, next sample, bottom-right, and their UVs map the
            // quad onto 0..1.
            uiVertex.position = new Vector2(sample.x, _bottomLeftCorner.y);
            uiVertex.uv0 = Vector2.zero;
            vh.AddVert(uiVertex);
            uiVertex.position = sample;
            uiVertex.uv0 = new Vector2(0, 1);
            vh.AddVert(uiVertex);
            uiVertex.position = next;
            uiVertex.uv0 = new Vector2(1, 1);
            vh.AddVert(uiVertex);
            uiVertex.position = new Vector2(next.x, _bottomLeftCorner.y);
            uiVertex.uv0 = new Vector2(1, 0);
            vh.AddVert(uiVertex);
            // Triangles 0-1-2 and 2-3-0 together cover the quad.
            vh.AddTriangle(vertexIndex, vertexIndex + 1, vertexIndex + 2);
            vh.AddTriangle(vertexIndex + 2, vertexIndex + 3, vertexIndex);
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();

            ForceGeometryUpdate();
        }

        public void ForceGeometryUpdate()
        {
            // Gives the rect's corners in local space. With pivot (0.5, 0.5) and a 200x100 rect,
            // bottom-left is (-100, -50) and top-right is (100, 50).
            _bottomLeftCorner = new Vector2(0, 0) - rectTransform.pivot;
            _bottomLeftCorner.x *= rectTransform.rect.width;
            _bottomLeftCorner.y *= rectTransform.rect.height;
            _topRightCorner = new Vector2(_bottomLeftCorner.x + rectTransform.rect.width, _bottomLeftCorner.y + rectTransform.rect.height);
            SetVerticesDirty();
            SetMaterialDirty();
        }
    }
}
