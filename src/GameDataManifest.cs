/*
 * Holds the game data definitions deserialized from JSON: materials, product types, modules and
 * product features, object property tables, research data types, development projects, module
 * categories and tuning values. Each table is a dictionary keyed by integer ID. Newtonsoft.Json
 * fills the public fields whose names match JSON properties, by default case-insensitively, and
 * leaves fields with no matching property null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

[System.Serializable]
public class GameDataManifest
{
    //------------------------------------------------
    // only material manifests
    public Dictionary<int, MaterialManifest> Materials;

    //------------------------------------------------
    // product specific manifests
    public Dictionary<int, ProductTypeManifest> ProductTypes;
    public Dictionary<int, ModuleManifest> Modules;
    public Dictionary<int, ProductFeature> ProductFeatures;


    //------------------------------------------------
    // object specific manifests
    public Dictionary<int, ObjectTypeManifest> ObjectTypes;
    public Dictionary<int, CrafterPropertyManifest> CrafterProperties;
    public Dictionary<int, ObjectLookPropertyManifest> ObjectLookProperties;
    public Dictionary<int, IconPropertyManifest> IconProperties;
    public Dictionary<int, MovablePropertyManifest> MovableProperties;
    public Dictionary<int, RecurringCostPropertyManifest> RecurringCostProperties;
    public Dictionary<int, BuildableCategoryManifest> BuildableCategories;
    public Dictionary<int, BuildablePropertyManifest> BuildableProperties;
    public Dictionary<int, StoragePropertyManifest> StorageProperties;
    public Dictionary<int, InventoryPropertyManifest> InventoryProperties;
    public Dictionary<int, StaticDimensionPropertyManifest> StaticDimensionProperties;
    public Dictionary<int, DrivingPropertyManifest> DrivingProperties;
    /// <summary>
    /// JSON is matched on the field name ResearchDataTypes, not on the element type
    /// SamplingDataTypeManifest.
    /// </summary>
    public Dictionary<int, SamplingDataTypeManifest> ResearchDataTypes;
    public Dictionary<int, ResearchProjectManifest> DevelopmentProjects;
    public Dictionary<int, ConveyorPropertyManifest> ConveyorProperties;
    public Dictionary<int, LogisticsWorplacePropertyManifest> LogisticsWorkplaceProperties;

    //------------------------------------------------
    // other manifests
    public Dictionary<int, ModuleCategoryManifest> ModuleCategories;
    public Tuning TuningValues;


    //------------------------------------------------
    // internal
    public GameDataManifest()
    {

    }

    /// <summary>
    /// JSON text that is the literal null yields null, and malformed JSON throws a
    /// JsonReaderException.
    /// </summary>
    public static GameDataManifest Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<GameDataManifest>(json);
    }
}
