using GalroLio.Assets;
using TMPro;
using UnityEngine;

namespace Utilities.Localization
{
    /// <summary>
    /// Fonts by language, from the FontAssets asset in Resources (loaded on first use). Without
    /// that asset, or for a language or category it does not list, there is no font (null).
    /// </summary>
    public static class FontManager
    {
        private const string FONT_ASSETS_RESOURCE = "FontAssets";

        private static FontAssets _fontAssets;

        public static TMP_FontAsset GetFont(string language, FontCategories category)
        {
            FontAssets fontAssets = GetFontAssets();
            return fontAssets == null ? null : fontAssets.GetFont(language, category);
        }

        public static Material GetOutlinedMaterial(string language, FontCategories category)
        {
            FontAssets fontAssets = GetFontAssets();
            return fontAssets == null ? null : fontAssets.GetOutlinedMaterial(language, category);
        }

        private static FontAssets GetFontAssets()
        {
            if (_fontAssets == null)
            {
                _fontAssets = Resources.Load<FontAssets>(FONT_ASSETS_RESOURCE);
            }

            return _fontAssets;
        }
    }
}
