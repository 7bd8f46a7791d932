using System;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Serializable Blueprint for Conveyor-Structures.
/// </summary>
[Serializable]
public struct ConveyorPropertyManifest
{
    /// <summary>
    /// Flags for the kind of conveyor a structure is.
    /// </summary>
    public bool IsConveyor;
    public bool IsRollerband;
    public bool IsOverhead;
}
