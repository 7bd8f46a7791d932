/*
 * Shows an assembly inventory as spawned item models: inventory slot 0 goes to ProductSlot, and
 * later slots fill InputSlots in order. An input position is used up only when a model was
 * actually spawned. Each refresh first recycles the previous models, and slot motion is ignored.
 */
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio {
    public class InventoryAssemblyView : MonoBehaviour, IInventoryView {
        public Transform ProductSlot;
        public Transform[] InputSlots;

        private SessionManager _session;

        void IInventoryView.Initialize(SessionManager session) {
            _session = session;
        }

        void IInventoryView.SetInventoryView(Inventory inv) {
            Clear();

            int inputSlot = 0;
            for (int i = 0; i < inv.NumSlots; i++) {
                InventorySlotData slotData = inv[i].Data;
                Transform parentTransform = ProductSlot;
                // when InputSlots has no transform at the current input position, the remaining
                // slots are skipped.
                if (i != 0 && !InputSlots.TryGet(inputSlot, out parentTransform)) {
                    break;
                }

                GameObject itemModel = InventorySlotHelper.SpawnModel(slotData, parentTransform, _session, false);
                // for example slots [product, nothing spawned, A, B] put A in InputSlots[0] and B
                // in InputSlots[1], because a null model does not advance inputSlot.
                if (itemModel != null && i > 0) {
                    inputSlot++;
                }
            }
        }
        
        public void Clear()
        {
            Clear(InputSlots);
            Clear(ProductSlot);
        }

        public void Clear(Transform[] slots)
        {
            for(int i = 0; i < slots.Length; i++)
            {
                Clear(slots[i]);
            }
        }

        public void Clear(Transform slot)
        {
            if (slot != null && slot.childCount > 0)
            {
                // only the first child is recycled, so each slot transform is expected to hold at
                // most one model.
                Transform model = slot.GetChild(0);
                if (model != null)
                {
                    model.gameObject.Recycle();
                }
            }
        }

        void IInventoryView.SetSlotMotion(int slotIndex, byte direction, float duration, float startTime) {
        }
    }
}
