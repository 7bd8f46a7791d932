/*
 * Serializable description of one character look part: its label, type, slot and tags.
 */
using System;
using UnityEngine;

[Serializable]
public struct CharacterLookPartManifest
{
    public string Label;
    public byte CharacterType;
    public byte LookSlot;
    public string[] Tags;
}
