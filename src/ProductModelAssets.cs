using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The visual data of every product type, found by the product type's asset ID.
/// </summary>
[CreateAssetMenu(menuName = "AssetDB/Product Model Assets", fileName = "new ProductModelAssets")]
public class ProductModelAssets : ScriptableObject
{
    public List<ProductTypeVisualData> Products;

    /// <summary>
    /// Linear search by AssetID; returns null when no entry matches.
    /// </summary>
    public ProductTypeVisualData Find(string assetID)
    {
        for (int i = 0; i < Products.Count; ++i)
        {
            if (Products[i].AssetID == assetID)
                return Products[i];
        }
        return null;
    }
}
