/*
 * Two-valued enum that tells base materials (0) apart from modules (1).
 */
namespace GalroLio.Assets
{
    public enum MaterialType
    {
        BaseMaterial = 0,
        Module = 1,
    }
}
