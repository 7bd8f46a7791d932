/*
 * Maps a language code and a font category to a TextMeshPro font asset or its outlined material,
 * stored in a ScriptableObject created from the editor menu. FontAssets scans its Languages array
 * for the first entry whose code matches by exact string equality, then that LanguageFonts entry
 * scans its CategoryFonts for the first matching category. A missing language or category yields
 * null, so callers must handle a null font or material.
 */
using TMPro;

using UnityEngine;

namespace GalroLio.Assets
{
    [System.Serializable]
    public struct LanguageFonts
    {
        public string LanguageCode;
        public CategoryFont[] CategoryFonts;

        public TMP_FontAsset GetFont(FontCategories category)
        {
            // Linear scan where the first match wins, so with duplicate categories the earlier
            // entry hides the later one.
            for (int i = 0; i < CategoryFonts.Length; ++i)
            {
                if (CategoryFonts[i].Category == category)
                {
                    return CategoryFonts[i].Font;
                }
            }

            return null;
        }

        public Material GetOutlinedMaterial(FontCategories category)
        {
			for (int i = 0; i < CategoryFonts.Length; ++i)
			{
				if (CategoryFonts[i].Category == category)
				{
					return CategoryFonts[i].FontMaterialOutlined;
				}
			}

			return null;
		}
    }

	[CreateAssetMenu(menuName = "GalroLio/FontAssets", fileName = "FontAssets")]
	public class FontAssets : ScriptableObject
	{
		[SerializeField]
		LanguageFonts[] Languages;

		public TMP_FontAsset GetFont(string languageCode, FontCategories category)
		{
			for (int i = 0; i < Languages.Length; ++i)
			{
				// Only the first language entry with this code is consulted; if it lacks the
				// category, null comes back even when a later entry with the same code has it.
				if (Languages[i].LanguageCode == languageCode)
				{
					return Languages[i].GetFont(category);
				}
			}

			return null;
		}

		public Material GetOutlinedMaterial(string languageCode, FontCategories category)
		{
			for (int i = 0; i < Languages.Length; ++i)
			{
				if (Languages[i].LanguageCode == languageCode)
				{
					return Languages[i].GetOutlinedMaterial(category);
				}
			}

			return null;
		}
	}
}
