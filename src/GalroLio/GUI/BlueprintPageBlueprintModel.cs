/*
 * Holds an immutable snapshot of a product blueprint and its market figures. It adds checks over
 * its modules and features, plus a FeatureState struct that pairs a blueprint's value for a
 * feature with the product type's value. The checks only read the arrays passed to the
 * constructor, so those arrays must be non-null before any check is called.
 */
using UnityEngine;
using engineflats;
using GalroLio.Assets;
using FeatureValue = GalroLio.Assets.FeatureValue;
using MaterialAmount = GalroLio.Assets.MaterialAmount;

namespace GalroLio.GUI
{
    [System.Serializable]
    public class BlueprintModel : IIDOwner
    {
        public readonly uint ID;
        public readonly string Name;
        public readonly uint OwnerCompnayID;
        public readonly ProductType Type;
        public readonly Sprite Icon;
        public readonly BlueprintDefinitionPhase Phase;
        public readonly ModuleOnGrid[] Modules;
        public readonly ProductTypeCase CaseModule;
        public readonly FeatureState[] Features;
        public readonly FeatureState[] Drawbacks;
        public readonly FeatureState[] RemainingFeatures;
        public readonly FeatureState[] RemainingDrawbacks;
        public readonly MaterialAmount[] Parts;
        public readonly string[] Tags;
        public readonly int FormFactor;
        public readonly int ColorVariance;
        public readonly ushort Price;
        public readonly float MarketAppeal;
        public readonly float MarketRating;
        public readonly ushort TotalSold;
        public readonly uint TotalRevenue;
        public readonly string ReleaseDate;
        public readonly byte MarketShare;
        public readonly float MinFeatureValue;

        public BlueprintModel(uint id, string name, uint ownerCompanyID, ProductType type, Sprite icon, BlueprintDefinitionPhase phase, ModuleOnGrid[] modules, ProductTypeCase caseModule, FeatureState[] features, FeatureState[] drawbacks, FeatureState[] remainingFeatures, FeatureState[] remainingDrawbacks, MaterialAmount[] parts, string[] tags, int formFactor, int colorVariance, ushort price, float marketAppeal, float marketRating, ushort totalSold, uint totalRevenue, string releaseDate, byte marketShare, float minFeatureValue)
        {
            this.ID = id;
            this.Name = name;
            this.OwnerCompnayID = ownerCompanyID;
            this.Type = type;
            this.Icon = icon;
            this.Phase = phase;
            this.Modules = modules;
            this.CaseModule = caseModule;
            this.Features = features;
            this.Drawbacks = drawbacks;
            this.RemainingFeatures = remainingFeatures;
            this.RemainingDrawbacks = remainingDrawbacks;
            this.Parts = parts;
            this.Price = price;
            this.MarketAppeal = marketAppeal;
            this.MarketRating = marketRating;
            this.TotalSold = totalSold;
            this.TotalRevenue = totalRevenue;
            this.ReleaseDate = releaseDate;
            this.MarketShare = marketShare;
            this.Tags = tags;
            this.FormFactor = formFactor;
            this.ColorVariance = colorVariance;
            this.MinFeatureValue = minFeatureValue;
        }

        uint IIDOwner.GetID()
        {
            return this.ID;
        }

        /// <summary>
        /// Sums AssemblyTime over all placed modules and returns 0 when there are no modules; for
        /// example, modules of 2.5 and 4 give 6.5.
        /// </summary>
        public float GetAssemblyTime()
        {
            float assemblyTime = 0;
            for (int i = 0; i < Modules.Length; i++)
            {
                assemblyTime += Modules[i].Module.AssemblyTime;
            }

            return assemblyTime;
        }

        /// <summary>
        /// Every mandatory feature of the product type must appear in Features with a blueprint
        /// value above zero, matched by feature ID. If Type has no mandatory features, the result
        /// is true. For example, with mandatory IDs 1 and 3 and features {1:2, 3:0}, feature 3 is
        /// found but its value is 0, so the result is false.
        /// </summary>
        public bool FullfillsMandatoryFeatures()
        {
            for (int i = 0; i < Type.MandatoryFeatures.Length; i++)
            {
                bool foundFeature = false;
                for (int f = 0; f < Features.Length; f++)
                {
                    if (Features[f].Feature.ID == Type.MandatoryFeatures[i].ID && Features[f].BlueprintValue > 0)
                    {
                        foundFeature = true;
                        break;
                    }
                }

                if (!foundFeature)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Only Features is scanned; Drawbacks and the remaining arrays are not checked. An empty
        /// Features array yields true.
        /// </summary>
        public bool HasNoNegativeFeatures()
        {
            for (int f = 0; f < Features.Length; f++)
            {
                if (Features[f].BlueprintValue < 0)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public struct FeatureState
    {
        public Feature Feature;
        public sbyte BlueprintValue;
        public sbyte ProductTypeValue;

        public FeatureState(FeatureValue? blueprintValue, FeatureValue? productTypeValue)
        {
            // When there is no blueprint value, the feature identity comes from the product type
            // value, so at least one of the two arguments must be non-null.
            Feature = blueprintValue == null ? productTypeValue.Value.Feature : blueprintValue.Value.Feature;
            // A missing blueprint value counts as 0.
            BlueprintValue = blueprintValue == null ? (sbyte)0 : blueprintValue.Value.Value;
            // A missing product type value becomes -1, so any blueprint value of 0 or more counts
            // as above it. For example, blueprint 2 against no product value gives -1 and
            // AboveProductValue is true.
            ProductTypeValue = (sbyte)(productTypeValue == null ? -1 : productTypeValue.Value.Value);
        }

        public bool BelowProductValue => BlueprintValue < ProductTypeValue;
        public bool AboveProductValue => BlueprintValue > ProductTypeValue;
        /// <summary>
        /// Below and Above are strict comparisons, so WithinRange is true only when both values are
        /// equal; for example, 3 against 3 is within range, while 3 against 4 is below.
        /// </summary>
        public bool WithinRange => !BelowProductValue && !AboveProductValue;
    }
}
