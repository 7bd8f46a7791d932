/*
 * Serializable description of an AI environment with a numeric ID, a display name and an icon.
 */
using System;
using UnityEngine;

namespace GalroLio.GUI
{
    [Serializable]
    public struct AIEnvironment
    {
        public uint ID;
        public string Name;
        public Sprite Icon;
    }
}
