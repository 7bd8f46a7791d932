/*
 * Defines the font categories and a serializable record that binds one category to a TextMesh Pro
 * font asset and an outlined material.
 */
using System;
using TMPro;
using UnityEngine;

namespace GalroLio.Assets
{
    public enum FontCategories
    {
        Title = 0,
        RunningText = 1,
    }

    [Serializable]
    public struct CategoryFont
    {
        public FontCategories Category;
        public TMP_FontAsset Font;
        public Material FontMaterialOutlined;
    }
}
