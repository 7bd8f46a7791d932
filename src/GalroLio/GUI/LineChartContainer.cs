/*
 * Coordinates several line-chart series with shared scales and a hover cursor. Initialize sets up
 * each group's renderers, binds every scale to the first group's data and then calls UpdateCharts.
 * UpdateCharts fixes the axis ranges so all active series share the same bounds. DoUpdate is meant
 * to run every frame: it maps the mouse onto the rect, snaps to the nearest sample of the first
 * group, and moves the cursor, info texts and markers to that sample. The first group is the
 * reference for sampling and scales, so at least one group is required, and DoUpdate needs at
 * least two scales.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    public class LineChartContainer : MonoBehaviour
    {
        [SerializeField]
        private List<ChartGroup> _groups;

        [SerializeField]
        private List<LineChartScale> _scales;

        [SerializeField]
        private LineChartCursor _cursor;

        [SerializeField]
        private RectTransform _rt;

        /// <summary>
        /// Remembers whether the mouse was inside on the last DoUpdate, so markers and cursor are
        /// hidden only once, when the mouse leaves.
        /// </summary>
        private bool _mouseInsideDuringPreviousScreen;

        /// <summary>
        /// One data series with its line renderer and an optional area renderer; the area is
        /// null-checked everywhere.
        /// </summary>
        [Serializable]
        public class ChartGroup
        {
            public string ChartTitle;

            [SerializeField]
            private LineChartData _data;

            [SerializeField]
            private LineChartRenderer _line;

            [SerializeField]
            private LineAreaRenderer _area;

            public LineChartData Data { get { return _data; } }

            public void Initialize()
            {
                _line.Initialize(_data);

                if (_area != null)
                {
                    _area.Initialize(_data);
                }
            }

            public void ForceGeometryUpdate()
            {
                _line.ForceGeometryUpdate();

                if (_area != null)
                {
                    _area.ForceGeometryUpdate();
                }
            }

            public void SetActive(bool active)
            {
                _line.gameObject.SetActive(active);

                if (_area != null)
                {
                    _area.gameObject.SetActive(active);
                }
            }

            /// <summary>
            /// Only the line's activeSelf is read, and SetActive keeps the area in step with it.
            /// </summary>
            public bool IsActive
            {
                get { return _line.gameObject.activeSelf; }
            }

            /// <summary>
            /// Converts the local x into a data value through the line, snaps it to the nearest
            /// sample, then converts back. A mouse near x value 14 with samples at 0, 10 and 20
            /// snaps to 10, index 1.
            /// </summary>
            public float GetNearestSamplePosition(float position, out int sampleIndex)
            {
                var horizontalSampleValue = _line.GetHorizontalValueFromPosition(position);
                var nearestSampleValue = _data.GetClosestSampleToHorizontalValue(horizontalSampleValue, out sampleIndex);
                return _line.GetHorizontalPositionOfSampleValue(nearestSampleValue);
            }

            public void MarkSampleAtIndex(int index)
            {
                _line.MarkSampleAtIndex(index);
            }

            public void HideSampleMarker()
            {
                _line.HideSampleMarker();
            }
        }

        public void Initialize()
        {
            for (int i = 0; i < _groups.Count; i++)
            {
                _groups[i].Initialize();
            }

            for (int i = 0; i < _scales.Count; i++)
            {
                // Every scale is bound to the first group's data.
                _scales[i].Initialize(_groups[0].Data);
            }

            UpdateCharts();
        }

        public void DoUpdate()
        {
            // Returns early when the first group has no samples, leaving the cursor as it is.
            if (_groups[0].Data.Samples.Count == 0)
            {
                return;
            }

            Vector2 mousePositionOnRect;
            // A null camera is the form used for Screen Space Overlay canvases.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_rt, Input.mousePosition, null, out mousePositionOnRect);

            bool mouseInside = _rt.rect.Contains(mousePositionOnRect);
            if (mouseInside)
            {
                int sampleIndex;
                float nearestSamplePosition = _groups[0].GetNearestSamplePosition(mousePositionOnRect.x, out sampleIndex);
                // The clamp keeps the cursor inside the rect even if the snapped sample lies
                // outside it.
                _cursor.SetHorizontalPosition(Mathf.Clamp(nearestSamplePosition, _rt.rect.xMin, _rt.rect.xMax));
                // Scale 0 is passed as the horizontal scale and scale 1 as the vertical one.
                _cursor.SetDataInfo(_groups.ToArray(), _scales[0], _scales[1], sampleIndex);
                MarkSamplesAtIndex(sampleIndex);

            }
            else if (!mouseInside && _mouseInsideDuringPreviousScreen)
            {
                HideSampleMarkers();
                _cursor.Hide();
            }
            _mouseInsideDuringPreviousScreen = mouseInside;
        }

        public void MarkSamplesAtIndex(int index)
        {
            for (int i = 0; i < _groups.Count; i++)
            {
                if (_groups[i].IsActive)
                {
                    _groups[i].MarkSampleAtIndex(index);
                }
            }
        }

        public void HideSampleMarkers()
        {
            for (int i = 0; i < _groups.Count; i++)
            {
                if (_groups[i].IsActive)
                {
                    _groups[i].HideSampleMarker();
                }
            }
        }

        public void SetChartGroupActive(int index, bool active)
        {
            _groups[index].SetActive(active);
        }

        public void UpdateCharts()
        {
            // With one group, x follows the data while y is fixed from min(0, lowest y) to the
            // highest y. Values 5..20 give the range (0, 20), and -3..20 give (-3, 20).
            if (_groups.Count == 1)
            {
                _groups[0].Data.UnsetHorizontalFixedRange();

                var min = _groups[0].Data.MinValueUnfixedY;
                var max = _groups[0].Data.MaxValueUnfixedY;
                _groups[0].Data.SetVerticalFixedRange(new Vector2(Mathf.Min(0, min), max));
                return;
            }

            // Sentinels: the first active group's values replace them.
            float fixedXMin = float.MaxValue;
            float fixedXMax = float.MinValue;
            float fixedYMin = float.MaxValue;
            float fixedYMax = float.MinValue;
            // Takes the union of ranges over active groups only, so hidden series do not stretch
            // the axes.
            for (int i = 0; i < _groups.Count; i++)
            {
                if (!_groups[i].IsActive)
                {
                    continue;
                }

                var data = _groups[i].Data;

                if (data.MaxValueUnfixedX > fixedXMax)
                {
                    fixedXMax = data.MaxValueUnfixedX;
                }

                if (data.MinValueUnfixedX < fixedXMin)
                {
                    fixedXMin = data.MinValueUnfixedX;
                }

                if (data.MaxValueUnfixedY > fixedYMax)
                {
                    fixedYMax = data.MaxValueUnfixedY;
                }

                if (data.MinValueUnfixedY < fixedYMin)
                {
                    fixedYMin = data.MinValueUnfixedY;
                }
            }

            for (int i = 0; i < _groups.Count; i++)
            {
                if (!_groups[i].IsActive)
                {
                    continue;
                }

                var data = _groups[i].Data;
                data.SetHorizontalFixedRange(new Vector2(fixedXMin, fixedXMax));
                // As in the single-group case, the vertical range always includes zero.
                data.SetVerticalFixedRange(new Vector2(Mathf.Min(0f, fixedYMin), fixedYMax));
                _groups[i].ForceGeometryUpdate();
            }

            // Scales are refreshed after the ranges change so their labels match the new bounds.
            for (int i = 0; i < _scales.Count; i++)
            {
                _scales[i].ForceGeometryUpdate();
            }
        }

        /// <summary>
        /// Only replaces the samples; fixed ranges stay as they are until UpdateCharts runs again.
        /// </summary>
        public void SetGroupChartData(int groupIndex, int[] xData, int[] yData)
        {
            _groups[groupIndex].Data.SetData(xData, yData);
        }

        public void SetGroupChartData(int groupIndex, int[] xData, float[] yData)
        {
            _groups[groupIndex].Data.SetData(xData, yData);
        }

        public void ClearAllChartData()
        {
            for (int i = 0; i < _groups.Count; i++)
            {
                _groups[i].Data.Clear();
            }
        }

        public void SetScaleSuffix(int scaleIndex, string suffix)
        {
            _scales[scaleIndex].Suffix = suffix;
        }

        public void SetScalePrefix(int scaleIndex, string prefix)
        {
            _scales[scaleIndex].Prefix = prefix;
        }
    }
}
