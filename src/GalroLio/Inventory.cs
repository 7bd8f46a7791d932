/*
 * Keeps the client's copy of one inventory and refreshes it in place from a flatbuffer
 * InventoryState. Slot objects are created once per index and reused on later updates, and the
 * list never shrinks. NumSlots, not the list length, limits enumeration and indexing, and Updated
 * fires after each refresh.
 */
using engineflats;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace GalroLio {
    /// <summary>
    /// a single inventory state synced from the server to the client.
    /// </summary>
    public class Inventory : IEnumerable<InventorySlot> {
        private List<InventorySlot> _slots;

        public int NumSlots { get; private set; }

        public uint ID { get; private set; }

        public Inventory(uint id) {
            this.ID = id;
        }

        public event Action<Inventory> Updated;

        public void UpdateState(InventoryState state) {
            // for example 4 earlier slots and a new state with 2 leave 4 objects in the list, but
            // NumSlots is 2, so slots 2 and 3 are hidden from the enumerator and the indexer.
            this.NumSlots = state.SlotsLength;
            
            if(_slots == null)
            {
                _slots = new List<InventorySlot>(this.NumSlots);
            }
            else if(_slots.Capacity < this.NumSlots)
            {
                // capacity only grows here.
                _slots.Capacity = this.NumSlots;
            }

            for (int i = 0; i < state.SlotsLength; i++) {
                engineflats.InventorySlot flatSlot = state.Slots(i).Value;

                if(_slots.Count <= i)
                {
                    // a new slot is created with its owner and its index, and only once per index.
                    _slots.Add(new InventorySlot(this, i));
                }

                // existing slot objects are overwritten, so references held elsewhere see the new
                // data.
                _slots[i].FromFlat(flatSlot);
            }

            Updated?.Invoke(this);
        }

        IEnumerator<InventorySlot> IEnumerable<InventorySlot>.GetEnumerator() {
            for (int i = 0; i < this.NumSlots; i++) {
                yield return _slots[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return ((IEnumerable<InventorySlot>)this).GetEnumerator();
        }

        public InventorySlot this[int index] {
            get {
                // checked against NumSlots rather than the list count, so stale slots beyond the
                // current state throw.
                if (index < 0 || index >= this.NumSlots)
                {
                    throw new System.IndexOutOfRangeException("Index " + index + " is out of range (max is "+this.NumSlots+")");
                }

                return _slots[index];
            }
        }
    }
}
