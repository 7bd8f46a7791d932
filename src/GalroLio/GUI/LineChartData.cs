/*
 * Holds one chart series as an ordered list of (x, y) samples, with optional fixed axis ranges.
 * Every change to the samples or ranges raises DataChanged, which the renderers use to redraw. The
 * Min/Max getters return the fixed range when one is set; otherwise they scan the samples on each
 * call. The remaining helpers map a sample into a rectangle by linear interpolation and find the
 * sample nearest a given x.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
    [Serializable]
    public class LineChartData
    {
        /// <summary>
        /// Consecutive entries are joined by the renderers, so list order is drawing order.
        /// </summary>
        [SerializeField]
        public List<Vector2> Samples = new List<Vector2>();

        /// <summary>
        /// In each fixed range, x holds the minimum and y the maximum.
        /// </summary>
        private Vector2? _fixedRangeH = null;
        private Vector2? _fixedRangeV = null;

        /// <summary>
        /// A private backing event behind public add/remove accessors, so only this class can raise
        /// it.
        /// </summary>
        private event Action<LineChartData> DataChangedTriggered;

        public event Action<LineChartData> DataChanged
        {
            add { DataChangedTriggered += value; }
            remove { DataChangedTriggered -= value; }
        }

        public void SetData(int[] xData, int[] yData)
        {
            // Input is cut to the shorter array: 5 x values and 3 y values give 3 samples.
            var smallestArrayLength = Mathf.Min(xData.Length, yData.Length);
            Samples.Clear();
            for (int i = 0; i < smallestArrayLength; i++)
            {
                Samples.Add(new Vector2(xData[i], yData[i]));
            }
            // Raised once, after the whole list is rebuilt.
            InvokeDataChangedEvent();
        }

        public void SetData(int[] xData, float[] yData)
        {
            var smallestArrayLength = Mathf.Min(xData.Length, yData.Length);
            Samples.Clear();
            for (int i = 0; i < smallestArrayLength; i++)
            {
                Samples.Add(new Vector2(xData[i], yData[i]));
            }
            InvokeDataChangedEvent();
        }

        public void AddDataPoint(Vector2 sample)
        {
            Samples.Add(sample);
            InvokeDataChangedEvent();
        }

        public void Clear()
        {
            Samples.Clear();
            InvokeDataChangedEvent();
        }

        /// <summary>
        /// The null check covers the case of no subscribers.
        /// </summary>
        private void InvokeDataChangedEvent()
        {
            if (DataChangedTriggered != null)
            {
                DataChangedTriggered(this);
            }
        }

        public void SetHorizontalFixedRange(Vector2 range)
        {
            _fixedRangeH = range;
            InvokeDataChangedEvent();
        }

        public void UnsetHorizontalFixedRange()
        {
            _fixedRangeH = null;
            InvokeDataChangedEvent();
        }

        public bool IsHorizontalRangeFixed
        {
            get { return _fixedRangeH.HasValue; }
        }

        public void SetVerticalFixedRange(Vector2 range)
        {
            _fixedRangeV = range;
            InvokeDataChangedEvent();
        }

        public void UnsetVerticalFixedRange()
        {
            _fixedRangeV = null;
            InvokeDataChangedEvent();
        }

        public bool IsVerticalRangeFixed
        {
            get { return _fixedRangeV.HasValue; }
        }

        public float MaxValueX
        {
            get
            {
                if (IsHorizontalRangeFixed)
                {
                    //X Range is fixed
                    return _fixedRangeH.Value.y;
                }

                return MaxValueUnfixedX;
            }
        }

        public float MaxValueUnfixedX
        {
            get
            {
                // With no samples this returns float.MinValue; the other unfixed getters likewise
                // return their sentinel.
                float maxValue = float.MinValue;
                for (int i = 0; i < Samples.Count; i++)
                {
                    maxValue = maxValue < Samples[i].x ? Samples[i].x : maxValue;
                }

                return maxValue;
            }
        }

        public float MinValueX
        {
            get
            {
                if (IsHorizontalRangeFixed)
                {
                    //X Range is fixed
                    return _fixedRangeH.Value.x;
                }

                return MinValueUnfixedX;
            }
        }

        public float MinValueUnfixedX
        {
            get
            {
                float minValue = float.MaxValue;
                for (int i = 0; i < Samples.Count; i++)
                {
                    minValue = minValue > Samples[i].x ? Samples[i].x : minValue;
                }

                return minValue;
            }
        }

        public float MaxValueY
        {
            get
            {
                if (IsVerticalRangeFixed)
                {
                    //Y Range is fixed
                    return _fixedRangeV.Value.y;
                }

                return MaxValueUnfixedY;
            }
        }

        public float MaxValueUnfixedY
        {
            get
            {
                float maxValue = float.MinValue;
                for (int i = 0; i < Samples.Count; i++)
                {
                    maxValue = maxValue < Samples[i].y ? Samples[i].y : maxValue;
                }

                return maxValue;
            }
        }

        public float MinValueY
        {
            get
            {
                if (IsVerticalRangeFixed)
                {
                    //Y Range is fixed
                    return _fixedRangeV.Value.x;
                }

                return MinValueUnfixedY;
            }
        }

        public float MinValueUnfixedY
        {
            get
            {
                float minValue = float.MaxValue;
                for (int i = 0; i < Samples.Count; i++)
                {
                    minValue = minValue > Samples[i].y ? Samples[i].y : minValue;
                }

                return minValue;
            }
        }

        public Vector2 GetValuePositionAtIndex(int index, Vector2 minSample, Vector2 maxSample, Vector2 minPos, Vector2 maxPos)
        {
            return GetValuePositionAtSample(Samples[index], minSample, maxSample, minPos, maxPos);
        }

        public Vector2 GetValuePositionAtSample(Vector2 sample, Vector2 minSample, Vector2 maxSample, Vector2 minPos, Vector2 maxPos)
        {
            // InverseLerp clamps to 0..1, so values outside the range sit on the edges. With x
            // range 0..10 and positions -100..100, x = 5 gives 0.5 and maps to 0. Equal min and
            // max give a fraction of 0.
            float xFraction = Mathf.InverseLerp(minSample.x, maxSample.x, sample.x);
            float yFraction = Mathf.InverseLerp(minSample.y, maxSample.y, sample.y);
            return new Vector2(Mathf.Lerp(minPos.x, maxPos.x, xFraction), Mathf.Lerp(minPos.y, maxPos.y, yFraction));
        }

        public float GetClosestSampleToHorizontalValue(float position, out int index)
        {
            // With fewer than two samples, the result is index 0 and value 0 without any search.
            if (Samples.Count < 2)
            {
                index = 0;
                return 0;
            }

            float closestSampleValue = Samples[0].x;
            int closestSampleIndex = 0;
            for (int i = 1; i < Samples.Count; i++)
            {
                // The strict comparison keeps the earlier sample on ties. The scan does not assume
                // the samples are sorted by x.
                if (Mathf.Abs(closestSampleValue - position) > Mathf.Abs(Samples[i].x - position))
                {
                    closestSampleValue = Samples[i].x;
                    closestSampleIndex = i;
                }
            }
            index = closestSampleIndex;
            return closestSampleValue;
        }
    }
}
