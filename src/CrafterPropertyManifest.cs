using System;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Serializable Blueprint for Crafter-Structures.
/// </summary>

[Serializable]
public struct CrafterPropertyManifest
{
    public ModuleCraftingDuration[] PossibleModules;
    /// <summary>
    /// Time needed to switch between crafting modules.
    /// </summary>
    public float SwitchingDuration;
}
