/*
 * Shows a searchable, clickable list of entities and reports the chosen entity's ID through a
 * callback. Initialize wires the close button, the list, the search field and the item-click
 * handler once. Activate then stores the per-use callback, title and close behaviour, shows the
 * widget and fills the list through UpdateEntityList. Each edit of the search text becomes the
 * list's string filter, and focus changes are re-raised as events. Activate must have run before
 * any item is clicked, because the click handler calls the stored callback without checking it.
 */
namespace GalroLio.GUI
{
    using System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Events;

    public class EntitySelectionWidget : MonoBehaviour
    {
        public event Action SearchFieldFocused;
        public event Action SearchFieldFocusLost;
        public event DefaultLongListItemModel.HoverOutlineDelegate ItemEntered;
        public event DefaultLongListItemModel.HoverOutlineDelegate ItemExited;

        [Header("UI Elements")]
        [SerializeField]
        private TMP_Text _title;
        [SerializeField]
        private TMP_InputField _searchField;
        [SerializeField]
        private GUILongScrollList _longList;
        [SerializeField]
        private DefaultLongListItemView _itemViewPrefab;

        [SerializeField]
        private GUIButtonSimple _closeButton;

        private Action<uint> _selectedCallback;
        private bool _closeOnSelection;

        public void Initialize(UnityAction onClose)
        {
            _closeButton.OnClick.AddListener(onClose);

            _longList.Mode = GUILongScrollList.InteractionMode.ItemClick;
            _longList.Initialize<DefaultLongListItemView, DefaultLongListItemModel>(_itemViewPrefab);

            _searchField.onSelect.AddListener(text => SearchFieldFocused?.Invoke());
            _searchField.onDeselect.AddListener(text => SearchFieldFocusLost?.Invoke());
            _searchField.onValueChanged.AddListener(searchString => _longList.StringFilter.SetFilter(searchString));
            _longList.ItemClicked += item =>
            {
                // Reads the ID that UpdateEntityList stored in the item's first uint slot through
                // WithUInt.
                item.TryGetUInt(0, out uint id);
                _selectedCallback(id);
                // Closing on selection only deactivates this GameObject; the onClose listener
                // given to Initialize is not called here.
                if (_closeOnSelection)
                {
                    gameObject.SetActive(false);
                }
            };
        }

        public void Activate(EntityModel[] entities, Action<uint> onSelected, string title, bool showCloseButton, bool closeOnSelection)
        {
            _selectedCallback = onSelected;
            _title.text = title;
            _closeButton.gameObject.SetActive(showCloseButton);
            _closeOnSelection = closeOnSelection;

            gameObject.SetActive(true);

            UpdateEntityList(entities);
        }

        public void UpdateEntityList(EntityModel[] entities)
        {
            // Clearing first makes each call replace the list rather than append to it.
            _longList.Clear();

            for (int i = 0; i < entities.Length; i++)
            {
                var entityModel = entities[i];
                // CustomText goes in the item's second text slot (index 1), and the entity ID is
                // kept as uint data for the click handler to read back.
                var item = _longList.Add(new DefaultLongListItemModel()
                    .WithSprite(entityModel.Icon)
                    .WithText(entityModel.Name)
                    .WithText(entityModel.CustomText, 1)
                    .WithUInt(entityModel.ID));

                // Only entities with an outlined object get hover hooks; the other rows never
                // raise ItemEntered or ItemExited.
                if (entityModel.OutlinedObject != null)
                {
                    item.WithHoverOutline(entityModel.OutlinedObject, ItemEntered, ItemExited);
                }
            }
        }
    }
}
