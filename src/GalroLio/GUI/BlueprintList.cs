using System;
using engineflats;
using GalroLio.Assets;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The player's blueprints as a list to choose from, filtered by the search field, with the
    /// buttons to create, duplicate and delete blueprints. Each item's custom ID is its blueprint's
    /// ID.
    /// </summary>
    public class BlueprintList : MonoBehaviour
    {
        [SerializeField] private RectTransform _content = default;
        [SerializeField] private DefaultListItem _itemPrefab = default;
        [SerializeField] private GUIButton _newButton = default;
        [SerializeField] private GUIButton _duplicateButton = default;
        [SerializeField] private GUIButton _deleteButton = default;

        public TMP_InputField SearchField;

        /// <summary>
        /// Raised with the blueprint the player chose; 0 when the choice was cleared.
        /// </summary>
        public event Action<uint> OnBlueprintSelectionChanged = _ => { };
        public event Action OnBlueprintDeleteClicked = () => { };
        public event Action OnDuplicateBlueprintButtonClicked = () => { };
        public event Action OnNewBlueprintButtonClicked = () => { };

        private AssetCollection _assets;
        private GUIList<DefaultListItem> _list;
        private GUISelection<DefaultListItem> _selection;

        public void Initialize(AssetCollection assets)
        {
            _assets = assets;
            _list = new GUIList<DefaultListItem>(
                _content,
                Lifetime.Pooled(_itemPrefab, item => item.Initialize()));
            _selection = new GUISelection<DefaultListItem>(allowMultiSelect: false, rightClickSelection: false);
            _selection.SelectionChangedByUserInput += (oldSelection, newSelection) =>
            {
                OnBlueprintSelectionChanged(newSelection != null ? (uint)newSelection.CustomID : 0);
            };

            _newButton.OnClick.AddListener(() => OnNewBlueprintButtonClicked());
            _duplicateButton.OnClick.AddListener(() => OnDuplicateBlueprintButtonClicked());
            _deleteButton.OnClick.AddListener(() => OnBlueprintDeleteClicked());
            SearchField.onValueChanged.AddListener(ApplySearch);

            UpdateButtonStates(null);
        }

        public void OnBlueprintAdded(BlueprintModel model)
        {
            var item = _list.Add();
            _selection.Register(item);
            SetItem(item, model);
        }

        public void RemoveBlueprint(BlueprintModel model)
        {
            var item = Find(model.ID);
            if (item == null)
            {
                return;
            }

            if (_selection.Current == item)
            {
                _selection.SetSelection(null, false);
            }
            _selection.Unregister(item);
            _list.Remove(item);
        }

        public void UpdateBlueprintModel(BlueprintModel model)
        {
            var item = Find(model.ID);
            if (item != null)
            {
                SetItem(item, model);
            }
        }

        /// <summary>
        /// Duplicating needs a chosen blueprint; deleting is only offered for drafts, which are
        /// removed, and for products in production, which are archived.
        /// </summary>
        public void UpdateButtonStates(BlueprintModel model)
        {
            _duplicateButton.interactable = model != null;
            _deleteButton.interactable = model != null &&
                (model.Phase == BlueprintDefinitionPhase.DesignPhase || model.Phase == BlueprintDefinitionPhase.ProductionPhase);
        }

        /// <summary>
        /// Marks the blueprint as chosen without reporting it back; 0 clears the choice.
        /// </summary>
        public void SelectBlueprint(uint blueprintID)
        {
            _selection.SetSelection(blueprintID > 0 ? Find(blueprintID) : null, false);
        }

        /// <summary>
        /// Chooses the first blueprint as the player would, when there is one and none is chosen.
        /// </summary>
        public void SelectFirstBlueprintIfNoneSelected()
        {
            if (_selection.Current == null && _list.Count > 0)
            {
                _selection.SetSelection(_list[0]);
            }
        }

        private void SetItem(DefaultListItem item, BlueprintModel model)
        {
            item.WithCustomID((int)model.ID)
                .WithIcon(model.Icon != null ? model.Icon : _assets.Sprites.DefaultValue)
                .WithText(model.Name);
            item.name = model.Name;
            item.gameObject.SetActive(Matches(model.Name, SearchField.text));
        }

        private DefaultListItem Find(uint blueprintID)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                if ((uint)_list[i].CustomID == blueprintID)
                {
                    return _list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Shows only the blueprints whose name contains the search text, ignoring case.
        /// </summary>
        private void ApplySearch(string text)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                _list[i].gameObject.SetActive(Matches(_list[i].name, text));
            }
        }

        private static bool Matches(string name, string search)
        {
            return string.IsNullOrEmpty(search) || name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
