/*
 * Represents one row in a component market list: a name label, an icon, a numeric ID and a
 * quantity widget that acts as an editable price. Initialize forwards the widget's text-edit
 * events to this row's own events and fills the WithIcon, WithCustomID and WithText delegates, so
 * it has to run before those delegates are called. WithPrice and WithPriceChangeCallback move
 * prices into and out of the widget. Pointer and selection handlers recolor the background from
 * the theme, and the filter hook shows or hides the whole row by its name.
 */
using GalroLio.Assets;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class ComponentMarketItem : ItemComposition, IGUIFilterable<string>, IGUISelectable<ComponentMarketItem>, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        //Serialized fields
        [SerializeField]
        private UITheme _theme;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private QuantityWidget _quantityWidget;

        //Delegate holders
                 private Action<ushort> _priceCallback;

        //Public fields
        public ItemDataComponent<uint>.SetData<ComponentMarketItem> WithCustomID;

        public ItemImageComponent.SetSprite<ComponentMarketItem> WithIcon;

        public ItemTextComponent.SetText<ComponentMarketItem> WithText;

        //Components
        [SerializeField]
        private ItemImageComponent _icon;

        [SerializeField]
        private ItemTextComponent _nameLabel;

        //Data
        private ItemDataComponent<uint> _customID = new ItemDataComponent<uint>();

        private bool _hover;
        private bool _selected;
        private Action<ComponentMarketItem> _clickEvent;


        /// <summary>
        /// Starting with an empty handler lets the forwarding lambdas in Initialize invoke these
        /// events even when nothing has subscribed.
        /// </summary>
        public event Action TextEditStarted = () => { };

        public event Action TextEditEnded = () => { };
        //Methods

        //Overrides
        public override void Initialize()
        {
            _quantityWidget.Initialize();
            _quantityWidget.TextEditStarted += () => TextEditStarted();
            _quantityWidget.TextEditEnded += () => TextEditEnded();
            ItemImageComponent.DelegateConnections<ComponentMarketItem>(this, _icon).ConnectWithSpriteDelegate(ref WithIcon);
            ItemDataComponent<uint>.DelegateConnections<ComponentMarketItem>(this, _customID).ConnectWithValueDelegate(ref WithCustomID);
            ItemTextComponent.DelegateConnections<ComponentMarketItem>(this, _nameLabel).ConnectWithTextDelegate(ref WithText);
        }

        public ComponentMarketItem WithPrice(ushort price)
        {

            // Updates the displayed value without firing ValueChanged, so setting a price from
            // code does not call back into the price handler.
            _quantityWidget.SetQuantityWithoutCallback(price);
            return this;
        }

        public ComponentMarketItem WithPriceChangeCallback(Action<ushort> priceCallback)
        {
            _priceCallback = priceCallback;
            _quantityWidget.Initialize();
            // Clearing earlier listeners keeps repeated calls from stacking handlers. In an
            // unchecked context the int-to-ushort cast wraps out-of-range values, so 70000 becomes
            // 4464.
            _quantityWidget.RemoveAllValueChangedListeners();
            _quantityWidget.ValueChanged += (int price) => { _priceCallback((ushort)price); };
            return this;
        }

        //Properties
        public uint CustomID => _customID.Value;
        public string Text => _nameLabel.Text;


        //Interface Methods
        void IGUIFilterable<string>.OnFilterChanged(FilterMethod<string> filterMethod)
        {
            gameObject.SetActive(filterMethod(_nameLabel.Text));
        }

        //Event Methods
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _hover = true;
            // While the row is selected, the selection color takes precedence over the hover
            // highlight.
            _background.color = !_selected ? _theme.Highlight : _theme.Selection;
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _hover = false;
            _background.color = !_selected ? Color.clear : _theme.Selection;
        }

        void IGUISelectable<ComponentMarketItem>.OnSelect()
        {
            _selected = true;
            _background.color = _theme.Selection;
        }

        void IGUISelectable<ComponentMarketItem>.OnDeselect()
        {
            _selected = false;
            // Falls back to the highlight if the pointer is still over the row, and otherwise
            // clears the background.
            _background.color = !_hover ? Color.clear : _theme.Highlight;
        }

        event Action<ComponentMarketItem> IGUISelectable<ComponentMarketItem>.OnPointerClick
        {
            add { _clickEvent += value; }
            remove { _clickEvent -= value; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The field is null when no handler has been added through the explicit event
            // accessor.
            if (_clickEvent != null)
            {
                _clickEvent(this);
            }
        }
    }
}
