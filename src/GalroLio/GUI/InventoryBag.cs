/*
 * Shows the inventory slots that pass a filter. Existing slot widgets are reused in order, more
 * are added when needed and the rest are trimmed, so only matching slots remain. Initialize must
 * run before UpdateState, and enumeration yields just the SlotCount slots bound by the last
 * update.
 */
using GalroLio.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
    public class InventoryBag : MonoBehaviour, IEnumerable<InventorySlot>
    {
        private GUIList<InventorySlot> _slots;
        private Predicate<InventorySlotData> _slotFilter;

        public int SlotCount { get; private set; }

        public void Initialize(InventorySlot prefab, Predicate<InventorySlotData> filter)
        {
            // Each pooled slot gets its Initialize call as the setup callback.
            Initialize(Lifetime.Pooled(prefab, s => s.Initialize()), filter);
        }

        public void Initialize(ILifetimeManager<InventorySlot> slotLifetime, Predicate<InventorySlotData> filter)
        {
            _slots = new GUIList<InventorySlot>(GetComponent<RectTransform>(), slotLifetime);
            _slotFilter = filter;
        }

        public void UpdateState(IInventory inventory)
        {
            var listIndex = 0;
            var count = inventory.GetNumSlots();

            // Trace: with five inventory slots where only indices 1 and 3 pass, widget 0 binds
            // index 1 and widget 1 binds index 3; SlotCount becomes 2 and the list is trimmed to
            // two.
            for (int invIndex = 0; invIndex < count; invIndex++)
            {
                if (!_slotFilter(inventory.GetData(invIndex)))
                    continue;

                InventorySlot slot;

                if (listIndex >= _slots.Count)
                {
                    slot = _slots.Add(false);
                }
                else
                {
                    slot = _slots[listIndex];
                }

                slot.SetSlot(inventory, invIndex);
                listIndex++;
            }

            SlotCount = listIndex;
            _slots.SetSize(SlotCount);
        }





        IEnumerator<InventorySlot> IEnumerable<InventorySlot>.GetEnumerator()
        {
            for (int i = 0; i < SlotCount; i++)
            {
                yield return _slots[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<InventorySlot>)this).GetEnumerator();
        }
    }
}
