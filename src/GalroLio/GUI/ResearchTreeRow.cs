/*
 * Holds one chain of research items in the row layout, where spacer objects placed between items
 * push each item into its tier's slot. Gaps are instantiated directly under the row and are not
 * part of the item list, so item indices count project items only. Items get no progress bar;
 * instead they show the remaining research points until the project is complete.
 */
using GalroLio.Assets;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio.GUI
{
    public class ResearchTreeRow : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _rt;

        [SerializeField]
        private ResearchProjectItem _itemPrefab;

        [SerializeField]
        private RectTransform _gapPrefab;

        private GUIList<ResearchProjectItem> _items;

        private ResearchTree _parentTree;

        private GameDB _gameDB;

        private UITheme _theme;

        public void Initialize(ResearchTree parentTree, GameDB gameDB, UITheme theme)
        {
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
        /// The spacer only takes up a layout slot; it is not tracked, so it is not returned by
        /// lookups or counted by indices.
        /// </summary>
        public void AddGap()
        {
            Instantiate(_gapPrefab, _rt);
        }

        public ResearchProjectItem AddProjectItem(ResearchProjectNode node, ResearchProjectModel model, Sprite stateIcon)
        {
            var item = _items.Add();
            bool modelExists = model != null;
            item.WithCustomID(node.Project.ID).WithImage(node.Project.Icon)
                .WithTooltip(AssetUtility.GetResearchProjectTooltip(node.Project, _gameDB, _theme))
                .WithNodeData(node)
                .WithStateIcon(stateIcon)
                .WithAvailability(modelExists, modelExists && model.TotalProgress >= 1)
                .WithVisibleDiscoveryText(node.Project.DiscoveryPoints > 0)
                .WithDiscoveryText($"+{node.Project.DiscoveryPoints}<sprite=\"icons_common\" name=\"discovery\" tint>")
                .WithResearchPointsAmount(modelExists && model.TotalProgress < 1 ? model.GetTotalRemainingAmount().ToString() : string.Empty)
                .NoProgress();
            item.IndexInColumn = GetItemIndex(item);
            _parentTree.Selection.Register(item);
            return item;
        }
    }
}
