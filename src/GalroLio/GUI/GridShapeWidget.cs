/*
 * Shows a shape as a flat UI grid of coloured slots. SetShape shifts the cells so that the
 * smallest X and Y become 0, sets the layout to one column per X across the bounding box, and
 * spawns one pooled slot per box cell. A slot is coloured with the theme's dark colour when its
 * cell is in the shape and left clear otherwise. The previous slots are recycled first.
 */
using GalroLio.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class GridShapeWidget : MonoBehaviour
    {

        #region Serialized Variables

        [SerializeField]
        private UITheme _theme;

        [SerializeField]
        private Image _gridShapeWidgetSlotPrefab;

        [SerializeField]
        private GridLayoutGroup _grid;

        #endregion

        /// <summary>
        /// Pooled slot images in spawn order, row by row starting from y 0.
        /// </summary>
        private List<Image> _slots = new List<Image>();

        public void SetShape(Coordinate2[] shape)
        {
            ClearShape();
            int minX = int.MaxValue;
            int maxX = int.MinValue;
            int minY = int.MaxValue;
            int maxY = int.MinValue;

            for (int i = 0; i < shape.Length; i++)
            {
                var coord = shape[i];
                if (coord.X < minX) minX = coord.X;
                if (coord.X > maxX) maxX = coord.X;
                if (coord.Y < minY) minY = coord.Y;
                if (coord.Y > maxY) maxY = coord.Y;
            }

            List<Coordinate2> normalizedCoords = new List<Coordinate2>();
            for (int i = 0; i < shape.Length; i++)
            {
                normalizedCoords.Add(new Coordinate2()
                {
                    X = shape[i].X - minX,
                    Y = shape[i].Y - minY
                });
            }

            // For cells (2,3), (3,3), (3,4), the box is 2 by 2 and the normalized cells are (0,0),
            // (1,0), (1,1), so slot (0,1) stays clear.
            int width = maxX - minX + 1;
            int height = maxY - minY + 1;

            _grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            _grid.constraintCount = width;

            for (int y = 0; y < height; y++)
            {
                for(int x = 0; x < width; x++)
                {
                    var walk = Utilities.ObjectPoolExtensions.Spawn(_gridShapeWidgetSlotPrefab, transform);
                    walk.transform.localScale = Vector3.one;
                    _slots.Add(walk);
                    // This is a linear search for each slot, so building costs the box area times
                    // the cell count.
                    if(normalizedCoords.Contains(new Coordinate2(){X = x, Y = y}))
                    {
                        walk.color = _theme.Dark;
                    }
                    else
                    {
                        walk.color = Color.clear;
                    }
                }
            }
        }

        private void ClearShape()
        {
            for (int i = 0; i < _slots.Count; i++)
            {
                _slots[i].gameObject.Recycle();
            }
            _slots.Clear();
        }
    }
}
