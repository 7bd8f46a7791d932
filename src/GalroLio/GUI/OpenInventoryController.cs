using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    /// <summary>
    /// Keeps an entity's inventory open for as long as the panel showing it is open: the inventory
    /// joins the open inventories (the targets of automatic transfers), takes the front when the
    /// panel gets focus, and each update of it is passed to onUpdated. Inventory gives the panel the
    /// slots to show and sends its clicks and drags to the inventory transactions.
    /// </summary>
    public class OpenInventoryController : IInventory
    {
        private readonly uint _entity;
        private readonly InventoryInteractions _inventories;
        private readonly SessionManager _session;
        private readonly Action<OpenInventoryController> _onUpdated;
        private readonly GUIPanel _panel;

        private Inventory _inventory;

        /// <summary>
        /// An entity without an inventory state shows no slots.
        /// </summary>
        public OpenInventoryController(GUIPanel panel, uint entity, InventoryInteractions inventories, SessionManager session, Action<OpenInventoryController> onUpdated)
        {
            _panel = panel;
            _entity = entity;
            _inventories = inventories;
            _session = session;
            _onUpdated = onUpdated;

            _inventories.OpenInventories.OpenInventory(entity, out _inventory);

            _inventories.OpenInventories.Stack.InventoryUpdated += OnInventoryUpdated;
            _panel.PanelFocused += OnPanelFocused;
            _panel.PanelClosed += OnPanelClosed;
        }

        public IInventory Inventory => this;

        private void OnInventoryUpdated(Inventory inventory)
        {
            if (inventory == _inventory)
            {
                _onUpdated(this);
            }
        }

        private void OnPanelFocused()
        {
            if (_inventory != null)
            {
                _inventories.OpenInventories.Stack.FocusInventory(_inventory);
            }
        }

        private void OnPanelClosed()
        {
            _inventories.OpenInventories.Stack.InventoryUpdated -= OnInventoryUpdated;
            _panel.PanelFocused -= OnPanelFocused;
            _panel.PanelClosed -= OnPanelClosed;

            _inventories.OpenInventories.CloseInventory(_entity);
            _inventory = null;
        }

        int IInventory.GetNumSlots()
        {
            return _inventory != null ? _inventory.NumSlots : 0;
        }

        InventorySlotData IInventory.GetData(int slotIndex)
        {
            return _inventory[slotIndex].Data;
        }

        string IInventory.GetTooltip(int slotIndex)
        {
            return InventorySlotHelper.GetTooltip(_inventory[slotIndex].Data, _session.GameDB, _session.StateSync);
        }

        Sprite IInventory.GetSprite(int slotIndex)
        {
            return InventorySlotHelper.GetSprite(_inventory[slotIndex].Data, _session);
        }

        void IInventory.HandleClick(int slotIndex, PointerEventData ped)
        {
            _inventories.Transactions.SlotClicked(slotIndex, _inventory, ped);
        }

        void IInventory.HandleBeginDrag(int slotIndex, PointerEventData ped)
        {
            _inventories.Transactions.SlotBeginDrag(slotIndex, _inventory, ped);
        }

        void IInventory.HandleEndDrag(int slotIndex, PointerEventData ped)
        {
            _inventories.Transactions.SlotEndDrag(slotIndex, _inventory, ped);
        }

        void IInventory.HandleDrop(int slotIndex, PointerEventData ped)
        {
            _inventories.Transactions.SlotDrop(slotIndex, _inventory, ped);
        }
    }
}
