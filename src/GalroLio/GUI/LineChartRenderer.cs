/*
 * Draws a line chart as a UI mesh, turning each pair of consecutive samples in the bound
 * LineChartData into a quad of the configured thickness. Initialize subscribes to the data's
 * change event. ForceGeometryUpdate runs on data change and on rect resize; it recomputes the rect
 * corners in pivot-relative local space and marks the mesh dirty so OnPopulateMesh rebuilds it.
 * The min and max values cached while the mesh is built are reused by the value/position
 * conversion helpers and by the sample marker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI {

  public class LineChartRenderer : MaskableGraphic {
    [SerializeField] private Texture _mainTexture    = null;
    [SerializeField] private RectTransform _pointMarker = null;
    private LineChartData _data;

    [SerializeField] private float _lineThikness = 1;

    private Vector2 _bottomLeftCorner;
    private Vector2 _topRightCorner;
    private Vector2 _maxValue;
    private Vector2 _minValue;

    public override Texture mainTexture => _mainTexture;

    public void Initialize(LineChartData data) {
      _data = data;
      _data.DataChanged += (d) => { ForceGeometryUpdate(); };
      _pointMarker.gameObject.SetActive(false);
      ForceGeometryUpdate();
    }

    protected override void OnPopulateMesh(VertexHelper vh) {
      vh.Clear();
      // With fewer than two samples there is no segment, so the mesh stays empty.
      if (_data == null || _data.Samples.Count < 2) return;
      _minValue = new Vector2(_data.MinValueX, _data.MinValueY);
      _maxValue = new Vector2(_data.MaxValueX, _data.MaxValueY);

      for (int i = 0; i < _data.Samples.Count - 1; i++) {
        AddLine(vh, i);
      }
    }

    private void AddLine(VertexHelper vh, int index) {
      Vector2 start = _data.GetValuePositionAtIndex(index, _minValue, _maxValue, _bottomLeftCorner, _topRightCorner);
      Vector2 end = _data.GetValuePositionAtIndex(index+1, _minValue, _maxValue, _bottomLeftCorner, _topRightCorner);
      // For a direction of (3,4) and a thickness of 2, the perpendicular offset on each side of
      // the quad is (0.8,-0.6).
      Vector2 dir = end - start;
      //Resolve perpendicular vector with simple algebra
      Vector2 dirPerpendicular = new Vector2(dir.y, -dir.x).normalized * _lineThikness * 0.5f;

      // Recording the current vertex count lets the two triangles address only this segment's four
      // vertices (start minus offset, start plus offset, end plus offset, end minus offset),
      // whatever earlier segments added.
      int vertsOffset = vh.currentVertCount;

      UIVertex vFrame = new UIVertex();
      vFrame.color = color;
      vFrame.position = start - dirPerpendicular;
      vFrame.uv0 = Vector2.zero;
      vh.AddVert(vFrame);
      vFrame.position = start + dirPerpendicular;
      vFrame.uv0 = new Vector2(0, 1);
      vh.AddVert(vFrame);
      vFrame.position = end + dirPerpendicular;
      vFrame.uv0 = new Vector2(1, 1);
      vh.AddVert(vFrame);
      vFrame.position = end - dirPerpendicular;
      vFrame.uv0 = new Vector2(1, 0);
      vh.AddVert(vFrame);

      vh.AddTriangle(vertsOffset, vertsOffset + 1, vertsOffset + 2);
      vh.AddTriangle(vertsOffset + 2, vertsOffset + 3, vertsOffset);
    }

    protected override void OnRectTransformDimensionsChange() {
      base.OnRectTransformDimensionsChange();
      ForceGeometryUpdate();
    }

    public void ForceGeometryUpdate() {
      // Corners are relative to the pivot. A 200x100 rect with pivot (0.5,0.5) gives a bottom-left
      // corner of (-100,-50) and a top-right corner of (100,50).
      _bottomLeftCorner = new Vector2(0, 0) - rectTransform.pivot;
      _bottomLeftCorner.x *= rectTransform.rect.width;
      _bottomLeftCorner.y *= rectTransform.rect.height;
      _topRightCorner = new Vector2(_bottomLeftCorner.x + rectTransform.rect.width, _bottomLeftCorner.y + rectTransform.rect.height);
      SetVerticesDirty();
      SetMaterialDirty();
    }

    public float GetHorizontalValueFromPosition(float position) {
      // InverseLerp clamps, so positions left or right of the rect map to the min or max x value.
      float t = Mathf.InverseLerp(_bottomLeftCorner.x, _topRightCorner.x, position);
      return Mathf.Lerp(_minValue.x, _maxValue.x, t);
    }

    public float GetHorizontalPositionOfSampleValue(float sampleValue) {
      float t = Mathf.InverseLerp(_minValue.x, _maxValue.x, sampleValue);
      return Mathf.Lerp(_bottomLeftCorner.x, _topRightCorner.x, t);
    }

    public void MarkSampleAtIndex(int index) {
      if (_pointMarker == null) return;
      // A negative index hides the marker. Any other index shows it at the sample's position, in
      // the same local coordinates the mesh uses.
      if (index < 0) {
        _pointMarker.gameObject.SetActive(false);
        return;
      }
      if (!_pointMarker.gameObject.activeSelf) {
        _pointMarker.gameObject.SetActive(true);
      }
      _pointMarker.anchoredPosition = _data.GetValuePositionAtIndex(index, _minValue, _maxValue, _bottomLeftCorner, _topRightCorner);
    }

    public void HideSampleMarker() {
      if (_pointMarker.gameObject.activeSelf) {
        _pointMarker.gameObject.SetActive(false);
      }
    }
  }
}
