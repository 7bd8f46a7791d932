/*
 * A product entry in a list that can be selected. Initialize binds fluent setters for the icon,
 * name, function icon and a numeric ID that CustomID reads back. The hover and selection flags
 * together set the colors: a selected item has the Selection background and White text whether or
 * not it is hovered, a hovered item alone gets Highlight and White, and an item that is neither
 * gets a clear background and Dark text. Clicks go, with the item, to the subscribers of the
 * IGUISelectable event.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class ProductSelectionItem : ItemComposition, IGUISelectable<ProductSelectionItem>, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField] private UITheme _theme;
        
        [SerializeField] private ItemImageComponent _background;
        [SerializeField] private ItemImageComponent _productIcon;
        public ItemImageComponent.SetSprite<ProductSelectionItem> WithProductIcon;
        [SerializeField] private ItemTextComponent _nameLabel;
        public ItemTextComponent.SetText<ProductSelectionItem> WithText;
        [SerializeField] private ItemImageComponent _functionIcon;
        public ItemImageComponent.SetSprite<ProductSelectionItem> WithFunctionIcon;
        private ItemDataComponent<uint> _id = new ItemDataComponent<uint>();
        public ItemDataComponent<uint>.SetData<ProductSelectionItem> WithID;
        
        private bool _hover;
        private bool _selected;
        
        private Action<ProductSelectionItem> _clickEvent;

        public string Name => _nameLabel.Text;
        public uint CustomID => _id.Value;

        public override void Initialize()
        {
            ItemImageComponent.DelegateConnections<ProductSelectionItem>(this, _productIcon)
                .ConnectWithSpriteDelegate(ref WithProductIcon);
            ItemTextComponent.DelegateConnections<ProductSelectionItem>(this, _nameLabel)
                .ConnectWithTextDelegate(ref WithText);
            ItemImageComponent.DelegateConnections<ProductSelectionItem>(this, _functionIcon)
                .ConnectWithSpriteDelegate(ref WithFunctionIcon);
            ItemDataComponent<uint>.DelegateConnections<ProductSelectionItem>(this, _id)
                .ConnectWithValueDelegate(ref WithID);
        }
        
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _hover = true;
            // Hovering a selected item keeps the selection color instead of switching to the
            // highlight color.
            _background.Color = _selected ? _theme.Selection : _theme.Highlight;
            _nameLabel.Color = _theme.White;
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _hover = false;
            // On leaving, a selected item keeps its selected look and an unselected one goes back
            // to clear and Dark.
            _background.Color = _selected ? _theme.Selection : Color.clear;
            _nameLabel.Color = _selected ? _theme.White : _theme.Dark;
        }

        event Action<ProductSelectionItem> IGUISelectable<ProductSelectionItem>.OnPointerClick
        {
            add => _clickEvent += value;
            remove => _clickEvent -= value;
        }
        public void OnPointerClick(PointerEventData eventData) => _clickEvent?.Invoke(this);

        /// <summary>
        /// Selection overrides hover, so the result is the same whether or not the pointer is over
        /// the item.
        /// </summary>
        void IGUISelectable<ProductSelectionItem>.OnSelect()
        {
            _selected = true;
            _background.Color = _theme.Selection;
            _nameLabel.Color = _theme.White;
        }

        void IGUISelectable<ProductSelectionItem>.OnDeselect()
        {
            _selected = false;
            // Checking the hover flag keeps an item that is deselected while still under the
            // pointer highlighted.
            _background.Color = _hover ? _theme.Highlight : Color.clear;
            _nameLabel.Color = _hover ? _theme.White : _theme.Dark;
        }
    }
}
