using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// A request for a product image: the product model with the parts its tags select, its colour
    /// variant, turned and scaled to fit the frame.
    /// </summary>
    public class DynamicProductVisualizationImage
    {
        public readonly ProductVisualization Prefab;
        public readonly string[] Tags;
        public readonly int ColorVariance;
        public readonly Quaternion Rotation;
        public readonly float Scale;

        public DynamicProductVisualizationImage(ProductVisualization prefab, string[] tags, int colorVariance, Quaternion rotation, float scale)
        {
            Prefab = prefab;
            Tags = tags;
            ColorVariance = colorVariance;
            Rotation = rotation;
            Scale = scale;
        }
    }
}
