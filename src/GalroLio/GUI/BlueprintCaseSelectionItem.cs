/*
 * One row of the case list. It combines an icon, a label, a space label, a tooltip and a ushort
 * case ID, and each part is set through a fluent With delegate. Its look depends on two flags:
 * when selected, it shows the Selection background with white text whether or not it is hovered;
 * when only hovered, it shows Highlight with white text; otherwise it has a clear background and
 * dark text. Clicks are passed to whoever subscribed through the IGUISelectable event, which is
 * how the selection learns of them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using GalroLio.Utilities;

namespace GalroLio.GUI
{
    public class BlueprintCaseSelectionItem : ItemComposition, IGUISelectable<BlueprintCaseSelectionItem>, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField] private UITheme _theme;
        [SerializeField] private Graphic _backgroundGraphic;

        [SerializeField] private ItemImageComponent _icon;
        public ItemImageComponent.SetSprite<BlueprintCaseSelectionItem> WithImage;
        [SerializeField] private ItemTextComponent _label;
        public ItemTextComponent.SetText<BlueprintCaseSelectionItem> WithLabel;
        [SerializeField] private ItemTextComponent _spaceLabel;
        public ItemTextComponent.SetText<BlueprintCaseSelectionItem> WithSpaceLabel;
        [SerializeField] private ItemStaticTooltipComponent _tooltip;
        public ItemStaticTooltipComponent.SetText<BlueprintCaseSelectionItem> WithTooltip;

        /// <summary>
        /// Created in code rather than serialized; it holds the ID set through WithCaseID and is
        /// read back through CaseID.
        /// </summary>
        private ItemDataComponent<ushort> _caseID = new ItemDataComponent<ushort>();
        public ItemDataComponent<ushort>.SetData<BlueprintCaseSelectionItem> WithCaseID;

        public ushort CaseID { get { return _caseID.Value; } }

        /// <summary>
        /// Connects each With delegate to its component; the delegates stay unassigned until this
        /// runs, so it must be called before any With call. The pooled list does this for each item
        /// it creates.
        /// </summary>
        public override void Initialize()
        {
            ItemImageComponent.DelegateConnections(this, _icon).ConnectWithSpriteDelegate(ref WithImage);
            ItemTextComponent.DelegateConnections(this, _label).ConnectWithTextDelegate(ref WithLabel);
            ItemTextComponent.DelegateConnections(this, _spaceLabel).ConnectWithTextDelegate(ref WithSpaceLabel);
            ItemDataComponent<ushort>.DelegateConnections(this, _caseID).ConnectWithValueDelegate(ref WithCaseID);
            ItemStaticTooltipComponent.DelegateConnections(this, _tooltip).ConnectWithTooltipDelegate(ref WithTooltip);
        }

        private bool _selected = false;
        private Action<BlueprintCaseSelectionItem> _clickEvent = null;
        /// <summary>
        /// Implemented explicitly and backed by _clickEvent, so only code that treats the item as
        /// an IGUISelectable can subscribe.
        /// </summary>
        event Action<BlueprintCaseSelectionItem> IGUISelectable<BlueprintCaseSelectionItem>.OnPointerClick
        {
            add { _clickEvent += value; }
            remove { _clickEvent -= value; }
        }
        void IGUISelectable<BlueprintCaseSelectionItem>.OnDeselect()
        {
            _selected = false;
            // Deselecting falls back to the hover look when the pointer is still over the row.
            _backgroundGraphic.color = (_hover ? _theme.Highlight : Color.clear);
            _label.Color = (_hover ? _theme.White : _theme.Dark);
            // The space label always copies the main label's colour so the two stay in step.
            _spaceLabel.Color = _label.Color;
        }
        void IGUISelectable<BlueprintCaseSelectionItem>.OnSelect()
        {
            _selected = true;
            _backgroundGraphic.color = _theme.Selection;
            _label.Color = _theme.White;
            _spaceLabel.Color = _label.Color;
        }

        /// <summary>
        /// Raised through IPointerClickHandler; it passes this item to subscribers and does nothing
        /// when there are none.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (_clickEvent != null)
            {
                _clickEvent(this);
            }
        }

        private bool _hover = false;
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _hover = true;
            // Hover keeps the Selection background on a selected row and shows Highlight only on
            // an unselected one.
            _backgroundGraphic.color = (_selected ? _theme.Selection : _theme.Highlight);
            _label.Color = _theme.White;
            _spaceLabel.Color = _label.Color;
        }
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _hover = false;
            // When the pointer leaves, a selected row keeps its selected look and an unselected
            // row returns to clear with dark text.
            _backgroundGraphic.color = (_selected ? _theme.Selection : Color.clear);
            _label.Color = (_selected ? _theme.White : _theme.Dark);
            _spaceLabel.Color = _label.Color;
        }
    }
}
