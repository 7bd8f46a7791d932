/*
 * Draws the axis lines of a line chart for one orientation and fills min and max labels. On each
 * data change it caches the data's min and max, writes prefix, value and suffix into the labels
 * for its axis, and marks the mesh dirty. OnPopulateMesh then draws a line at the minimum, a line
 * at each subdivision step in between, and a line at the maximum. Each line spans the full range
 * of the other axis and is built as a thin quad.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI {
  public class LineChartScale : MaskableGraphic {
    [SerializeField] private float _lineThikness;
    [SerializeField] private float _subDivisionInterval = 1;
    [SerializeField] private float _subDivisionOffset    = 0;
    [SerializeField] private Orientation _orientation     = LineChartScale.Orientation.Vertical;
    [SerializeField] private TMP_Text _minText    = null;
    [SerializeField] private TMP_Text _maxText    = null;
    [SerializeField] private string _suffix;
    [SerializeField] private string _prefix;
    [SerializeField] private Texture _mainTexture = null;

    public string Suffix {
      get { return _suffix; }
      set { _suffix = value; }
    }
    public string Prefix {
      get { return _prefix; }
      set { _prefix = value; }
    }

    private LineChartData _data;

    private Vector2 _bottomLeftCorner;
    private Vector2 _topRightCorner;
    private Vector2 _maxValue;
    private Vector2 _minValue;

    public override Texture mainTexture => _mainTexture;

    public void Initialize(LineChartData data) {
      _data = data;
      _data.DataChanged += OnDataChanged;
      // Initialize only subscribes. The min/max cache and the labels stay unset until the data
      // raises DataChanged.
      ForceGeometryUpdate();
    }

    private void OnDataChanged(LineChartData data) {
      _maxValue = new Vector2(data.MaxValueX, data.MaxValueY);
      _minValue = new Vector2(data.MinValueX, data.MinValueY);
      if (_orientation == LineChartScale.Orientation.Horizontal) {
        if (_minText != null) {
          _minText.text = string.Format("{0}{1}{2}", _prefix, _minValue.x, _suffix);
        }
        if (_maxText != null) {
          _maxText.text = string.Format("{0}{1}{2}", _prefix, _maxValue.x, _suffix);
        }
      } else if (_orientation == LineChartScale.Orientation.Vertical) {
        if (_minText != null) {
          _minText.text = string.Format("{0}{1}{2}", _prefix, _minValue.y, _suffix);
        }
        if (_maxText != null) {
          _maxText.text = string.Format("{0}{1}{2}", _prefix, _maxValue.y, _suffix);
        }
      }
      ForceGeometryUpdate();
    }

    protected override void OnPopulateMesh(VertexHelper vh) {
      vh.Clear();
      if (_data == null || _data.Samples.Count < 2) return;
      // For a horizontal scale the vector holds the x axis range, with x as the minimum and y as
      // the maximum; for a vertical scale it holds the y axis range.
      Vector2 minMaxValue = _orientation == LineChartScale.Orientation.Horizontal ? new Vector2(_minValue.x, _maxValue.x) : new Vector2(_minValue.y, _maxValue.y);
      AddScaleLine(vh, minMaxValue.x);
      // A zero or negative interval skips subdivisions, and the while loop below could not advance
      // without a positive interval.
      if (_subDivisionInterval > 0) {
        // With min 2.5, max 6, interval 1 and offset 0, the first position is 2.5 - 0.5 + 1 = 3,
        // giving lines at 3, 4 and 5. The strict comparison leaves the maximum to the final line.
        float subDivPos = minMaxValue.x - (Mathf.Abs(minMaxValue.x) % _subDivisionInterval) + _subDivisionInterval + _subDivisionOffset;
        while (subDivPos < minMaxValue.y) {
          AddScaleLine(vh, subDivPos);
          subDivPos += _subDivisionInterval;
        }
      }
      AddScaleLine(vh, minMaxValue.y);
    }

    private void AddScaleLine(VertexHelper vh, float value) {
      int vertsOffset = vh.currentVertCount;

      UIVertex vFrame = new UIVertex();
      vFrame.color = color;

      // At the given value, the line runs from the other axis's minimum to its maximum, and both
      // ends are mapped through the data into local space.
      Vector2 start = _data.GetValuePositionAtSample(_orientation == LineChartScale.Orientation.Horizontal ? new Vector2(value, _minValue.y) : new Vector2(_minValue.x, value), _minValue, _maxValue, _bottomLeftCorner, _topRightCorner);
      Vector2 end = _data.GetValuePositionAtSample(_orientation == LineChartScale.Orientation.Horizontal ? new Vector2(value, _maxValue.y) : new Vector2(_maxValue.x, value), _minValue, _maxValue, _bottomLeftCorner, _topRightCorner);
      // Thickness is applied across the line: along x for the vertical lines of a horizontal
      // scale, and along y for the horizontal lines of a vertical scale.
      Vector2 offset = _orientation == LineChartScale.Orientation.Horizontal ? new Vector2(_lineThikness * 0.5f, 0) : new Vector2(0, _lineThikness * 0.5f);

      vFrame.position = start - offset;
      vFrame.uv0 = Vector2.zero;
      vh.AddVert(vFrame);
      vFrame.position = start + offset;
      vFrame.uv0 = new Vector2(0, 1);
      vh.AddVert(vFrame);
      vFrame.position = end + offset;
      vFrame.uv0 = new Vector2(1, 1);
      vh.AddVert(vFrame);
      vFrame.position = end - offset;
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
      // This is the same corner computation LineChartRenderer uses, so both map values identically
      // when their rect size and pivot match.
      _bottomLeftCorner = new Vector2(0, 0) - rectTransform.pivot;
      _bottomLeftCorner.x *= rectTransform.rect.width;
      _bottomLeftCorner.y *= rectTransform.rect.height;
      _topRightCorner = new Vector2(_bottomLeftCorner.x + rectTransform.rect.width, _bottomLeftCorner.y + rectTransform.rect.height);
      SetVerticesDirty();
      SetMaterialDirty();
    }

    public enum Orientation { Vertical, Horizontal }
  }
}
