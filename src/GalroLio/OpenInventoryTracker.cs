/*
 * Wraps an open-inventory stack keyed by entity IDs. Opening and closing look up the entity's
 * inventory through the inventory state manager, and the manager's delete and update events keep
 * the stack current, so a deleted inventory is closed without any caller asking.
 */
using FlatBuffers;
using UnityEngine;

namespace GalroLio
{
    public class OpenInventoryTracker
    {
        public readonly OpenInventoryStack Stack;
        private readonly InventoryStateManager _stateManager;

        public OpenInventoryTracker(InventoryStateManager stateManager)
        {
            Stack = new OpenInventoryStack();
            _stateManager = stateManager;
            _stateManager.InventoryDeleted += OnInventoryDeleted;
            _stateManager.InventoryUpdated += OnInventoryUpdated;
        }

        private void OnInventoryDeleted(InventoryStateRepresentation state)
        {
            Stack.CloseInventory(state.Inventory);
        }

        private void OnInventoryUpdated(InventoryStateRepresentation state)
        {
            Stack.OnInventoryUpdated(state.Inventory);
        }

        public bool OpenInventory(uint entity, out Inventory inventory)
        {
            var state = _stateManager.FindInventory(entity);
            // An entity with no inventory state yields false and a null inventory, and the stack
            // is left untouched.
            if (state == null)
            {
                inventory = null;
                return false;
            }

            inventory = state.Inventory;
            Stack.OpenInventory(inventory);
            return true;
        }

        public bool CloseInventory(uint entity)
        {
            var state = _stateManager.FindInventory(entity);
            if (state == null)
            {
                return false;
            }

            return Stack.CloseInventory(state.Inventory);
        }
    }
}
