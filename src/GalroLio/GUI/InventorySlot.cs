/*
 * Shows one inventory slot and passes pointer events on to the inventory it is bound to.
 * Initialize collects the child overlays and adds a tooltip component once. SetSlot binds the
 * inventory and index, fills in the icon and amount, and tells the overlays. The tooltip, click,
 * drag and drop handlers then ask the bound inventory, passing that index, and hover changes go to
 * the overlays. Until SetSlot has run, these handlers do nothing and the tooltip is null.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// One slot of an inventory on screen: shows the slot's icon and amount and passes clicks and
    /// drags on to the inventory it is bound to.
    /// </summary>
    [GUIElement(Type = ElementType.Widget)]
    public class InventorySlot : MonoBehaviour, ProvidedGUITooltip.ITooltipProvider, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDropHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _amountText;

        private IInventory _inventory;
        private int _index;
        private IInventorySlotOverlay[] _overlays;
        private ProvidedGUITooltip _tooltip;

        public void Initialize()
        {
            // Inactive children are included. Without Initialize, _overlays stays null, and
            // SetSlot and hover skip the overlays.
            _overlays = GetComponentsInChildren<IInventorySlotOverlay>(true);

            // The check keeps repeated Initialize calls from adding a second tooltip component.
            if (_tooltip == null)
            {
                _tooltip = gameObject.AddComponent<ProvidedGUITooltip>();
                _tooltip.SetTooltipProvider(this);
            }
        }

        /// <summary>
        /// Binds the slot to the inventory's slot at index and shows its contents. An amount is
        /// shown only for stacks of more than one.
        /// </summary>
        public void SetSlot(IInventory inventory, int index)
        {
            _inventory = inventory;
            _index = index;

            var sprite = inventory.GetSprite(index);
            _icon.sprite = sprite;
            // A null sprite hides the image instead of drawing it empty.
            _icon.enabled = sprite != null;

            var amount = inventory.GetData(index).Amount;
            // An amount of 0 or 1 shows no number.
            _amountText.text = amount > 1 ? amount.ToString() : string.Empty;

            if (_overlays != null)
            {
                for (int i = 0; i < _overlays.Length; i++)
                {
                    // Overlays are told after the icon and amount have been set.
                    _overlays[i].OnSlotSet(this, inventory, index);
                }
            }
        }

        string ProvidedGUITooltip.ITooltipProvider.GetTooltip()
        {
            return _inventory != null ? _inventory.GetTooltip(_index) : null;
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            SetOverlayHover(true);
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            SetOverlayHover(false);
        }

        private void SetOverlayHover(bool hovering)
        {
            if (_overlays == null)
            {
                return;
            }

            for (int i = 0; i < _overlays.Length; i++)
            {
                _overlays[i].OnHoverChange(hovering);
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (_inventory != null)
            {
                _inventory.HandleClick(_index, eventData);
            }
        }

        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            if (_inventory != null)
            {
                _inventory.HandleBeginDrag(_index, eventData);
            }
        }

        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            if (_inventory != null)
            {
                _inventory.HandleEndDrag(_index, eventData);
            }
        }

        void IDropHandler.OnDrop(PointerEventData eventData)
        {
            if (_inventory != null)
            {
                _inventory.HandleDrop(_index, eventData);
            }
        }
    }
}
