/*
 * Holds one ScriptableObject's references to four asset lists: sprites, text sprite sheets, models
 * and cursors.
 */
using TMPro;
using UnityEngine;

namespace GalroLio.Assets
{
    [CreateAssetMenu(menuName = "AssetDB/Asset Collection", fileName = "AssetCollection")]
    public class AssetCollection : ScriptableObject
    {
        public SpriteAssetList Sprites;
        public TextSpriteAssetList TextSpriteSheets;
        public ModelAssetList Models;
        public CursorAssetList Cursors;
    }

    
}
