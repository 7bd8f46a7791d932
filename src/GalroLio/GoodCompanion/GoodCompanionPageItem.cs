/*
 * A selectable and filterable list entry for one page, which shows its title and an optional "new"
 * marker and stores its page ID. Its colours follow hover and selection state, and selection takes
 * priority over hover for the background. Filtering shows or hides its GameObject, which the
 * displayer later checks through activeSelf.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GalroLio.GUI;
using GalroLio.Utilities;
namespace GalroLio.GoodCompanion
{
    public class GoodCompanionPageItem : ItemComposition, IGUISelectable<GoodCompanionPageItem>, IGUIFilterable<string> ,IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField] private UITheme _theme;

        [SerializeField] private ItemImageComponent _background;
        [SerializeField] private ItemTextComponent  _nameLabel;
        [SerializeField] private GameObject         _newMarker;

        /// <summary>
        /// These delegates do nothing useful until Initialize connects them to the name label and
        /// the ID component.
        /// </summary>
        public ItemTextComponent.SetText<GoodCompanionPageItem>     WithTitle;
        public ItemDataComponent<string>.SetData<GoodCompanionPageItem> WithID;

        private ItemDataComponent<string> _id = new ItemDataComponent<string>();

        private bool _hover;
        private bool _selected;

        private Action<GoodCompanionPageItem> _clickEvent;

        public string CustomID
        {
            get
            {
                return _id.Value;
            }
        }

        /// <summary>
        /// The new state is stored only as the active state of the marker object.
        /// </summary>
        public bool IsNew 
        {
            get
            {
                return _newMarker.activeSelf;
            }
            set
            {
                _newMarker.SetActive(value);
            }
        }

        public override void Initialize()
        {
            ItemTextComponent.DelegateConnections<GoodCompanionPageItem>(this, _nameLabel).ConnectWithTextDelegate(ref WithTitle);
            ItemDataComponent<string>.DelegateConnections<GoodCompanionPageItem>(this, _id).ConnectWithValueDelegate(ref WithID);
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _hover = true;
            _background.Color = _selected ? _theme.Selection : _theme.Highlight;
            _nameLabel.Color = _theme.White;
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _hover = false;
            _background.Color = _selected ? _theme.Selection : _theme.Dark;
            _nameLabel.Color = _selected ? _theme.White : _theme.Bright;
        }

        event Action<GoodCompanionPageItem> IGUISelectable<GoodCompanionPageItem>.OnPointerClick
        {
            add
            {
                _clickEvent += value;
            }
            remove
            {
                _clickEvent -= value;
            }
        }

        /// <summary>
        /// This public method forwards Unity's click to the IGUISelectable click event.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (_clickEvent != null)
                _clickEvent.Invoke(this);
        }

        void IGUISelectable<GoodCompanionPageItem>.OnSelect()
        {
            _selected = true;
            _background.Color = _theme.Selection;
            _nameLabel.Color = _theme.White;
        }

        void IGUISelectable<GoodCompanionPageItem>.OnDeselect()
        {
            _selected = false;
            _background.Color = _hover ? _theme.Highlight : _theme.Dark;
            _nameLabel.Color = _hover ? _theme.White : _theme.Bright;
        }

        /// <summary>
        /// The filter method decides from the page ID whether the item is shown; hidden items are
        /// skipped by OpenFirstAvailablePage.
        /// </summary>
        void IGUIFilterable<string>.OnFilterChanged(FilterMethod<string> filterMethod)
        {
            this.gameObject.SetActive(filterMethod(CustomID));
        }
    }
}
