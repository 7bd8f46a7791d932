/*
 * Shows an inventory packed onto the front anchors, with non-empty slots placed on consecutive
 * anchors and no gaps. Initialize stores the session and initializes a
 * FacilityFloorColorFontChanger on the same object when one is present. Each refresh recycles the
 * anchors' first children before spawning again.
 */
using System;
using UnityEngine;
using GalroLio;
using GalroLio.Utilities;

public class InventoryPackedContentView : MonoBehaviour, IInventoryView
{
    public Transform[] Slots;


    private SessionManager _session;

    
    public void Initialize(SessionManager session)
    {
        _session = session;
        var colorChanger = GetComponent<FacilityFloorColorFontChanger>();
        if (colorChanger != null)
        {
            colorChanger.Initialize();
        }
    }

    void IInventoryView.SetInventoryView(Inventory inv)
    {
        Clear();

        // Iterates over inventory indices capped at the anchor count, so any inventory slots
        // beyond that count are not shown.
        var numSlots = System.Math.Min(inv.NumSlots, Slots.Length);
        var skipped = 0;
        for (int i = 0; i < numSlots; ++i)
        {
            InventorySlotData data = inv[i].Data;
            // Uses the anchor the next non-empty slot would take, and empty slots spawn nothing
            // without showRequiredMaterial. For example, slots [A, empty, B] put A on anchor 0 and
            // B on anchor 1.
            InventorySlotHelper.SpawnModel(data, Slots[skipped], _session);
            
            if (!data.IsEmpty)
            {
                ++skipped;
            }
        }
    }

    void IInventoryView.SetSlotMotion(int slotIndex, byte direction, float duration, float startTime)
    {
        // no animations for these views yet
    }

    public void Clear()
    {
        for (int i = 0; i < Slots.Length; i++)
        {
            if(Slots[i] != null && Slots[i].childCount > 0)
            {
                var t = Slots[i].GetChild(0);
                if(t != null)
                {
                    t.gameObject.Recycle();
                }
            }
        }
    }
}
