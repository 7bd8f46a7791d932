/*
 * Places page elements on an 8-column grid that fills the component's width, left to right,
 * wrapping to a new row once the columns are used up. ClearContent must run before AddElement,
 * because it is what measures the width and resets the cursor. After each add, the content height
 * is grown to cover every row placed so far.
 */
using UnityEngine;
using GalroLio;
namespace GalroLio.GoodCompanion
{
    public class GoodCompanionLayout : MonoBehaviour
    {
        public const int GRID_COUNT = 8;
        public const float LINE_HEIGHT = 32f;

        [SerializeField]
        private float GridSpacing = 20f;
        [SerializeField]
        private float LineSpacing = 20f;

        private float _currentYCoordinate;
        private float _currentLineHeight;

        private int _currentGridXPos;
        private RectTransform _rectTransform;
        private float _width;
        private float _gridWidth;

        private void EnsureInitialized()
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            // The width is re-read on every call, so a resized panel gets new column widths on the
            // next clear.
            _width = _rectTransform.rect.width;
            _gridWidth = _width / GRID_COUNT;
        }

        public void ClearContent()
        {
            EnsureInitialized();

            this.transform.DestroyAllChildren(false);
            _currentYCoordinate = -42f;
            _currentLineHeight = 0;

            _currentGridXPos = 0;
        }

        /// <summary>
        /// For example, with a width of 800, each column is 100 and GridSpacing is 20. A 4-column
        /// element at column 0 gets x = 0 and a width of 390, since only its right side is trimmed.
        /// The next 4-column element gets x = 410 and a width of 390, since only its left side is
        /// trimmed, and it reaches column 8, so the row ends.
        /// </summary>
        public void AddElement(GoodCompanionElement element)
        {
            var rect = element.GetComponent<RectTransform>();
            rect.SetParent(this.transform, false);

            float xSize = element.GridWidth * _gridWidth;
            float xCoord = 0f;
            if (_currentGridXPos > 0)
            {
                xCoord = (_gridWidth * _currentGridXPos)+ GridSpacing / 2;
                xSize -= GridSpacing / 2;
            }

            int newGridPos = _currentGridXPos + element.GridWidth;
            if (newGridPos < GRID_COUNT)
            {
                xSize -= GridSpacing / 2;
                _currentGridXPos = newGridPos;
            }

            rect.anchoredPosition = new Vector2(xCoord, _currentYCoordinate);
            element.SetWidth(xSize);

            // A row is as tall as its tallest element.
            _currentLineHeight = Mathf.Max(_currentLineHeight, rect.sizeDelta.y);

            //reset the grid counter if we are at the end of the line
            if (newGridPos >= GRID_COUNT)
            {
                _currentGridXPos = 0;
                _currentYCoordinate -= (_currentLineHeight + LineSpacing);
                _currentLineHeight = 0;
            }

            // The height covers every finished row plus the current row.
            _rectTransform.sizeDelta = new Vector2(_rectTransform.sizeDelta.x, -_currentYCoordinate + _currentLineHeight);
        }
    }
}
