using System;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Serializable object-translation of the Category Data Asset-Files.
/// </summary>
[Serializable]
public struct BuildableCategoryManifest
{
    /// <summary>
    /// Sort position of the category among the others.
    /// </summary>
    public int Order;
    public string Name;
    public string IconAssetID;
}
