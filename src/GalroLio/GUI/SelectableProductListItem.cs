/*
 * A list entry that holds a label, icon, tooltip and several data values, and responds to hover,
 * click, selection and filtering. Initialize must run before the fluent With and No delegates are
 * used, because it binds each public delegate to its backing component. _selected decides which
 * colors are restored when the pointer leaves. Clicks pass the item itself to subscribers of the
 * selectable interface's click event.
 */
using System;
using UnityEngine.UI;
using TMPro;
using engineflats;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    public class SelectableProductListItem : ItemComposition, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IGUIFilterable<string>, IGUIFilterable<uint>, IGUISelectable<SelectableProductListItem>
    {
        [SerializeField] UITheme _theme;

        /// <summary>
        /// These public delegate fields stay null until Initialize binds them.
        /// </summary>
        public ItemDataComponent<string>.SetData<SelectableProductListItem> WithCustomText;
        readonly ItemDataComponent<string> _text = new ItemDataComponent<string>();
        
        [SerializeField] ItemStaticTooltipComponent _tooltip;
        public ItemStaticTooltipComponent.SetText<SelectableProductListItem> WithTooltip;

        [SerializeField] ItemTextComponent _label;
        public ItemTextComponent.SetText<SelectableProductListItem> WithLabel;
        public ItemTextComponent.Hide<SelectableProductListItem> NoLabel;

        [SerializeField] ItemImageComponent _icon;
        public ItemImageComponent.SetSprite<SelectableProductListItem> WithImage;
        public ItemImageComponent.SetColor<SelectableProductListItem> WithImageColor;
        public ItemImageComponent.Hide<SelectableProductListItem> NoImage;

        public ItemDataComponent<uint>.SetData<SelectableProductListItem> WithCustomID;
        readonly ItemDataComponent<uint> _customID = new ItemDataComponent<uint>();

        public ItemDataComponent<AIProductionTaskType>.SetData<SelectableProductListItem> WithProductionTaskType;
        readonly ItemDataComponent<AIProductionTaskType> _productionTaskType = new ItemDataComponent<AIProductionTaskType>();
        
        public ItemDataComponent<LogisticsItemType>.SetData<SelectableProductListItem> WithItemType;
        readonly ItemDataComponent<LogisticsItemType> _itemType = new ItemDataComponent<LogisticsItemType>();

        [SerializeField] Graphic _backgroundGraphic;

        /// <summary>
        /// Only OnSelect and OnDeselect change this flag; pointer exit reads it to pick colors.
        /// </summary>
        bool _selected = false;

        public override void Initialize()
        {
            ItemDataComponent<string>.DelegateConnections<SelectableProductListItem>(this, _text).ConnectWithValueDelegate(ref WithCustomText);
            ItemStaticTooltipComponent.DelegateConnections<SelectableProductListItem>(this, _tooltip).ConnectWithTooltipDelegate(ref WithTooltip);
            // The label and icon also get Hide delegates, chained on the same connection.
            ItemTextComponent.DelegateConnections<SelectableProductListItem>(this, _label).ConnectWithTextDelegate(ref WithLabel).ConnectHideDelegate(ref NoLabel);
            ItemImageComponent.DelegateConnections<SelectableProductListItem>(this, _icon).ConnectWithSpriteDelegate(ref WithImage).ConnectWithColorDelegate(ref WithImageColor).ConnectHideDelegate(ref NoImage);
            ItemDataComponent<uint>.DelegateConnections<SelectableProductListItem>(this, _customID).ConnectWithValueDelegate(ref WithCustomID);
            ItemDataComponent<AIProductionTaskType>.DelegateConnections<SelectableProductListItem>(this, _productionTaskType).ConnectWithValueDelegate(ref WithProductionTaskType);
            ItemDataComponent<LogisticsItemType>.DelegateConnections<SelectableProductListItem>(this, _itemType).ConnectWithValueDelegate(ref WithItemType);
        }

        /// <summary>
        /// Read-only views of the values set through the With delegates.
        /// </summary>
        public string CustomText => _text.Value;
        public Sprite IconSprite => _icon.Sprite;
        public uint CustomID => _customID.Value;
        public AIProductionTaskType ProductionTaskType => _productionTaskType.Value;
        public LogisticsItemType ItemType => _itemType.Value;

        public event Action<PointerEventData> OnEnter;
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            // Hover always shows the highlight, whether or not the item is selected.
            _backgroundGraphic.color = this._theme.Highlight;
            _label.Color = this._theme.White;
            OnEnter?.Invoke(eventData);
        }

        public event Action<PointerEventData> OnExit;
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            // Restores the selection colors if the item is selected; otherwise the background
            // turns transparent and the label dark.
            _backgroundGraphic.color = (!_selected) ? UnityEngine.Color.clear : _theme.Selection;
            _label.Color = (!_selected) ? _theme.Dark : _theme.White;
            OnExit?.Invoke(eventData);
        }

        void IGUISelectable<SelectableProductListItem>.OnDeselect()
        {
            // Deselecting always resets to the unselected look, even while the pointer is over the
            // item.
            _selected = false;
            _backgroundGraphic.color = UnityEngine.Color.clear;
            _label.Color = _theme.Dark;
        }

        void IGUISelectable<SelectableProductListItem>.OnSelect()
        {
            _selected = true;
            _backgroundGraphic.color = _theme.Selection;
            _label.Color = _theme.White;
        }

        /// <summary>
        /// This is the backing delegate for the explicitly implemented click event, and the public
        /// OnPointerClick raises it.
        /// </summary>
        private Action<SelectableProductListItem> _clickEvent;
        event Action<SelectableProductListItem> IGUISelectable<SelectableProductListItem>.OnPointerClick
        {
            add { _clickEvent += value; }
            remove { _clickEvent -= value; }
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // OnPointerClick is public, unlike the other pointer handlers, so code can also call
            // it directly to simulate a click.
            _clickEvent?.Invoke(this);
        }
                
        void IGUIFilterable<string>.OnFilterChanged(FilterMethod<string> filterMethod)
        {
            // A null CustomText is tested as an empty string, and the item is hidden whenever the
            // filter returns false.
            if (CustomText != null) gameObject.SetActive(filterMethod(CustomText));
            else gameObject.SetActive(filterMethod(String.Empty));
        }
        
        void IGUIFilterable<uint>.OnFilterChanged(FilterMethod<uint> filterMethod)
        {
            if (CustomText != null) gameObject.SetActive(filterMethod(CustomID));
            else gameObject.SetActive(filterMethod(0));
        }
    }
}
