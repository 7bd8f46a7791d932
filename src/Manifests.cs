/*
 * Serializable manifest records that describe game content: materials, module categories and
 * modules, product features and types, research projects, pets, sampling data, object properties
 * and tuning values. They point to each other through numeric IDs and asset ID strings, not
 * through object references. ObjectStates is the only record here not marked Serializable.
 */
using System;
using System.Collections.Generic;
using FlatBuffers;

[Serializable]
public struct MaterialManifest
{
    public string Name;
    public string IconAssetID;
    public string ModelAssetID;
    public string TextSpriteAssetID;
    public string TextSpriteEntry;
    /// <summary>
    /// SizeType and StackSize are single bytes, so each ranges from 0 to 255.
    /// </summary>
    public byte SizeType;
    public byte StackSize;
    /// <summary>
    /// As a ushort, the buy price of one stack can be at most 65535.
    /// </summary>
    public ushort StackBuyPrice;
}

[Serializable]
public struct ModuleCategoryManifest
{
    public string Name;
    public int Order;
    public string IconAssetID;
    public string Description;
}

[Serializable]
public struct ModuleCraftingDuration
{
    /// <summary>
    /// Pairs a float duration with the ushort ID of the module it applies to.
    /// </summary>
    public float Duration;
    public ushort ModuleID;
}

[Serializable]
public struct ModuleManifest
{
    public string Name;
    public string Description;
    public string IconAssetID;
    public MaterialAmountManifest[] InputMaterials;
    public ushort MaterialID;
    public ushort OutputAmount;
    public float BaseMarketPrice;
    public float AssemblyTime;
    public FeatureValueManifest[] Features;
    public SamplingDataYieldManifest[] ResearchDataYield;
    public ushort CategoryID;
    public int OrderInCategory;
    /// <summary>
    /// The grid dimensions are kept as a list of coordinates, not as one width and height.
    /// </summary>
    public Coordinate2[] GridDimensions;
    public string Tags;
}

[Serializable]
public struct MovablePropertyManifest
{
    public float Width;
    public float Height;
    public float Radius;
}

[Serializable]
public struct ObjectLookPropertyManifest
{
    public string ModelAssetID;
}

public struct ObjectStates
{
    public uint ObjectID;
    /// <summary>
    /// Maps ushort keys to raw byte buffers, one state per key, and leaves decoding each buffer to
    /// the reader.
    /// </summary>
    public Dictionary<ushort, ByteBuffer> States;
}

[Serializable]
public struct ObjectTypeManifest
{
    public string Name;
}

[Serializable]
public struct PetManifest
{
    public uint ID;
    public string Name;
    public string AssetID;
    public string IconID;
}

[Serializable]
public struct ProductFeature
{
    public string Name;
    public string Description;
    public byte Type;
    public string SymbolAssetID;
    public ushort MainFeature;
    public bool IsDrawback;
}

[Serializable]
public struct ProductTypeCaseManifest
{
    public ushort CaseModuleID;
    public Coordinate2[] BlockingFields;
}

[Serializable]
public struct ProductTypeManifest
{
    public string Name;
    public string ProductAssetID;
    public string Description;
    public string IconAssetID;
    /// <summary>
    /// Positive and negative features are kept in separate arrays, and MandatoryFeatures is a third
    /// list holding ushort IDs.
    /// </summary>
    public FeatureValueManifest[] PositiveFeatures;
    public FeatureValueManifest[] NegativeFeatures;
    public byte MarketTier;
    /// <summary>
    /// Required discovery points are an int here, while a research project grants a ushort amount,
    /// at most 65535.
    /// </summary>
    public int RequiredDiscoveryPoints;
    public ProductTypeCaseManifest[] Cases;
    public ushort[] MandatoryFeatures;
    public Coordinate2[] GridFields;
}

[Serializable]
public struct RecurringCostPropertyManifest
{
    public int RecurringCost;
}

[Serializable]
public struct ResearchProjectManifest
{
    public string Name;
    public string Description;
    public string IconAssetID;
    public bool IsHidden;
    public int Tier;
    /// <summary>
    /// The unlock and prerequisite lists hold uint IDs, while category IDs in these manifests are
    /// ushort.
    /// </summary>
    public uint[] UnlocksProductTypes;
    public uint[] UnlocksBuildables;
    public uint[] UnlocksModules;
    public uint[] RequiredProjects;
    public SamplingDataYieldManifest[] RequiredData;
    public ushort DiscoveryPoints;
    public ushort CategoryID;
    public ushort OrderInCategory;
}

[Serializable]
public struct SamplingDataTypeManifest
{
    public string Name;
    public string IconAssetID;
}

[Serializable]
public struct SamplingDataYieldManifest
{
    public uint Amount;
    public ushort DataTypeID;
}

[Serializable]
public struct StaticDimensionPropertyManifest
{
    public Coordinate2[] BlockedTiles;
}

[Serializable]
public struct StoragePropertyManifest
{
    public byte SizeType;
    public string ModelAssetID;
}

[Serializable]
public struct Tuning
{
    public int EmployeeWage;
    public int EmployeeHirePrice;
    public int StartingCapital;
    /// <summary>
    /// SecondsPerDay is a float, so a game day can last a fraction of a second beyond whole
    /// seconds.
    /// </summary>
    public float SecondsPerDay;
    public float InteractionRadius;
}

/// <summary>
/// Declared in the global namespace with int X and Y. In a file that imports UnityEngine at file
/// level, an unqualified Vector2Int names this struct, because global-namespace types are found
/// before file-level imports.
/// </summary>
[Serializable]
public struct Vector2Int
{
    public int X;
    public int Y;
}
