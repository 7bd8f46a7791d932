/*
 * Holds one column of research items in the column layout and tracks the free vertical gaps
 * between them so connectors can pass through. AddProjectItem records each item's add-order index
 * and the sum of its predecessors' indices, and OrderItems sorts by that sum. Once layout is done,
 * LayoutFinished turns the spaces above, between and below the items into a list of gaps in the
 * reference transform's local space. GetNearestGapPositionToYPos then claims part of a gap for
 * each connector that crosses the column. The corridor methods hand out successive x positions
 * that move inward by 18 units on each call.
 */
using System.Collections.Generic;
using GalroLio.Assets;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio.GUI
{
    public class ResearchTreeColumn : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _rt;

        [SerializeField]
        private ResearchProjectItem _itemPrefab;

        private GUIList<ResearchProjectItem> _items;

        private ResearchTree _parentTree;

        private GameDB _gameDB;

        /// <summary>
        /// The scroll content transform; all gap coordinates are local to it.
        /// </summary>
        private RectTransform _refTrans;

        /// <summary>
        /// Ordered top to bottom as built by LayoutFinished; splitting replaces a gap in place,
        /// keeping that order.
        /// </summary>
        private List<Gap> _gaps = new List<Gap>();

        /// <summary>
        /// Local x positions for vertical corridors. The first primary call returns 108 and the
        /// first secondary call returns 216.
        /// </summary>
        private float _currentPrimaryCorridorX = 90;
        private float _currentSecondaryCorridorX = 234;

        private const float CORRIDOR_X_INCREMENT = 18;

        private const float GAP_PADDING = 9f;

        private UITheme _theme;

        public int Count => _items.Count;

        public void Initialize(RectTransform referenceTransform, ResearchTree parentTree, GameDB gameDB, UITheme theme)
        {
            _refTrans = referenceTransform;
            _parentTree = parentTree;
            _gameDB = gameDB;
            _theme = theme;
            _items = new GUIList<ResearchProjectItem>(
                _rt,
                Lifetime.Pooled(
                    _itemPrefab,
                    (item) =>
                    {
                        item.Initialize();
                    }
            ));
        }

        public int GetItemIndex(ResearchProjectItem item)
        {
            return _items.IndexOf(item);
        }

        /// <summary>
        /// Takes a world y and returns the world point where a line should cross this column. If a
        /// gap has room for the line with 9 units of padding on each side, the point keeps the same
        /// height. Otherwise the point is moved to the nearest usable edge of the closest gap. In
        /// both cases the chosen gap is split around the point so that later lines cannot reuse
        /// that height.
        /// </summary>
        public Vector2 GetNearestGapPositionToYPos(float yPosWorld)
        {
            if (_gaps.Count == 0)
            {
                //Couldn't happen but fallback...
                return new Vector2(_rt.position.x, yPosWorld);
            }
            // Only the y of the converted point is used; the x passed in is a dummy.
            Vector3 posLocal = _refTrans.InverseTransformPoint(new Vector2(0, yPosWorld));
            float yPos = posLocal.y;

            //Search for gaps that would encorporate our path
            Gap[] gaps = null;
            for (int i = 0; i < _gaps.Count; i++)
            {
                if(_gaps[i].LineFitsThroughGap(yPos))
                {
                    gaps = _gaps[i].SplitAtPosition(yPos);
                    _gaps.RemoveAt(i);
                    _gaps.InsertRange(i, gaps);
                    return new Vector2(_rt.position.x, yPosWorld);
                }
            }
            
            //Search for closest gap and split that one
            int closestIndex = 0;
            float closestPos;
            var gap = _gaps[closestIndex];
            closestPos = gap.GetNearestPosToYPos(yPos);

            float dist = Mathf.Abs(closestPos - yPos);
            for (int i = 1; i < _gaps.Count; i++)
            {
                gap = _gaps[i];
                float pos = gap.GetNearestPosToYPos(yPos);
                float newDist = Mathf.Abs(pos - yPos);
                if(newDist < dist)
                {
                    closestIndex = i;
                    dist = newDist;
                    closestPos = pos;
                }
            }

            gaps = _gaps[closestIndex].SplitAtPosition(closestPos);
            _gaps.RemoveAt(closestIndex);
            _gaps.InsertRange(closestIndex, gaps);

            // Converts the adjusted height back to world space at the column's x inside the
            // content.
            return _refTrans.TransformPoint(new Vector2(_rt.localPosition.x, closestPos));
        }

        public Vector3 GetNextPrimaryVerticalCorridor()
        {
            _currentPrimaryCorridorX += CORRIDOR_X_INCREMENT;
            return _rt.TransformPoint(new Vector3(_currentPrimaryCorridorX, 0, 0));
        }

        public Vector3 GetNextSecondaryVerticalCorridor()
        {
            _currentSecondaryCorridorX -= CORRIDOR_X_INCREMENT;
            return _rt.TransformPoint(new Vector3(_currentSecondaryCorridorX, 0, 0));
        }

        /// <summary>
        /// Configures a pooled item from the node and model; a null model shows 0 progress and
        /// marks the item as unavailable. The label rounds to whole percent, for example 0.456
        /// becomes "46%".
        /// </summary>
        public ResearchProjectItem AddProjectItem(ResearchProjectNode node, ResearchProjectModel model, Sprite stateIcon)
        {
            var item = _items.Add();
            bool modelExists = model != null;
        item.WithCustomID(node.Project.ID).WithImage(node.Project.Icon)
                .WithProgress(modelExists ? model.TotalProgress : 0, 1)
                .WithProgressLabel($"{(modelExists ? model.TotalProgress * 100 : 0).ToString("0")}%")
                .WithTooltip(AssetUtility.GetResearchProjectTooltip(node.Project, _gameDB, _theme))
                .WithNodeData(node)
                .WithStateIcon(stateIcon)
                .WithAvailability(modelExists, modelExists && model.TotalProgress >= 1)
                .WithVisibleDiscoveryText(node.Project.DiscoveryPoints > 0)
                .WithDiscoveryText($"+{node.Project.DiscoveryPoints}<sprite=\"icons_common\" name=\"discovery\" tint>");
            item.IndexInColumn = GetItemIndex(item);
            // Predecessors are found through the whole tree, so only those already added, in
            // earlier columns or earlier in this one, count toward the sum.
            int indexSumOfPredecessors = 0;
            for (int i = 0; i < node.PreviousNodes.Count; i++)
            {
                ResearchProjectItem predItem = _parentTree.FindItemWithID(node.PreviousNodes[i].Project.ID);
                if(predItem != null)
                {
                    indexSumOfPredecessors += predItem.IndexInColumn;
                }
            }
            item.IndexSumOfPredeseccors = indexSumOfPredecessors;
            _parentTree.Selection.Register(item);
            return item;
        }

        /// <summary>
        /// Items whose predecessors sit higher in their columns come first. A sum of 1 sorts before
        /// a sum of 2, for example one predecessor at index 1 versus predecessors at 0 and 2.
        /// </summary>
        public void OrderItems()
        {
            _items.Sort((item1, item2) => item1.IndexSumOfPredeseccors.CompareTo(item2.IndexSumOfPredeseccors));
        }

        /// <summary>
        /// Creates Count+1 gaps: column top to first item, between each pair of neighbouring items,
        /// and last item to column bottom. The column's position is treated as its bottom edge and
        /// position plus rect height as its top.
        /// </summary>
        public void LayoutFinished()
        {
            Vector3 posLocal = _refTrans.InverseTransformPoint((Vector2)_rt.position);
            for (int i = 0; i <= _items.Count; i++)
            {
                if (i == 0)
                {
                    _gaps.Add(new Gap()
                    {
                        Top = posLocal.y + _rt.rect.height,
                        Bottom = _items[i].GetTop(_refTrans)
                    });
                }
                else if (i == _items.Count)
                {
                    _gaps.Add(new Gap()
                    {
                        Top = _items[i - 1].GetBottom(_refTrans),
                        Bottom = posLocal.y
                    });
                }
                else
                {
                    _gaps.Add(new Gap()
                    {
                        Top = _items[i - 1].GetBottom(_refTrans),
                        Bottom = _items[i].GetTop(_refTrans)
                    });
                }
            }
        }

        public ResearchProjectItem FindItemWithID(uint id)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].CustomID == id)
                {
                    return _items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// A vertical free span in reference-local y, with Top above Bottom.
        /// </summary>
        private struct Gap
        {
            public float Top;
            public float Bottom;

            public float Height { get { return Top - Bottom; } }
            /// <summary>
            /// Reuses the corridor step of 18 as the minimum height a line needs to pass.
            /// </summary>
            public bool IsPassable { get { return Height >= CORRIDOR_X_INCREMENT; } }

            /// <summary>
            /// Returns a point 9 units inside the gap's top edge when yPos is above the gap, and
            /// otherwise 9 units above its bottom.
            /// </summary>
            public float GetNearestPosToYPos(float yPos)
            {
                if (!IsPassable)
                {
                    Debug.LogError("[ResearchTraaColumn.GetNearestPosToYPos]: Gap isn't passable but a y position has been requested.");
                }
                if (yPos > Top)
                {
                    return Top - GAP_PADDING;
                }
                else
                {
                    return Bottom + GAP_PADDING;
                }
            }

            /// <summary>
            /// Cuts out 9 units on each side of yPos and keeps only pieces that are still passable.
            /// Splitting a 100–0 gap at 50 gives 100–59 and 41–0; splitting a 30–0 gap at 10 gives
            /// 30–19 alone, since the lower 1–0 piece is dropped.
            /// </summary>
            public Gap[] SplitAtPosition(float yPos)
            {
                Gap g1 = new Gap(){
                    Top = Top,
                    Bottom = yPos + GAP_PADDING
                };
                Gap g2 = new Gap(){
                    Top = yPos - GAP_PADDING,
                    Bottom = Bottom
                };
                if (g1.IsPassable)
                {
                    if(g2.IsPassable)
                    {
                        return new Gap[]{g1, g2};
                    }
                    return new Gap[]{g1};
                }
                else if(g2.IsPassable)
                {
                    return new Gap[]{g2};
                }
                return new Gap[0];
            }

            /// <summary>
            /// True only if the line plus 9 units of padding on each side lies strictly inside the
            /// gap.
            /// </summary>
            public bool LineFitsThroughGap(float yPos)
            {
                return yPos + GAP_PADDING < Top && yPos - GAP_PADDING > Bottom;
            }
        }
    }

}
