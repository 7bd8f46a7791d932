/*
 * Serializable pair of a feature id and the signed byte value it takes.
 */
using System;
using UnityEngine;

[Serializable]
public struct FeatureValueManifest
{
    public ushort FeatureID;
    public sbyte Value;
}
