/*
 * Hover handling for a pie chart. DoUpdate, called by its owner, maps the mouse into local space,
 * highlights the sector under it and places the info label at that sector's middle. Sector
 * boundaries are cumulative angles that are rebuilt whenever the chart data changes. Leaving the
 * circle clears the highlights and hides the label.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI {
  public class PieChartMouseTracker : MonoBehaviour {
    [SerializeField] private RectTransform _rt;
    [SerializeField] private PieChartDataInfo _dataInfo;

    private PieChartRenderer _chart;
    private bool _mouseInsideDuringPreviousScreen;

    private List<float> _sectorAngles = new List<float>();
    private int _lastHoveredSegment = -1;

    public void Initialize(PieChartRenderer chart) {
      _chart = chart;
      _chart.Data.DataChanged += OnDataChanged;
      OnDataChanged(_chart.Data);
    }

    public void DoUpdate() {
      Vector2 localMousePos;
      RectTransformUtility.ScreenPointToLocalPointInRectangle(_rt, Input.mousePosition, null, out localMousePos);

      // The hit test is a circle of the chart's radius around the local origin of _rt.
      bool mouseInsideChart = localMousePos.magnitude <= _chart.Radius;

      if (mouseInsideChart) {
        //Resolve mouse angle from the chart data segments
        float mouseAngle = Vector2.Angle(Vector2.up, localMousePos);
        // Vector2.Angle returns 0 to 180 from up, and points left of centre take 360 minus that,
        // so angles run clockwise from up, matching the renderer's sector order.
        if (localMousePos.x < 0) {
          mouseAngle = 360 - mouseAngle;
        }

        for (int i = 1; i < _sectorAngles.Count; i++) {
          // Boundaries i-1 and i enclose sample i-1. Strict comparisons mean a mouse exactly on a
          // boundary highlights no sector.
          bool hoverThisSegment = mouseAngle < _sectorAngles[i] && mouseAngle > _sectorAngles[i - 1];
          _chart.Data.SetHighlight(i - 1, hoverThisSegment);

          if (hoverThisSegment && _lastHoveredSegment != i) {
            float infoAngle = (_sectorAngles[i] + _sectorAngles[i - 1]) * 0.5f;

            _dataInfo.SetDataInfo(_chart.Data.Samples[i - 1]);
            // The label sits at 75% of the radius along the sector's mid-angle. Boundaries of 0
            // and 90 put it 45 degrees clockwise from up.
            _dataInfo.Rt.localPosition = Quaternion.Euler(0, 0, -infoAngle) * Vector2.up * _chart.Radius * 0.75f;

            _lastHoveredSegment = i;
          }
        }

        if (!_dataInfo.gameObject.activeSelf) _dataInfo.gameObject.SetActive(true);

      }
      else if (!mouseInsideChart && _mouseInsideDuringPreviousScreen) {
        for(int i = 0; i < _chart.Data.Samples.Count; i++) {
          _chart.Data.SetHighlight(i, false);
        }

        if (_dataInfo.gameObject.activeSelf) _dataInfo.gameObject.SetActive(false);

        _lastHoveredSegment = -1;
      }


      _mouseInsideDuringPreviousScreen = mouseInsideChart;
    }

    private void OnDataChanged(PieChartData data) {
      _sectorAngles.Clear();
      // Boundaries start at 0 and gain one entry per sample, so n samples give n+1 angles.
      float totalValue = data.TotalValue;
      float angle = 0f;
      _sectorAngles.Add(angle);
      for (int i = 0; i < data.Samples.Count; i++) {
        angle += data.Samples[i].GetAngleRange(totalValue);
        _sectorAngles.Add(angle);
      }
    }
  }
}
