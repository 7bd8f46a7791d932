using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// A request for a character portrait: the look, the background behind it and the pose it is
    /// drawn in.
    /// </summary>
    public class DynamicCharacterImage
    {
        public GameAssetDB AssetDB;
        public uint Model;
        public ushort SkinColor;
        public ushort HairColor;
        public ushort ClothingPalette;
        public ushort[] LookPartIds;
        public GameObject BackgroundPrefab;
        /// <summary>
        /// The animation state the character holds, at this normalized time of it.
        /// </summary>
        public string AnimationName;
        public float AnimationTime;
    }
}
