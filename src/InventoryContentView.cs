/*
 * Spawns an item model for each inventory slot into the transform of the same index in Slots,
 * after recycling the previous models. Only as many slots are shown as both lists have.
 */
using GalroLio;
using GalroLio.Utilities;
using UnityEngine;

public class InventoryContentView : MonoBehaviour, IInventoryView {

    public Transform[] Slots;
    
    private SessionManager _session;

    public void Initialize(SessionManager session)
    {
        _session = session;

        // initialize font and color changer, if it exists
        FacilityFloorColorFontChanger fontAndColorChanger = GetComponent<FacilityFloorColorFontChanger>();
        if (fontAndColorChanger != null)
        {
            // the font and colour changer is optional and only initialized when present on this
            // object.
            fontAndColorChanger.Initialize();
        }
    }

    void IInventoryView.SetInventoryView(Inventory inv)
    {
        Clear();
        
        // inventory slots beyond Slots.Length are not shown, and extra transforms stay empty.
        for (int i = 0, max = System.Math.Min(inv.NumSlots, Slots.Length); i < max; i++)
        {
            InventorySlotData slot = inv[i].Data;
            InventorySlotHelper.SpawnModel(slot, Slots[i], _session, false);
        }
    }
    
    void IInventoryView.SetSlotMotion(int slotIndex, byte direction, float duration, float startTime)
    {
        
    }

    public void Clear()
    {
        for(int i = 0; i < Slots.Length; i++)
        {
            if(Slots[i] != null && Slots[i].childCount > 0)
            {
                // only the first child is recycled, so each slot transform is expected to hold at
                // most one model.
                var model = Slots[i].GetChild(0);
                if(model != null)
                {
                    model.gameObject.Recycle();
                }
            }
        }
    }
}
