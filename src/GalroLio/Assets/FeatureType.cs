/*
 * Two-valued enum that marks a feature as additive (0) or binary (1).
 */
namespace GalroLio.Assets
{
    public enum FeatureType
    {
        Additive = 0,
        Binary = 1,
    }
}
