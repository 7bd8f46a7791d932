/*
 * Defines serializable game data records (materials, crafters, modules, product types, features,
 * categories, sampling data types and research projects) and a GameDB that holds each set in a
 * DataDict keyed by ushort. Records point to each other directly by object: a Module refers to its
 * CraftingMaterial and ModuleCategory, and a ResearchProject to the ProductTypes and Modules it
 * unlocks. Each record also carries its own numeric ID. The behaviour present is ToString
 * formatting, module sort order, a mandatory-feature check, a per-piece price and two research
 * prerequisite helpers.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace GalroLio.Assets {
    /// <summary>
    /// Holds the loaded data tables side by side with the Manifest and Assets. Nothing here fills
    /// or links them.
    /// </summary>
    public class GameDB {
        public GameDataManifest Manifest;

        public AssetCollection Assets;

        public DataDict<ushort, CraftingMaterial> Materials;
        public DataDict<ushort, Crafter> Crafters;
        public DataDict<ushort, Module> Modules;
        public DataDict<ushort, ProductType> ProductTypes;
        public DataDict<ushort, Feature> Features;

        public DataDict<ushort, ModuleCategory> ModuleCategories;
        public DataDict<ushort, BuildableCategory> BuildableCategories;

        public DataDict<ushort, Module> MaterialModules;

        public DataDict<ushort, SamplingDataType> SamplingDataTypes;

        public DataDict<ushort, ResearchProject> ResearchProjects;
    }
    
    /// <summary>
    /// Value type of ProductType.Cases, pairing a Module with a set of Coordinate2 grid fields.
    /// </summary>
    [Serializable]
    public class ProductTypeCase {
        public Module CaseModule;
        public Coordinate2[] BlockingFields;
    }

    [Serializable]
    public class ProductType {
        public string Name;
        public string ProductAssetID;
        [TextArea]
        public string Description;
        public Sprite Icon;
        
        public string SpriteSheet;
        public string SpriteSheetEntry;
        
        public ushort ID;
        public FeatureValue[] Features;
        public FeatureValue[] Drawbacks;
        public byte MarketTier;
        public int RequiredDiscoveryPoints;
        
        /// <summary>
        /// Unity's serializer does not store Dictionary fields, so Cases has to be filled at
        /// runtime. HideInInspector keeps it out of the inspector.
        /// </summary>
        [HideInInspector]
        public Dictionary<ushort, ProductTypeCase> Cases;
        
        public Feature[] MandatoryFeatures;
        public Coordinate2[] GridFields;

        public override string ToString() {
            return $"{Name}({ID})";
        }

        /// <summary>
        /// Matches by ID rather than by reference, so a separate Feature instance with the same ID
        /// still counts as mandatory. It is a linear scan over MandatoryFeatures.
        /// </summary>
        public bool IsFeatureMandatory(Feature feature) {
            for (int i = 0; i < MandatoryFeatures.Length; i++) {
                if (MandatoryFeatures[i].ID == feature.ID) {
                    return true;
                }
            }

            return false;
        }
    }
    

    [Serializable]
    public class Feature {
        public ushort ID;
        public string Name;
        [TextArea]
        public string Description;
        public ushort MainFeature;
        public FeatureType Type;

        public Sprite Symbol;
        
        public TMP_SpriteAsset SpriteSheet;
        public string SpriteSheetEntry;
        
        public bool IsDrawback;

        public override string ToString() {
            return $"{Name}({ID})";
        }
    }

    [Serializable]
    public struct FeatureValue {
        public Feature Feature;
        public sbyte Value;

        public override string ToString() {
            // Feature.ToString yields "Name(ID)", so a value of -2 prints as "Name(ID): -2".
            return $"{Feature.ToString()}: {Value}";
        }
    }
    
    [Serializable]
    public class Module : IComparable<Module> {
        public string Name;
        [TextArea]
        public string Description;
        public ushort ID;
        public Sprite Icon;
        public CraftingMaterial Material;
        public ushort OutputAmount; // per craft

        public float BaseMarketPrice;

        public float AssemblyTime; // seconds

        public int Tier;
        public MaterialAmount[] InputMaterials;
        public FeatureValue[] Features;
        public SamplingDataAmount[] SamplingDataYield;
        public ModuleCategory Category;
        public int OrderInCategory;

        public Coordinate2[] GridDimensions;

        public string[] Tags;
        
        /// <summary>
        /// Modules in the same ModuleCategory object order by OrderInCategory. Otherwise the
        /// categories' Order decides. For example, a module with category Order 1 and
        /// OrderInCategory 5 sorts before one with category Order 2 and OrderInCategory 0. Two
        /// distinct category objects with equal Order compare as 0.
        /// </summary>
        public int CompareTo(Module other) {
            if (Category == other.Category) {
                return OrderInCategory.CompareTo(other.OrderInCategory);
            }

            return Category.Order.CompareTo(other.Category.Order);
        }

        public override string ToString() {
            return $"{Name}({ID})";
        }
    }

    [Serializable]
    public class Crafter {
        public ushort CrafterID;
        public string Name;
        public TMP_SpriteAsset SpriteSheet;
        public string SpriteSheetEntry;
    }

    [Serializable]
    public class ModuleCategory {
        public uint ID;
        public string Name;
        [TextArea]
        public string Description;
        public int Order;

        public Sprite Icon;
    }

    [Serializable]
    public class BuildableCategory {
        public uint ID;
        public string Name;
        public int Order;
        public Sprite Icon;
    }
    
    [Serializable]
    public class CraftingMaterial {
        public string Name;
        public Crafter[] Crafters; // Doubles as SpriteSheets
        public float[] CraftingTimes; // Seconds, stackSize per
        public Sprite Icon;
        public byte SizeType; // Meaning currently unknown
        public byte StackSize;
        public ushort StackBuyPrice; // Price for a stack of the material. per piece, the price is stackBuyPrice / stackSize
        public ushort ID;

        public MaterialType Category;

        public GameObject Model;
        
        public TMP_SpriteAsset SpriteSheet;
        public string SpriteSheetEntry;
        

        /// <summary>
        /// The float cast avoids integer division. A StackBuyPrice of 100 with a StackSize of 8
        /// gives 12.5, not 12. With a StackSize of 0 the float division yields Infinity, or NaN
        /// when the price is also 0.
        /// </summary>
        public float SinglePiecePrice => (float)StackBuyPrice / StackSize;
        
        public override string ToString() {
            return $"{Name}({ID})";
        }
    }

    [Serializable]
    public struct MaterialAmount {
        public CraftingMaterial Material;
        public uint Amount;

        public MaterialAmount(CraftingMaterial material, uint amount) {
            Material = material;
            Amount = amount;
        }

        public override string ToString() {
            // Prints as "3x Name(ID)" for an Amount of 3, using CraftingMaterial.ToString.
            return $"{Amount}x {Material.ToString()}";
        }
    }
    
    

    [Serializable]
    public class SamplingDataType {
        public ushort ID;
        public string Name;
        public Sprite Icon;
        public TMP_SpriteAsset SpriteSheet;
        public string SpriteSheetEntry;
    }

    [Serializable]
    public class ResearchProject {
        public ushort ID;
        public string Name;
        [TextArea]
        public string Description;
        public int Tier;
        public Sprite Icon;
        public ProductType[] UnlocksProductTypes;
        public uint[] UnlocksBuildables;
        public Module[] UnlocksModules;
        public ResearchProject[] RequiredProjects;
        public SamplingDataAmount[] RequiredData;
        public ushort DiscoveryPoints;

        /// <summary>
        /// True when any entry in RequiredProjects has this project's own ID, meaning the project
        /// lists itself as a prerequisite. The comparison is by ID, not by reference.
        /// </summary>
        public bool RequiresItself {
            get {
                for (int i = 0; i < RequiredProjects.Length; i++) {
                    if (RequiredProjects[i].ID == ID) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Sums Amount across every RequiredData entry, so amounts of 10 and 25 give 35. In C#'s
        /// default unchecked context a uint sum past its maximum wraps around instead of throwing.
        /// An empty array returns 0.
        /// </summary>
        public uint TotalDataAmountRequired {
            get {
                uint amount = 0;
                for(int i = 0; i < RequiredData.Length; i++) {
                    amount += RequiredData[i].Amount;
                }

                return amount;
            }
        }
    }
}
