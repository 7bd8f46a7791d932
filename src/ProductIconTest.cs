/*
 * Renders a product icon into a UI Image on demand. RenderIcon puts the prefab, tags, color
 * variance, rotation and bounds scale into one request for the product icon generator named in
 * AssetDB's image settings, then assigns the resulting sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using GalroLio;
using GalroLio.GUI;

public class ProductIconTest : MonoBehaviour
{
    public Image Output = null;
    public GameAssetDB AssetDB = null;
    public ProductVisualization _prefab = null;
    public Quaternion _rotation;
    public string[] _tags;
    public int _colorVariance;
    public float _boundsScale = 1.0f;

    public void RenderIcon()
    {
        var request = new DynamicProductVisualizationImage(_prefab, _tags, _colorVariance, _rotation, _boundsScale);

        var generator = DynamicImageGenerator.GetGenerator(AssetDB.DynamicImageSettings.ProductIconGenerator);
        Output.sprite = generator.GetImage(request);
    }
}
