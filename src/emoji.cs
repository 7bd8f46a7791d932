/*
 * Serializable mapping from an emoji code to a sprite name.
 */
using System;
using UnityEngine;

[Serializable]
public struct Emoji
{
    public string Code;
    public string SpriteName;
}
