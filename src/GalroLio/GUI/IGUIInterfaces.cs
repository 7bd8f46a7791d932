/*
 * Declares small GUI contracts: a generic filter predicate, an inventory that backs a grid of
 * slots, overlays told when a slot is set or hovered, closeable windows, filterable views, ID
 * owners and a way to show a related info item.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine.EventSystems;
using DarkTonic.MasterAudio;
using GalroLio.Backend;
using GalroLio.Utilities;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using GalroLio.Assets;
using GalroLio.Backend;

namespace GalroLio.GUI
{
    /// <summary>
    /// Returns true for a subject that passes the filter; what a false result leads to is left to
    /// the IGUIFilterable implementer.
    /// </summary>
    public delegate bool FilterMethod<T>(T filteredSubject);

    /// <summary>
    /// Interface to have an IGUIInventory to persist and get sprite or tooltip at provided index
    /// </summary>
    public interface IInventory
    {
        /// <summary>
        /// Each per-slot method below takes a slot index, and this method gives the number of
        /// slots.
        /// </summary>
        public int GetNumSlots();
        public InventorySlotData GetData(int slotIndex);
        public string GetTooltip(int slotIndex);
        public Sprite GetSprite(int slotIndex);
        public void HandleClick(int slotIndex, PointerEventData ped);
        public void HandleBeginDrag(int slotIndex, PointerEventData ped);
        public void HandleEndDrag(int slotIndex, PointerEventData ped);
        public void HandleDrop(int slotIndex, PointerEventData ped);
    }

    public interface IInventorySlotOverlay
    {
        /// <summary>
        /// Hands over the slot object together with the inventory and index it shows, so the
        /// overlay can query that slot's data itself.
        /// </summary>
        public void OnSlotSet(InventorySlot slotObject, IInventory inventory, int index);
        public void OnHoverChange(bool hovering);
    }

    public interface ICloseableWindow
    {
        public void Close();
    }

    public interface IGUIFilterable<T>
    {
        /// <summary>
        /// Called with the new predicate each time the filter changes.
        /// </summary>
        public void OnFilterChanged(FilterMethod<T> filterMethod);
    }

    public interface IIDOwner
    {
        public uint GetID();
    }

    public interface IInfoSelectionSetter
    {
        public void ShowRelatedItem(InfoItemIdentifier id);
    }
}
