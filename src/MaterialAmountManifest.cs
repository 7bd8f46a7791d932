/*
 * Serializable pairing of a material id with an amount; both are unsigned 16-bit.
 */
using System;
using UnityEngine;

[Serializable]
public struct MaterialAmountManifest
{
    public ushort MaterialID;
    public ushort Amount;
}
