using System;
using UnityEngine;

/// <summary>
/// Serializable Blueprint for IO of World-Structures.
/// </summary>
[Serializable]
public struct InventoryPropertyManifest
{
    public byte SlotType;
    /// <summary>
    /// A byte limits a structure to 255 slots.
    /// </summary>
    public byte NumberOfSlots;
    public bool IsLogistic;
}
