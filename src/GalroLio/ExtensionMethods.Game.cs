using GalroLio.Assets;

namespace GalroLio
{
    /// <summary>
    /// The extension methods that depend on game types, apart from the general ones.
    /// </summary>
    public static partial class ExtensionMethods
    {
        /// <summary>
        /// A time in seconds, as the date of the day it falls on.
        /// </summary>
        public static string ToDateString(this float seconds, GameTimeManager gameTime)
        {
            return gameTime.SecondsToDay(seconds).ToDateString();
        }

        /// <summary>
        /// The tooltip AssetUtility makes for missing materials.
        /// </summary>
        public static string GetMissingMaterialsBubbleTooltip(this CraftingMaterial[] missingMaterials)
        {
            return AssetUtility.GetMissingMaterialsBubbleTooltip(missingMaterials);
        }
    }
}
