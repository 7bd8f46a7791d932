/*
 * A selectable list entry for a success category, showing its name and icon, carrying an order and
 * a category id, and showing a tendency badge for success points. Initialize must run before the
 * public With* delegates are used, since it connects each one to its component. Hover and
 * selection both set the background and label colours, with selection taking priority over hover.
 * A click only raises the click event; selection changes only through OnSelect and OnDeselect.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class SuccessCategoryItem :
        ItemComposition,
        IGUISelectable<SuccessCategoryItem>,
        IPointerEnterHandler,
        IPointerExitHandler,
        IPointerClickHandler,
        IEventSystemHandler
    {
        [SerializeField]
        private Image _background;
        [SerializeField]
        private UITheme _theme;
        [SerializeField]
        private ItemTextComponent _categoryLabel;
        /// <summary>
        /// Stays null until Initialize connects it.
        /// </summary>
        public ItemTextComponent.SetText<SuccessCategoryItem> WithName;
        [SerializeField]
        private ItemImageComponent _categoryIcon;
        public ItemImageComponent.SetSprite<SuccessCategoryItem> WithCategoryIcon;

        /// <summary>
        /// Sets the value that Order later reads.
        /// </summary>
        public ItemDataComponent<int>.SetData<SuccessCategoryItem> WithOrder;
        private ItemDataComponent<int> _order = new ItemDataComponent<int>();
        public int Order { get => _order.Value; }

        public ItemDataComponent<uint>.SetData<SuccessCategoryItem> WithCategoryID;
        private ItemDataComponent<uint> _categoryID = new ItemDataComponent<uint>();
        public uint CategoryID { get => _categoryID.Value; }

        [Header("Tendency")]
        [SerializeField]
        private Image _tendency;
        [SerializeField]
        private Image _tendencyIcon;
        [SerializeField]
        private Sprite _tendencyUpSprite;
        [SerializeField]
        private Sprite _tendencyDownSprite;
        [SerializeField]
        private TextMeshProUGUI _successPointTendencyText;

        private bool _selected;
        private bool _hovered;

        public override void Initialize()
        {
            ItemTextComponent.DelegateConnections(this, _categoryLabel)
                .ConnectWithTextDelegate(ref WithName);

            ItemImageComponent.DelegateConnections(this, _categoryIcon)
                .ConnectWithSpriteDelegate(ref WithCategoryIcon);

            ItemDataComponent<int>.DelegateConnections(this, _order)
                .ConnectWithValueDelegate(ref WithOrder);

            ItemDataComponent<uint>.DelegateConnections(this, _categoryID)
                .ConnectWithValueDelegate(ref WithCategoryID);
        }

        public SuccessCategoryItem WithTendency(int successPointTendency)
        {
            // A tendency of zero hides the badge, but the else branch still runs for zero and sets
            // the down sprite and "0". A value of 4 uses the Success colour, the up sprite and
            // "4"; a value of -2 uses the Accent colour, the down sprite and "-2". Returns this,
            // so calls can be chained.
            _tendency.gameObject.SetActive(successPointTendency != 0);
            if (successPointTendency > 0)
            {
                _tendency.color = _theme.Success;
                _tendencyIcon.sprite = _tendencyUpSprite;
                _successPointTendencyText.text = successPointTendency.ToString();
            }
            else
            {
                _tendency.color = _theme.Accent;
                _tendencyIcon.sprite = _tendencyDownSprite;
                _successPointTendencyText.text = successPointTendency.ToString();
            }
            return this;
        }

        private void UpdateSelectedState()
        {
            // Selected uses Selection; unselected and hovered uses Highlight; otherwise Dark. The
            // label is White only when selected.
            _background.color = _selected ?
                _theme.Selection :
                (_hovered ? _theme.Highlight : _theme.Dark);
            _categoryLabel.Color = _selected ? _theme.White : _theme.Bright;
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _hovered = true;

            _categoryLabel.Color = _theme.White;
            // The background is left alone while selected, so the selection colour survives
            // hovering.
            if (!_selected)
            {
                _background.color = _theme.Highlight;
            }
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _hovered = false;

            _categoryLabel.Color = _selected ? _theme.White : _theme.Bright;
            // Restores the label and background for the current selection state, now that hover
            // has ended.
            if (!_selected)
            {
                _background.color = _theme.Dark;
            }
        }

        private Action<SuccessCategoryItem> _clickEvent;
        /// <summary>
        /// Explicit interface event backed by _clickEvent; subscribers get the item itself from
        /// OnPointerClick.
        /// </summary>
        event Action<SuccessCategoryItem> IGUISelectable<SuccessCategoryItem>.OnPointerClick
        {
            add => _clickEvent += value;
            remove => _clickEvent -= value;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // With no subscribers the click does nothing.
            _clickEvent?.Invoke(this);
        }

        void IGUISelectable<SuccessCategoryItem>.OnSelect()
        {
            _selected = true;
            UpdateSelectedState();
        }

        void IGUISelectable<SuccessCategoryItem>.OnDeselect()
        {
            _selected = false;
            UpdateSelectedState();
        }
    }
}
