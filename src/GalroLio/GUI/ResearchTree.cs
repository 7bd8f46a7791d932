/*
 * Builds the research-tree screen from a ResearchTreeModel, laying projects out either as tier
 * columns or as chains in rows, depending on the serialized layout type. Initialize must run
 * before FillTree, since it creates the pooled column or row list, stores the control used to look
 * up project models, and creates the Selection that every item registers with. FillTree adds the
 * items and indexes them by project ID. It then starts a coroutine that waits for end of frame so
 * Unity has positioned the items before connectors are drawn from their world positions.
 * UpdateResearchItem later refreshes a single item after its project model changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalroLio.Assets;
using GalroLio.GUI;
using GalroLio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class ResearchTree : MonoBehaviour
    {
        public enum LayoutType
        {
            Columns,
            Rows
        }

        [SerializeField]
        private LayoutType _layoutType;

        [ShowIf("_layoutType", LayoutType.Columns)]
        [SerializeField]
        private ResearchTreeColumn _columnPrefab;

        [ShowIf("_layoutType", LayoutType.Rows)]
        [SerializeField]
        private ResearchTreeRow _rowPrefab;

        [SerializeField]
        private ScrollRect _scrollRect;

        [SerializeField]
        private ResearchConnector _connectorPrefab;

        [SerializeField]
        private ResearchTreeColumnBG _columnBGPrefab;

        [SerializeField]
        private RectTransform _columnsBGContent;

        /// <summary>
        /// Only the list matching _layoutType is created in Initialize; the other stays null, so
        /// every use is guarded by a layout check.
        /// </summary>
        private GUIList<ResearchTreeColumn> _columns;

        private GUIList<ResearchTreeRow> _rows;

        private AssetCollection _assets;

        private GlobalResearchPanel.IControl _control;

        /// <summary>
        /// One background per tier, rebuilt by CreateColumnsBG and tinted by
        /// SetColumnsBGUnlockedTier.
        /// </summary>
        private List<ResearchTreeColumnBG> _columnsBG = new List<ResearchTreeColumnBG>();

        /// <summary>
        /// A column is closed once it holds this many items, even if the next node has the same
        /// tier, so a tier with 9 nodes spans two columns.
        /// </summary>
        private const int MAX_ITEMS_PER_COLUMN = 8;

        private UITheme _theme;

        /// <summary>
        /// Keyed by project ID; ConnectAllNodes iterates it to draw each item's outgoing
        /// connectors.
        /// </summary>
        private Dictionary<uint, ResearchProjectItem> _projectItems = new Dictionary<uint, ResearchProjectItem>();

        public GUISelection<ResearchProjectItem> Selection { get; private set; }

        public void Initialize(AssetCollection assetCollection, GameDB gameDB, GlobalResearchPanel.IControl control, UITheme theme)
        {
            _theme = theme;
            if (_layoutType == LayoutType.Columns)
            {
                _columns = new GUIList<ResearchTreeColumn>(
                    _scrollRect.content,
                    Lifetime.Pooled(
                        _columnPrefab,
                        (column) =>
                        {
                            column.Initialize(_scrollRect.content, this, gameDB, _theme);
                        }
                ));
            }
            else if (_layoutType == LayoutType.Rows)
            {
                _rows = new GUIList<ResearchTreeRow>(
                    _scrollRect.content,
                    Lifetime.Pooled(
                        _rowPrefab,
                        (row) =>
                        {
                            row.Initialize(this, gameDB, _theme);
                        }
                ));
            }
            _assets = assetCollection;
            _control = control;
            Selection = new GUISelection<ResearchProjectItem>(false, false);

            // The tier backgrounds live outside the scroll content, so they must follow its
            // horizontal scrolling by hand.
            _scrollRect.horizontalScrollbar.onValueChanged.AddListener(scrollColumnsBG);
        }

        /// <summary>
        /// Copies the content's x offset to the background strip but pins y to 0, so the
        /// backgrounds scroll sideways only. The scrollbar value itself is ignored.
        /// </summary>
        void scrollColumnsBG(float value)
        {
            Vector2 newPos = _scrollRect.content.anchoredPosition;
            newPos.y = 0;

            _columnsBGContent.anchoredPosition = newPos;
        }

        public void FillTree(ResearchTreeModel treeModel)
        {
            if (_layoutType == LayoutType.Columns)
            {
                FillTreeWithColumnLayout(treeModel);
            }
            else if(_layoutType == LayoutType.Rows)
            {
                FillTreeWithRowLayout(treeModel);
            }
        }

        /// <summary>
        /// Walks the nodes in model order and starts a new column whenever a node's tier is higher
        /// than the previous node's, or the current column is full. For example, tiers 0,0,1 give
        /// two columns. Each column being left is sorted with OrderItems before the next one is
        /// opened.
        /// </summary>
        void FillTreeWithColumnLayout(ResearchTreeModel treeModel)
        {
            var newColumn = _columns.Add();
            int currentTier = 0;
            for (int i = 0; i < treeModel.Nodes.Count; i++)
            {
                if (treeModel.Nodes[i].GetProgressTier(treeModel.TierType) > currentTier || newColumn.Count >= MAX_ITEMS_PER_COLUMN)
                {
                    newColumn.OrderItems();
                    newColumn = _columns.Add();
                }
                var model = _control.GetProjectModel(treeModel.Nodes[i].Project.ID);
                var itemStateIconID = AssetUtility.GetResearchProjectStateIconID(
                    model,
                    Selection.Current == null ? (ushort)0 : Selection.Current.CustomID);
                var projectItem = newColumn.AddProjectItem(treeModel.Nodes[i], model, _assets.Sprites.Find(itemStateIconID));
                // Dictionary.Add throws on a repeated project ID, so each project may appear only
                // once in the model.
                _projectItems.Add(projectItem.CustomID, projectItem);
                currentTier = treeModel.Nodes[i].GetProgressTier(treeModel.TierType);
            }
            StartCoroutine(ConnectAllNodes());
        }

        /// <summary>
        /// Each root node, one with no predecessors, starts a new row, and the loop then follows
        /// its first successor down the chain. Gaps are inserted until the running slot count
        /// reaches the node's tier, so nodes of the same tier line up vertically. For example, a
        /// root of tier 0 followed by a tier 2 node gives item, gap, item.
        /// </summary>
        void FillTreeWithRowLayout(ResearchTreeModel treeModel)
        {
            for (int i = 0; i < treeModel.Nodes.Count; i++)
            {
                var node = treeModel.Nodes[i];
                if(node.PreviousNodes.Count > 0)
                {
                    continue;
                }
                int tierCount = 0;
                var newRow = _rows.Add();
                while (node != null)
                {
                    for (; tierCount < node.GetProgressTier(treeModel.TierType); tierCount++)
                    {
                        newRow.AddGap();
                    }

                    var model = _control.GetProjectModel(node.Project.ID);
                    var itemStateIconID = AssetUtility.GetResearchProjectStateIconID(
                        model,
                        Selection.Current == null ? (ushort)0 : Selection.Current.CustomID);
                    var projectItem = newRow.AddProjectItem(node, model, _assets.Sprites.Find(itemStateIconID));
                    _projectItems.Add(projectItem.CustomID, projectItem);

                    // Counts the slot the item just took, so the next node's gap loop starts after
                    // it.
                    tierCount++;
                    if(node.SuccessiveNodes.Count > 1)
                    {
                        Debug.LogError("[ResearchTree.FillTreeWithRowLayout]: Found more than one successor node! This should not happen in a row layout!");
                    }

                    if(node.SuccessiveNodes.Count == 0)
                    {
                        node = null;
                    }
                    else
                    {
                        node = node.SuccessiveNodes[0];
                    }
                }
            }
            StartCoroutine(ConnectAllNodes());
            // Only the row layout creates tier backgrounds, one for each tier from 0 up to the
            // highest.
            CreateColumnsBG(treeModel.HighestProgressTier);
        }

        /// <summary>
        /// Does nothing if no item has the project's ID. A project counts as complete at
        /// TotalProgress &gt;= 1. The remaining-points text is blank once complete, and the
        /// progress bar shows only for progress strictly between 0 and 1, scaled to 0–100, for
        /// example 0.4 becomes 40 of 100.
        /// </summary>
        public void UpdateResearchItem(ResearchProjectModel model)
        {
            var item = FindItemWithID(model.Project.ID);
            if (item != null)
            {
                var itemStateIconID = AssetUtility.GetResearchProjectStateIconID(model, Selection.Current == null ? (ushort)0 : Selection.Current.CustomID);
                item.WithAvailability(true, model.TotalProgress >= 1)
                    .WithStateIcon(_assets.Sprites.Find(itemStateIconID))
                    .WithResearchPointsAmount(!(model.TotalProgress >= 1) ? model.GetTotalRemainingAmount().ToString() : string.Empty);

                if(model.TotalProgress > 0 && model.TotalProgress < 1f)
                {
                    item.WithProgress(model.TotalProgress * 100, 100);
                }
                else
                {
                    item.NoProgress();
                }
            }
        }

        /// <summary>
        /// Must run after layout: the wait lets UI layout settle before gaps and world centers are
        /// read. Each item's successors are sorted by world y, topmost first, so in columns the
        /// i-th highest successor uses the start item's i-th right connector. In rows only the
        /// topmost successor is connected.
        /// </summary>
        IEnumerator ConnectAllNodes()
        {
            yield return new WaitForEndOfFrame();
            if (_layoutType == LayoutType.Columns)
            {
                for (int i = 0; i < _columns.Count; i++)
                {
                    // Builds each column's free vertical gaps, which GenerateConnectorPathData
                    // then routes through.
                    _columns[i].LayoutFinished();
                }
            }
            foreach (var item in _projectItems.Values)
            {
                Tuple<float, ResearchProjectItem>[] sortedNodes = new Tuple<float, ResearchProjectItem>[item.Node.SuccessiveNodes.Count];
                for (int i = 0; i < sortedNodes.Length; i++)
                {
                    var node = FindItemWithID(item.Node.SuccessiveNodes[i].Project.ID);
                    sortedNodes[i] = new Tuple<float, ResearchProjectItem>(node.WorldCenter.y, node);
                }
                sortedNodes = sortedNodes.OrderByDescending(t => t.val1).ToArray();
                for (int i = 0; i < sortedNodes.Length; i++)
                {
                    if (_layoutType == LayoutType.Columns)
                    {
                        ConnectNodesInColumnLayout(item, sortedNodes[i].val2, i);
                    }
                    else if(_layoutType == LayoutType.Rows && i == 0)
                    {
                        ConnectNodeInRowLayout(item, sortedNodes[i].val2);
                    }
                }
            }
        }

        /// <summary>
        /// Produces a straight two-point path from the start item's first right connector to the
        /// end item's left connector nearest that height.
        /// </summary>
        void ConnectNodeInRowLayout(ResearchProjectItem startNode, ResearchProjectItem endNode)
        {
            var connector = Instantiate(_connectorPrefab, startNode.Rt);
            ResearchConnectorPath path = new ResearchConnectorPath();
            // Offset is the start item's world position moved right by half its width.
            path.ObjectOffset = (Vector2)startNode.Rt.position + new Vector2(startNode.Rt.rect.width * .5f, 0);
            path.Points.Add(startNode.GetConnectorPositionRight(0));
            path.Points.Add(endNode.GetClosestConnectorPositionLeft(path.Points[0].y));
            connector.Initialize(path);
        }

        /// <summary>
        /// The connector is parented to the start item's RectTransform, so it moves with that item.
        /// </summary>
        void ConnectNodesInColumnLayout(ResearchProjectItem startNode, ResearchProjectItem endNode, int connectorIndex)
        {
            var connector = Instantiate(_connectorPrefab, startNode.Rt);
            ResearchConnectorPath path = GenerateConnectorPathData(startNode, endNode, connectorIndex);
            connector.Initialize(path);
        }

        private void CreateColumnsBG(int pMaxTier)
        {
            // Existing backgrounds are destroyed before rebuilding, so repeated calls do not stack
            // duplicates.
            if(_columnsBG.Count > 0)
            {
                _columnsBG.Clear();
                foreach (Transform child in _columnsBGContent)
                {
                    Destroy(child.gameObject);
                }
            }
            // pMaxTier is inclusive: a max tier of 2 creates three backgrounds labelled 1, 2 and
            // 3.
            for (int i = 0; i < pMaxTier + 1; i++)
            {
                var columnBG = Instantiate(_columnBGPrefab, _columnsBGContent);
                columnBG.SetLabel(global::Utilities.Localization.Localizer.Instance["G_Tier"] + " " + (i + 1));
                _columnsBG.Add(columnBG);
            }
        }

        /// <summary>
        /// Backgrounds with an index above pUnlockedTier are shown as locked. With an unlocked tier
        /// of 1, indices 0 and 1 stay unlocked and 2 onwards are locked.
        /// </summary>
        public void SetColumnsBGUnlockedTier(int pUnlockedTier)
        {
            for (int i = 0; i < _columnsBG.Count; i++)
            {
                _columnsBG[i].SetLockedState(i > pUnlockedTier);
            }
        }

        /// <summary>
        /// Builds a polyline from the start item's right connector through every column strictly
        /// between start and end, then to the end item's left connector. Each intermediate point is
        /// taken from that column's nearest free gap to the previous point's height, and claiming
        /// the gap splits it so later paths avoid it. Going from column 1 to column 4 yields four
        /// points. Columns lists the start and intermediate columns, not the end column.
        /// </summary>
        ResearchConnectorPath GenerateConnectorPathData(ResearchProjectItem startNode, ResearchProjectItem endNode, int connectorIndex)
        {
            int startColumnIndex = GetProjectItemColumnIndex(startNode);
            int endColumnIndex = GetProjectItemColumnIndex(endNode);

            ResearchConnectorPath path = new ResearchConnectorPath()
            {
                ObjectOffset = (Vector2)startNode.Rt.position + new Vector2(startNode.Rt.rect.width * .5f, 0)
            };
            if (startColumnIndex < 0 || endColumnIndex < 0)
            {
                Debug.LogError("[ResearchTree.GenerateConnectorPathData]: start or end node is not inside a column!");
                // Returns a path with only the offset set and no points.
                return path;
            }

            path.Points.Add(startNode.GetConnectorPositionRight(connectorIndex));
            path.Columns.Add(_columns[startColumnIndex]);

            float currentHeight = path.Points[0].y;
            for (int i = startColumnIndex + 1; i < endColumnIndex; i++)
            {
                Vector2 pos = _columns[i].GetNearestGapPositionToYPos(currentHeight);
                path.Points.Add(pos);
                path.Columns.Add(_columns[i]);
                currentHeight = pos.y;
            }

            path.Points.Add(endNode.GetClosestConnectorPositionLeft(currentHeight));
            return path;
        }

        /// <summary>
        /// Searches the column list only; returns -1 when no column holds the item.
        /// </summary>
        int GetProjectItemColumnIndex(ResearchProjectItem item)
        {
            for (int i = 0; i < _columns.Count; i++)
            {
                int index = _columns[i].GetItemIndex(item);
                if(index >= 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Linear search across all columns or rows; returns null if the ID is absent.
        /// </summary>
        public ResearchProjectItem FindItemWithID(uint id)
        {
            if(_layoutType == LayoutType.Columns)
            {
                for (int i = 0; i < _columns.Count; i++)
                {
                    var item = _columns[i].FindItemWithID(id);
                    if (item != null)
                    {
                        return item;
                    }
                }
            }
            else if(_layoutType == LayoutType.Rows)
            {
                for (int i = 0; i < _rows.Count; i++)
                {
                    var item = _rows[i].FindItemWithID(id);
                    if (item != null)
                    {
                        return item;
                    }
                }
            }

            return null;
        }
    }
}
