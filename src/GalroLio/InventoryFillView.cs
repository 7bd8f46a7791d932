/*
 * Maps the number of non-empty slots to the number of active fill indicators, scaled by indicators
 * per slot and rounded up.
 */
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// a version of the inventory view to be used with UI like input/output displays on belts.
    /// </summary>
    public class InventoryFillView : MonoBehaviour, IInventoryView
    {
        public GameObject[] FillIndicators;
        
        void IInventoryView.Initialize(SessionManager session) {
        }

        void IInventoryView.SetInventoryView(Inventory inv) 
        {
            var slots = inv.NumSlots;
            var filled = 0;
            for (int i = 0; i < inv.NumSlots; i++)
            {
                if(!inv[i].Data.IsEmpty)
                    filled++;
            }
            
            var cell = FillIndicators.Length / (float)slots;

            // for example 10 indicators and 4 slots give cell 2.5; with 1 filled slot, ceil(2.5)
            // turns on 3 indicators.
            var activeCount = Mathf.CeilToInt(filled * cell);
            for (int i = 0; i < FillIndicators.Length; i++)
            {
                FillIndicators[i].SetActive(i < activeCount);
            }
        }
        
        void IInventoryView.SetSlotMotion(int slotIndex, byte direction, float duration, float startTime)
        {
        }
    }
}
