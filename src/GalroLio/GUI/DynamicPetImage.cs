using GalroLio.Assets;

namespace GalroLio.GUI
{
    /// <summary>
    /// A request for a pet portrait: the pet's model, found by asset name in the asset collection.
    /// </summary>
    public class DynamicPetImage
    {
        public GameDB GameDB;
        public AssetCollection AssetCollection;
        public string AssetName;
    }
}
