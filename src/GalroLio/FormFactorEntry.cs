/*
 * Serializable form-factor record holding a localization ID for its name, a product visualization
 * prefab and an icon sprite.
 */
using System;
using GalroLio.Assets;
using UnityEngine;
using UnityEngine.Serialization;
using Material = UnityEngine.Material;

namespace GalroLio
{
    [Serializable]
    public struct FormFactorEntry
    {
        public string Name_LocaID;
        public ProductVisualization ModelPrefab;
        public Sprite Icon;
    }
}
