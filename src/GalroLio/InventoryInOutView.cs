/*
 * Shows an inventory on two sets of scene anchors. Slots that accept items fill InputSlots in
 * order, and all other slots fill OutputSlots. Each refresh first recycles the first child of
 * every anchor. It then spawns one model per slot through InventorySlotHelper.SpawnModel, using
 * the session stored by Initialize. Empty output slots that require a material get a holographic
 * look from HoloMaterial. Slot motion requests are ignored.
 */
using UnityEngine;
using GalroLio.Utilities;

namespace GalroLio 
{
    public class InventoryInOutView : MonoBehaviour, IInventoryView
    {
        public Transform[] InputSlots;
        public Transform[] OutputSlots;
        public Material HoloMaterial;

        private SessionManager _session;

        void IInventoryView.Initialize(SessionManager session)
        {
            _session = session;
        }

        #region IInventoryView implementation

        /// <summary>
        /// Slots are assigned in index order, and a slot beyond its group's anchor count gets no
        /// model. For example, slots [put, take, put] with one input anchor give slot 0 →
        /// InputSlots[0] and slot 1 → OutputSlots[0], while slot 2 is skipped.
        /// </summary>
        void IInventoryView.SetInventoryView(Inventory inv) 
        {
            Clear();
            int firstInSlotIndex = 0;
            int firstOutSlotIndex = 0;
            for(int i = 0; i < inv.NumSlots; ++i)
            {
                InventorySlotData data = inv[i].Data;
                Transform slotTransform;
                if (inv[i].Data.CanPut)
                {
                    if (firstInSlotIndex >= InputSlots.Length)
                    {
                        continue;
                    }
                    slotTransform = InputSlots[firstInSlotIndex];
                    ++firstInSlotIndex;
                }
                else
                {
                    if (firstOutSlotIndex >= OutputSlots.Length)
                    {
                        continue;
                    }
                    slotTransform = OutputSlots[firstOutSlotIndex];
                    ++firstOutSlotIndex;
                }
                
                // The last argument is true only for output slots, so an empty output slot can
                // still show the model of its required material.
                GameObject model = InventorySlotHelper.SpawnModel(data, slotTransform, _session, !inv[i].Data.CanPut);
                
                // SpawnModel returns a model for an empty slot only through that required-material
                // path, so only such placeholders are tinted.
                if(data.IsEmpty && model != null && HoloMaterial != null)
                {
                    Renderer renderer = model.GetComponentInChildren<Renderer> ();
                    // Renderer.materials returns a copy of the array, so a new array has to be
                    // filled and assigned back for the change to take effect.
                    Material[] materials = new Material[renderer.materials.Length];
                    for (int mat = 0; mat < renderer.materials.Length; mat++) 
                    {
                        materials [mat] = HoloMaterial;
                    }
                    
                    renderer.materials = materials;
                }
            }
        }
        
        void IInventoryView.SetSlotMotion(int slotIndex, byte direction, float duration, float startTime)
        {
            // no views animation yet, only in and out or third main inventory view, the queue one
        }

        #endregion

        public void Clear()
        {
            Clear(InputSlots);
            Clear(OutputSlots);
        }

        /// <summary>
        /// Only the first child of each anchor is recycled, and null anchors are skipped.
        /// </summary>
        public void Clear(Transform[] slots) 
        {
            for(int i = 0; i < slots.Length; i++) 
            {
                if(slots[i] != null && slots[i].childCount > 0) 
                {
                    var t = slots[i].GetChild(0);
                    if(t != null) 
                    {
                        t.gameObject.Recycle ();
                    }
                }
            }
        }
    }
}
