/*
 * Shows a vertical cursor for the line chart and forwards sample details to LineChartDataInfo.
 * SetHorizontalPosition moves the cursor along x and reactivates it after Hide; the container
 * calls Hide when the mouse leaves the chart.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    public class LineChartCursor : UIBehaviour
    {
        [SerializeField]
        private RectTransform _cursorRt;

        [SerializeField]
        private RectTransform _rt;

        [SerializeField]
        private LineChartDataInfo _dataInfo;

        private Vector2 _bottomLeftCorner;

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();

            ForceGeometryUpdate();
        }

        public void SetHorizontalPosition(float pos)
        {
            // Makes the cursor visible again the first time it is positioned after Hide.
            if (!_cursorRt.gameObject.activeSelf)
            {
                _cursorRt.gameObject.SetActive(true);
            }

            // Only x changes; the cursor keeps its vertical position.
            _cursorRt.anchoredPosition = new Vector2(pos, _cursorRt.anchoredPosition.y);
        }

        public void SetDataInfo(LineChartContainer.ChartGroup[] groups, LineChartScale horizontalScale, LineChartScale verticalScale, int index)
        {
            _dataInfo.UpdateDataInfo(groups, horizontalScale, verticalScale, index);
        }

        public void ForceGeometryUpdate()
        {
            _bottomLeftCorner = new Vector2(0, 0) - _rt.pivot;
            _bottomLeftCorner.x *= _rt.rect.width;
            _bottomLeftCorner.y *= _rt.rect.height;
        }

        public void Hide()
        {
            _cursorRt.gameObject.SetActive(false);
        }
    }
}
