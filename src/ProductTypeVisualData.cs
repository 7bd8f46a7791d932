using GalroLio;
using UnityEngine;

/// <summary>
/// How one product type looks: the model and icon of each form factor, the colour palettes to
/// choose from, and how the model is turned and scaled for its rendered image. Form factor and
/// colour are chosen by their index in these arrays.
/// </summary>
[System.Serializable]
public class ProductTypeVisualData
{
    /// <summary>
    /// The product type's ProductAssetID.
    /// </summary>
    public string AssetID;
    public FormFactorEntry[] FormFactors;
    public ProductColorEntry[] ProductColors;
    public Quaternion Rotation;
    public float InverseScale;
}
