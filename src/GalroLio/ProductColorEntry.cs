/*
 * Serializable named product color made of a localization ID and its palette colors.
 */
using System;
using UnityEngine;

namespace GalroLio
{
    [Serializable]
    public struct ProductColorEntry
    {
        public string Name_LocaID;
        public Color[] PaletteColors;
    }
}
