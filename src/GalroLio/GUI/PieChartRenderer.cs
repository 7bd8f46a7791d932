/*
 * Draws a pie chart as a UI mesh from its serialized PieChartData, one sector per sample with a
 * non-zero value, clockwise from up. Each sector is a triangle fan from the centre to points on
 * the arc, plus an outer border strip and thin strips along its straight edges, with UVs chosen
 * for antialiasing. Highlighted sectors are shifted outward along their mid-angle. The radius is
 * half the shorter side of the rect and is recomputed, with a mesh rebuild, on resize and on each
 * data change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI {

  public class PieChartRenderer : MaskableGraphic {
    [SerializeField] private Texture _mainTexture    = null;
    [SerializeField] private PieChartData _data      = null;
    [SerializeField] private float _highlightDistance = 0;
    [SerializeField] private float _aaOuterBorderThickness = 2;
    [SerializeField] private float _aaInnerBorderThickness = 0.5f;
    [SerializeField] private float _anglePerSegment = 3.6f;

    private float _radius;
    private float _totalValue;

    public PieChartData Data => _data;
    public float Radius => _radius;
    public override Texture mainTexture => _mainTexture;

    //Hack stuff for making antialiasing work
    private const float UV_PIXEL_OFFSET = 0.04f;

    public void Initialize() {
      _data.DataChanged += (d) => { ForceGeometryUpdate(); };
      ForceGeometryUpdate();
    }

    public void SetData(PieChartData.DataSample[] data) {
      _data.SetData(data);
    }

    protected override void OnPopulateMesh(VertexHelper vh) {
      vh.Clear();
      if (_data == null) return;
      _totalValue = _data.TotalValue;

      float startAngle = 0;
      for (int i = 0; i < _data.Samples.Count; i++) {
        PieChartData.DataSample sample = _data.Samples[i];
        // Zero-value samples are skipped and use up no angle.
        if (sample.Value == 0) continue;

        float angleRange = sample.GetAngleRange(_totalValue);
        AddSector(vh, startAngle, startAngle + angleRange, sample.Color, sample.Highlighted);
        startAngle += angleRange;
      }
    }

    private void AddSector(VertexHelper vh, float startAngle, float endAngle, Color color, bool highlighted) {
      int vertsOffset = vh.currentVertCount;

      UIVertex vFrame = new UIVertex();
      vFrame.color = color;

      // Rotating up by the negative mid-angle turns it clockwise, so a 0 to 90 sector moves toward
      // 45 degrees right of up.
      Vector3 highlightOffset = highlighted ? Quaternion.AngleAxis(-Mathf.Lerp(startAngle, endAngle, 0.5f), Vector3.forward) * (Vector2.up * _highlightDistance) : Vector3.zero;
      
      vFrame.position = highlightOffset;
      vFrame.uv0 = Vector2.one * UV_PIXEL_OFFSET;
      vh.AddVert(vFrame);

      // The count is rounded up so that no division exceeds _anglePerSegment. A 90-degree sector
      // at 3.6 gives 25 divisions, and a 10-degree sector gives 3 divisions of about 3.33.
      int angleDivisions = Mathf.CeilToInt((endAngle - startAngle) / _anglePerSegment);
      float divisionAngle = (endAngle - startAngle) / angleDivisions;

      // AA outter border points
      Vector2 firstInnerF = Vector2.zero;
      float currentAngle = startAngle;

      int i;
      Vector3 anglePoint;
      // Vertex 0 is the centre. Step i adds an arc vertex at index 2i-1 and an outer border vertex
      // at 2i, both placed at the angle before it advances.
      for (i = 1; i <= angleDivisions; i++) {
        anglePoint = Quaternion.AngleAxis(-currentAngle, Vector3.forward) * Vector2.up;
        vFrame.position = anglePoint * _radius + highlightOffset;
        vFrame.uv0 = Vector2.one * UV_PIXEL_OFFSET + ((i % 2 != 0) ? new Vector2(0.84f, UV_PIXEL_OFFSET) : new Vector2(UV_PIXEL_OFFSET, 0.84f));
        vh.AddVert(vFrame);

        currentAngle += divisionAngle;
        vFrame.position += anglePoint * _aaOuterBorderThickness;
        vFrame.uv0 += Vector2.one * UV_PIXEL_OFFSET;
        vh.AddVert(vFrame);

        if (i == 1) {
          firstInnerF = anglePoint;
        } else {
          // k-1 and k-3 are the current and previous arc points, and k and k-2 are their border
          // points. The code adds one fan triangle to the centre plus a border quad.
          int k = i * 2;
          // reagion inside angle
          vh.AddTriangle(vertsOffset + k - 1, vertsOffset, vertsOffset + k - 3); // inside
          vh.AddTriangle(vertsOffset + k, vertsOffset + k - 1, vertsOffset + k - 2); // outside
          vh.AddTriangle(vertsOffset + k - 3, vertsOffset + k - 2, vertsOffset + k - 1); // connecting quad
        }
      }

      // Last division
      Vector3 lastF = Quaternion.AngleAxis(-endAngle, Vector3.forward) * Vector2.up;
      // The closing arc point sits exactly at endAngle, because the loop placed its points only up
      // to the start of its last division.
      vFrame.position = lastF * _radius + highlightOffset;
      vFrame.uv0 = Vector2.one*UV_PIXEL_OFFSET + new Vector2(0.84f, UV_PIXEL_OFFSET);
      vh.AddVert(vFrame);
      vFrame.position += lastF * _aaOuterBorderThickness;
      vFrame.uv0 += Vector2.one * UV_PIXEL_OFFSET;
      vh.AddVert(vFrame);

      // lastIndex is the last border vertex from the loop. The closing pair is lastIndex+1 and
      // lastIndex+2, which is joined to the centre and to the last loop pair.
      int lastIndex = vertsOffset + angleDivisions * 2;

      vh.AddTriangle(lastIndex + 1, vertsOffset, lastIndex - 1);
      vh.AddTriangle(lastIndex - 1, lastIndex, lastIndex + 2);
      vh.AddTriangle(lastIndex - 1, lastIndex + 2, lastIndex + 1);

      //-- Filling AA inner sector borders
      Vector3 initialOffset = new Vector3(firstInnerF.y, -firstInnerF.x, 0) * _aaInnerBorderThickness;
      // The edge strips are offset perpendicular to the start and end radii, giving each straight
      // edge a thin quad from centre to rim.
      Vector3 lastOffset = new Vector3(lastF.y, -lastF.x, 0) * _aaInnerBorderThickness;

      //inner vertices
      vFrame.position = highlightOffset - initialOffset;
      vFrame.uv0 = Vector2.zero;
      vh.AddVert(vFrame);

      vFrame.position = (Vector3)firstInnerF * _radius - initialOffset + highlightOffset;
      vFrame.uv0 = new Vector2(1, 0);
      vh.AddVert(vFrame);

      vFrame.position =  lastOffset + highlightOffset;
      vFrame.uv0 = Vector2.zero;
      vh.AddVert(vFrame);

      vFrame.position =  lastF * _radius + lastOffset + highlightOffset;
      vFrame.uv0 = new Vector2(1, 0);
      vh.AddVert(vFrame);

      //triangles
      vh.AddTriangle(vertsOffset, vertsOffset + 1, lastIndex + 3);
      vh.AddTriangle(lastIndex + 4, lastIndex + 3, vertsOffset + 1);

      // The start edge uses vertices lastIndex+3 and lastIndex+4 with the first rim vertex. The
      // end edge uses lastIndex+5 and lastIndex+6 with the closing rim vertex lastIndex+1.
      vh.AddTriangle(lastIndex + 6, vertsOffset, lastIndex + 5);
      vh.AddTriangle(vertsOffset, lastIndex + 6, lastIndex + 1);
    }


    protected override void OnRectTransformDimensionsChange() {
      base.OnRectTransformDimensionsChange();
      ForceGeometryUpdate();
    }

    public void ForceGeometryUpdate() {
      // A 300x200 rect gives a radius of 100.
      _radius = Mathf.Min(rectTransform.rect.width, rectTransform.rect.height) * 0.5f;
      SetVerticesDirty();
      SetMaterialDirty();
    }

  }

}
