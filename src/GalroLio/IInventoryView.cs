/*
 * Contract for views that show an inventory. A view is initialized with a session, given the
 * inventory to show, and told about the motion of single slots.
 */
using FlatBuffers;
using GalroLio.Assets;
using GalroLio.Utilities;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Interface for performing visual inventory updates
    /// </summary>
    public interface IInventoryView
    {
        public void Initialize(SessionManager session);
        
        public void SetInventoryView(Inventory inventory);
        
        public void SetSlotMotion(int slotIndex, byte direction, float duration, float startTime);
    }
}
