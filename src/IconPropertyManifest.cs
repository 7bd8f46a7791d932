/*
 * Serializable references to an icon asset and to a text-sprite asset and its entry.
 */
using System;
using UnityEngine;

[Serializable]
public struct IconPropertyManifest
{
    public string IconAssetID;
    public string TextSpriteAssetID;
    public string TextSpriteEntry;
}
