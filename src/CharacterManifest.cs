/*
 * Serializable character entry that pairs a label with a gender byte.
 */
using System;
using UnityEngine;

[Serializable]
public struct CharacterManifest
{
    public string Label;
    public byte Gender;
}
