/*
 * Builds a GameDB from a GameDataManifest and an AssetCollection by running a fixed sequence of
 * collect steps, each filling one DataDict table of the GameDB. Every table is created with a
 * fallback entry and then filled from the matching manifest dictionary, with most names and
 * descriptions passed through Localizer.Instance and icon IDs resolved against the asset
 * collection. Later steps read tables built by earlier ones (modules read materials, features,
 * categories and sampling data types; research projects read modules and product types), and the
 * module step also writes crafter arrays through each module's material, so the call order in
 * CreateGameDB has to be kept.
 */
using GalroLio.Assets;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utilities.Localization;

public static class GameDBCreator
{
    /// <summary>
    /// "Fills" the GameDB with data, by converting the GameData (received by the API) into the serialized format.
    /// </summary>
    /// <param name="assets">The global pool of assets.</param>
    /// <param name="gameData">The game data received by API.</param>
    /// <returns>The new GameDB, which is finalized at the end of this method.</returns>
    public static GameDB CreateGameDB(AssetCollection assets, GameDataManifest gameData)
    {
        var gameDB = new GameDB();
        gameDB.Assets = assets;
        gameDB.Manifest = gameData;

        // TranslateObjectTypes runs first because CollectCrafters copies names from ObjectTypes
        // and so receives the localized ones; the remaining calls are ordered so each table is
        // filled before a later step looks entries up in it.
        TranslateObjectTypes(gameDB.Manifest);
        CollectCrafters(gameDB, assets, gameData);
        CollectMaterials(gameDB, assets, gameData);
        CollectFeatures(gameDB, assets, gameData);
        CollectSamplingDataTypes(gameDB, assets, gameData);
        CollectModuleCategories(gameDB, assets, gameData);
        CollectBuildableCategories(gameDB, assets, gameData);
        CollectProductsAndModules(gameDB, assets, gameData);
        CollectResearchProjects(gameDB, assets, gameData);
        return gameDB;
    }

    /// <summary>
    /// Replaces each object type's Name with its localized text in place, so the caller's manifest,
    /// which is also stored as gameDB.Manifest, is changed too.
    /// </summary>
    private static void TranslateObjectTypes(GameDataManifest gameData)
    {
        // The keys are copied to an array first so the loop enumerates a snapshot instead of the
        // collection it assigns into.
        var keys = gameData.ObjectTypes.Keys.ToArray();
        foreach (var key in keys)
        {
            // Reading the entry, changing Name and storing it back keeps the new name even when
            // the stored value is a struct copy.
            var objectType = gameData.ObjectTypes[key];
            objectType.Name = Localizer.Instance[objectType.Name];
            gameData.ObjectTypes[key] = objectType;
        }
    }

    /// <summary>
    /// Builds the crafter table from CrafterProperties; each crafter ID must also be present in
    /// IconProperties and ObjectTypes, which are read by indexer. The fallback crafter has ID 0 and
    /// shows the "unknown" entry of the "icons_common" sheet.
    /// </summary>
    private static void CollectCrafters(GameDB gameDB, AssetCollection assets, GameDataManifest gameData)
    {
        gameDB.Crafters = new DataDict<ushort, Crafter>(new Crafter { CrafterID = 0, Name = "Unknown", SpriteSheet = assets.TextSpriteSheets.Find("icons_common"), SpriteSheetEntry = "unknown" }, gameData.CrafterProperties.Count);
        foreach (var p in gameData.CrafterProperties)
        {
            Crafter cr = new Crafter();
            int id = p.Key;
            var icons = gameData.IconProperties[id].IconAssetID;
            // IconAssetID has the form "sheet/entry": for "sheetA/entryB", parts[0] names the text
            // sprite sheet and parts[1] the entry; an ID without '/' leaves parts with one
            // element, so parts[1] is out of range.
            var parts = icons.Split('/');
            var spriteSheetName = parts[0];
            var spriteSheetEntry = parts[1];
            // Keys are narrowed to ushort, so in the default unchecked context an ID above 65535
            // wraps around, e.g. 65536 becomes 0.
            cr.CrafterID = (ushort)id;
            cr.Name = gameData.ObjectTypes[id].Name;
            cr.SpriteSheet = assets.TextSpriteSheets.Find(spriteSheetName);
            cr.SpriteSheetEntry = spriteSheetEntry;
            gameDB.Crafters[(ushort)id] = cr;
        }
    }

    /// <summary>
    /// Builds the material table; its fallback entry uses the default sprite, model and text sprite
    /// sheet, and CollectProductsAndModules reuses it inside the fallback module.
    /// </summary>
    private static void CollectMaterials(GameDB gameDB, AssetCollection assets, GameDataManifest gameData)
    {
        gameDB.Materials = new DataDict<ushort, CraftingMaterial>(new CraftingMaterial 
        { 
            Icon = assets.Sprites.DefaultValue, Model = assets.Models.DefaultValue ,
            SpriteSheet = assets.TextSpriteSheets.DefaultValue, SpriteSheetEntry = "INVALID", Name = "INVALID MATERIAL"
        }, gameData.Materials.Count);
        foreach (var pair in gameData.Materials)
        {
            var mat = new CraftingMaterial();
            mat.ID = (ushort)pair.Key;
            mat.Name = Localizer.Instance[pair.Value.Name];
            mat.SizeType = pair.Value.SizeType;

            mat.StackSize = pair.Value.StackSize;
            mat.StackBuyPrice = pair.Value.StackBuyPrice;

            mat.Icon = assets.Sprites.Find(pair.Value.IconAssetID);
            // A Find result equal to the sprite default is treated as a missing icon, and the
            // material then shows "icons_common"/"unknown" instead of splitting an ID that may not
            // have the "sheet/entry" form.
            if (mat.Icon == assets.Sprites.DefaultValue) {
                mat.SpriteSheet = assets.TextSpriteSheets.Find("icons_common");
                mat.SpriteSheetEntry = "unknown";
            } else {
                var icons = pair.Value.IconAssetID;
                var parts = icons.Split('/');
                var spriteSheetName = parts[0];
                var spriteSheetEntry = parts[1];
                mat.SpriteSheet = assets.TextSpriteSheets.Find(spriteSheetName);
                mat.SpriteSheetEntry = spriteSheetEntry;
            }
            mat.Model = assets.Models.Find(pair.Value.ModelAssetID);
            // Crafters and CraftingTimes start as null here; CollectProductsAndModules assigns
            // them through each module's Material.
            mat.Crafters = null;
            mat.CraftingTimes = null;
            // The category is 1 when any module in the manifest outputs this material and 0
            // otherwise; this scans all modules once per material.
            bool hasAssociatedModule = gameData.Modules.Any(mod => mod.Value.MaterialID == mat.ID);
            mat.Category = (MaterialType)(hasAssociatedModule ? 1 : 0);
            gameDB.Materials[mat.ID] = mat;
        }

    }

    /// <summary>
    /// Builds the feature table; it must run before CollectProductsAndModules, which reads features
    /// by ID.
    /// </summary>
    private static void CollectFeatures(GameDB gameDB, AssetCollection assets, GameDataManifest gameData)
    {
        gameDB.Features = new DataDict<ushort, Feature>(new Feature { Name = "INVALID FEATURE", Description = "INVALID FEATURE" }, gameData.ProductFeatures.Count);
        foreach (var pair in gameData.ProductFeatures) {
            var feat = new Feature();
            feat.ID = (ushort)pair.Key;
            var _prodFeature = pair.Value;
            feat.Name = Localizer.Instance[_prodFeature.Name];
            feat.Description = Localizer.Instance[_prodFeature.Description];
            feat.MainFeature = _prodFeature.MainFeature;
            feat.Type = (FeatureType)_prodFeature.Type;
            feat.Symbol = assets.Sprites.Find(_prodFeature.SymbolAssetID);
            feat.IsDrawback = _prodFeature.IsDrawback;
            // Only an ID that splits into exactly two parts sets the sprite sheet: "a/b" gives
            // sheet "a" and entry "b", while "a" or "a/b/c" logs an error and leaves SpriteSheet
            // and SpriteSheetEntry unset.
            var parts = _prodFeature.SymbolAssetID.Split('/');
            if (parts.Length == 2) {
                feat.SpriteSheet = assets.TextSpriteSheets.Find(parts[0]);
                feat.SpriteSheetEntry = parts[1];
            } else {
                Debug.LogError($"The spritesheet for feature{feat} not found: {_prodFeature.SymbolAssetID}");
            }
            gameDB.Features.Add(feat.ID, feat);
        }

    }

    /// <summary>
    /// Finds the all the crafter ids that have the module defined by the moduleID.
    /// </summary>
    /// <param name="moduleID">The target module ID.</param>
    /// <param name="gameData">The game data.</param>
    /// <returns>The IDs of the crafters that can produce the module.</returns>
    private static List<int> FindCraftersWithModuleID(ushort moduleID, GameDataManifest gameData)
    {
        List<int> craftersIDs = new List<int>();
        // A crafter is added once per matching PossibleModules entry, so a crafter listing module
        // 3 twice appears twice in the result, and the order follows the enumeration of
        // CrafterProperties.
        foreach (var p in gameData.CrafterProperties) {
            for (int i = 0; i < p.Value.PossibleModules.Length; i++) {
                if (p.Value.PossibleModules[i].ModuleID == moduleID) {
                    craftersIDs.Add(p.Key);
                }
            }
        }
        return craftersIDs;
    }



    /// <summary>
    /// Builds module categories with a fixed capacity hint of 64; names and descriptions are copied
    /// as given, not passed through Localizer, and each entry's ID is stored as uint while the
    /// table key is ushort.
    /// </summary>
    private static void CollectModuleCategories(GameDB gameDB, AssetCollection assets, GameDataManifest gameData)
    {
        gameDB.ModuleCategories = new DataDict<ushort, ModuleCategory>(new ModuleCategory 
            { ID = 0, Name = "INVALID CATEGORY", Description = System.String.Empty, Order = 0 }, 64);
        foreach(var pair in gameData.ModuleCategories) {
            gameDB.ModuleCategories[(ushort)pair.Key] = new ModuleCategory
            {
                ID = (uint)pair.Key,
                Name = pair.Value.Name,
                Description = pair.Value.Description,
                Order = pair.Value.Order,
                Icon = assets.Sprites.Find(pair.Value.IconAssetID)
            };
        }
    }

    /// <summary>
    /// Follows the module category pattern for buildable categories, which carry no description; no
    /// later step in this class reads this table.
    /// </summary>
    private static void CollectBuildableCategories(GameDB gameDB, AssetCollection assets, GameDataManifest gameData)
    {
        gameDB.BuildableCategories = new DataDict<ushort, BuildableCategory>(new BuildableCategory
        { ID = 0, Name = "INVALID CATEGORY", Order = 0 }, 64);
        foreach (var pair in gameData.BuildableCategories)
        {
            gameDB.BuildableCategories[(ushort)pair.Key] = new BuildableCategory
            {
                ID = (uint)pair.Key,
                Name = pair.Value.Name,
                Order = pair.Value.Order,
                Icon = assets.Sprites.Find(pair.Value.IconAssetID)
            };
        }
    }

    /// <summary>
    /// Builds modules and then product types in one method because product type cases look modules
    /// up by ID. The fallback module refers to the material fallback, so CollectMaterials must have
    /// run.
    /// </summary>
    private static void CollectProductsAndModules(GameDB gameDB, AssetCollection assets, GameDataManifest gameData)
    {
        gameDB.Modules = new DataDict<ushort, Module>(new Module
        {
            Name = "INVALID MODULE",
            Description = "INVALID MODULE",
            Icon = assets.Sprites.DefaultValue,
            Material = gameDB.Materials.DefaultValue
        }, 
        gameData.Modules.Count);

        // MaterialModules maps an output material ID to the module producing it and shares the
        // module fallback; when two modules output the same material, the one enumerated later
        // replaces the earlier.
        gameDB.MaterialModules = new DataDict<ushort, Module>(gameDB.Modules.DefaultValue, gameData.Modules.Count);
        foreach(var moduleData in gameData.Modules) {
            // create the module
            var data = moduleData.Value;
            var mod = new Module();
            
            mod.ID = (ushort)moduleData.Key;
            mod.Name = Localizer.Instance[data.Name];
            mod.Description = Localizer.Instance[data.Description];
            mod.Icon = assets.Sprites.Find(data.IconAssetID);
            mod.OutputAmount = data.OutputAmount;
            mod.BaseMarketPrice = data.BaseMarketPrice;
            mod.AssemblyTime = data.AssemblyTime;
            mod.InputMaterials = new MaterialAmount[data.InputMaterials.Length];
            mod.GridDimensions = data.GridDimensions;

            // Tags are a comma-separated string normalized to trimmed lowercase: " Heavy,Metal "
            // becomes ["heavy", "metal"]; null or empty gives an empty array.
            if (string.IsNullOrEmpty(data.Tags)) {
                mod.Tags = new string[0];
            } else {
                mod.Tags = data.Tags.Split(',');
                for (int i = 0; i < mod.Tags.Length; i++) {
                    mod.Tags[i] = mod.Tags[i].Trim().ToLower();
                }
            }

            // Each input keeps its amount next to the material found by its MaterialID, index for
            // index with data.InputMaterials.
            for (int i = 0; i < data.InputMaterials.Length; i++) {
                var materialData = data.InputMaterials[i];
                var mat = gameDB.Materials.Find(materialData.MaterialID);
                mod.InputMaterials[i] = new MaterialAmount { Material = mat, Amount = materialData.Amount };
            }

            mod.Material = gameDB.Materials.Find(data.MaterialID);
            // Category is set only when the ID exists in the table; otherwise mod.Category keeps
            // whatever a new Module holds.
            if (gameDB.ModuleCategories.ContainsKey(data.CategoryID))
                mod.Category = gameDB.ModuleCategories[data.CategoryID];
            mod.OrderInCategory = data.OrderInCategory;
            mod.Features = new FeatureValue[data.Features.Length];
            for (int i = 0; i < data.Features.Length; i++) {
                FeatureValueManifest featureData = data.Features[i];
                mod.Features[i] = new FeatureValue { Feature = gameDB.Features[featureData.FeatureID], Value = featureData.Value };
            }

            // ResearchDataYield entries become SamplingDataYield entries read by indexer, which is
            // why CollectSamplingDataTypes runs before this step.
            mod.SamplingDataYield = new SamplingDataAmount[data.ResearchDataYield.Length];
            for (int i = 0; i < data.ResearchDataYield.Length; i++)
            {
                var researchYield = data.ResearchDataYield[i];
                mod.SamplingDataYield[i] = new SamplingDataAmount
                {
                    Type = gameDB.SamplingDataTypes[researchYield.DataTypeID],
                    Amount = researchYield.Amount
                };
            }
            var craftersWithModule = FindCraftersWithModuleID(mod.ID, gameData);
            // replace all the crafters with the module
            if (craftersWithModule.Count > 0) {
                mod.Material.Crafters = new Crafter[craftersWithModule.Count];
                mod.Material.CraftingTimes = new float[craftersWithModule.Count];
                for (int i = 0; i < craftersWithModule.Count; i++) {
                    ushort crafterID = (ushort)craftersWithModule[i];
                    mod.Material.Crafters[i] = gameDB.Crafters[crafterID];
                    var commonData = gameData.CrafterProperties[crafterID];
                    // The first PossibleModules entry for this module supplies the duration, so a
                    // crafter found twice gets the same time in both slots.
                    for (int j = 0; j < commonData.PossibleModules.Length; j++) {
                        if (commonData.PossibleModules[j].ModuleID == mod.ID) {
                            mod.Material.CraftingTimes[i] = commonData.PossibleModules[j].Duration;
                            break;
                        }
                    }
                }
            }
            gameDB.Modules[mod.ID] = mod;
            gameDB.MaterialModules[mod.Material.ID] = mod;
        }

        // Now the product types -> they reference modules by ID
        gameDB.ProductTypes = new DataDict<ushort, ProductType>(new ProductType { Name = "INVALID PRODUCT TYPE", Description = "IT'S INVALID!", Icon = assets.Sprites.DefaultValue, Cases = new System.Collections.Generic.Dictionary<ushort, ProductTypeCase>(), Drawbacks = new FeatureValue[0], Features = new FeatureValue[0], ID = 0, MarketTier = (byte)255, MandatoryFeatures = new Feature[0] }, gameData.ProductTypes.Count);
        foreach (var typeData in gameData.ProductTypes)
        {
            var type = new ProductType();
            type.ID = (ushort)typeData.Key;
            type.Name = Localizer.Instance[typeData.Value.Name];
            type.ProductAssetID = typeData.Value.ProductAssetID;
            type.Description = Localizer.Instance[typeData.Value.Description];
            type.Icon = assets.Sprites.Find(typeData.Value.IconAssetID);
            // Unlike materials, a product type stores the sprite sheet as its name string rather
            // than a looked-up sheet; a missing icon falls back to "icons_common"/"unknown".
            if (type.Icon != assets.Sprites.DefaultValue) {
                var iconParts = typeData.Value.IconAssetID.Split('/');
                type.SpriteSheet = iconParts[0];
                type.SpriteSheetEntry = iconParts[1];
            } else {
                type.SpriteSheet = "icons_common";
                type.SpriteSheetEntry = "unknown";
            }
            // Cases are keyed by CaseModuleID, so a later case for the same module replaces an
            // earlier one.
            type.Cases = new System.Collections.Generic.Dictionary<ushort, ProductTypeCase>();
            for (int i = 0; i < typeData.Value.Cases.Length; i++) {
                type.Cases[typeData.Value.Cases[i].CaseModuleID] = new ProductTypeCase { BlockingFields = typeData.Value.Cases[i].BlockingFields, CaseModule = gameDB.Modules[typeData.Value.Cases[i].CaseModuleID] };
            }
            // PositiveFeatures fill Features and NegativeFeatures fill Drawbacks, both through
            // Find, while MandatoryFeatures are plain feature IDs read by indexer.
            type.Features = new FeatureValue[typeData.Value.PositiveFeatures.Length];
            for (int i = 0; i < type.Features.Length; i++)
                type.Features[i] = new FeatureValue { Feature = gameDB.Features.Find(typeData.Value.PositiveFeatures[i].FeatureID), Value = typeData.Value.PositiveFeatures[i].Value };

            type.Drawbacks = new FeatureValue[typeData.Value.NegativeFeatures.Length];
            for (int i = 0; i < type.Drawbacks.Length; i++)
                type.Drawbacks[i] = new FeatureValue { Feature = gameDB.Features.Find(typeData.Value.NegativeFeatures[i].FeatureID), Value = typeData.Value.NegativeFeatures[i].Value };

            type.MandatoryFeatures = new Feature[typeData.Value.MandatoryFeatures.Length];
            for (int i = 0; i < type.MandatoryFeatures.Length; i++)
                type.MandatoryFeatures[i] = gameDB.Features[typeData.Value.MandatoryFeatures[i]];

            // GridFields are copied into a new array, so the product type does not hold the
            // manifest's array.
            type.GridFields = new Coordinate2[typeData.Value.GridFields.Length];
            for (int i = 0; i < type.GridFields.Length; i++)
                type.GridFields[i] = typeData.Value.GridFields[i];

            type.MarketTier = typeData.Value.MarketTier;
            type.RequiredDiscoveryPoints = typeData.Value.RequiredDiscoveryPoints;
            gameDB.ProductTypes[type.ID] = type;
        }
    }

    /// <summary>
    /// Builds sampling data types from ResearchDataTypes, using the same missing-icon fallback to
    /// "icons_common"/"unknown" as materials.
    /// </summary>
    private static void CollectSamplingDataTypes(GameDB gameDB, AssetCollection assets, GameDataManifest gameData)
    {
        gameDB.SamplingDataTypes = new DataDict<ushort, SamplingDataType>(new SamplingDataType { Name = "INVALID DATA TYPE", Icon = assets.Sprites.DefaultValue }, 64);
        foreach(var pair in gameData.ResearchDataTypes)
        {
            SamplingDataType samplingType = new SamplingDataType();
            samplingType.ID = (ushort)pair.Key;
            samplingType.Name = Localizer.Instance[pair.Value.Name];
            samplingType.Icon = assets.Sprites.Find(pair.Value.IconAssetID);
            if (samplingType.Icon != assets.Sprites.DefaultValue) {
                var spriteParts = pair.Value.IconAssetID.Split('/');
                samplingType.SpriteSheet = assets.TextSpriteSheets.Find(spriteParts[0]);
                samplingType.SpriteSheetEntry = spriteParts[1];
            } else {
                samplingType.SpriteSheet = assets.TextSpriteSheets.Find("icons_common");
                samplingType.SpriteSheetEntry = "unknown";
            }
            gameDB.SamplingDataTypes.Add(samplingType.ID, samplingType);
        }
    }

    /// <summary>
    /// Builds research projects in two passes; it runs last because it reads sampling data types,
    /// modules and product types.
    /// </summary>
    private static void CollectResearchProjects(GameDB gameDB, AssetCollection assets, GameDataManifest gameData)
    {
        gameDB.ResearchProjects = new DataDict<ushort, ResearchProject>(new ResearchProject { Name = "INVALID DATA TYPE", Icon = assets.Sprites.DefaultValue }, 64);
        foreach(var pair in gameData.DevelopmentProjects)
        {
            ResearchProject research = new ResearchProject();
            research.ID = (ushort)pair.Key;
            research.Name = Localizer.Instance[pair.Value.Name];
            research.Description = Localizer.Instance[pair.Value.Description];
            research.Tier = pair.Value.Tier;
            research.Icon = assets.Sprites.Find(pair.Value.IconAssetID);
            research.DiscoveryPoints = pair.Value.DiscoveryPoints;
            research.RequiredData = new SamplingDataAmount[pair.Value.RequiredData.Length];
            for (int i = 0; i < pair.Value.RequiredData.Length; i++)
            {
                research.RequiredData[i] = new SamplingDataAmount
                {
                    Type = gameDB.SamplingDataTypes.Find(pair.Value.RequiredData[i].DataTypeID),
                    Amount = pair.Value.RequiredData[i].Amount
                };
            }

            research.UnlocksBuildables = pair.Value.UnlocksBuildables;
            // Each unlocked module gets this project's tier written into the module table, so a
            // module unlocked by several projects keeps the tier of the last one enumerated.
            research.UnlocksModules = new Module[pair.Value.UnlocksModules.Length];
            for (int i = 0; i < research.UnlocksModules.Length; i++)
            {
                Module mod = gameDB.Modules.Find((ushort)pair.Value.UnlocksModules[i]);
                research.UnlocksModules[i] = mod;
                gameDB.Modules[mod.ID].Tier = research.Tier;
            }

            research.UnlocksProductTypes = new ProductType[pair.Value.UnlocksProductTypes.Length];
            for (int i = 0; i < pair.Value.UnlocksProductTypes.Length; i++)
            {
                research.UnlocksProductTypes[i] = gameDB.ProductTypes.Find((ushort)pair.Value.UnlocksProductTypes[i]);
            }

            gameDB.ResearchProjects.Add(research.ID, research);
        }

        // Required projects are resolved in a second pass so a project can require one that comes
        // later in DevelopmentProjects and would not yet be in the table during the first pass.
        foreach (var pair in gameData.DevelopmentProjects)
        {
            var research = gameDB.ResearchProjects[(ushort)pair.Key];

            research.RequiredProjects = new ResearchProject[pair.Value.RequiredProjects.Length];
            for(int i = 0; i < research.RequiredProjects.Length; i++)
            {
                research.RequiredProjects[i] = gameDB.ResearchProjects.Find((ushort)pair.Value.RequiredProjects[i]);
            }

            // Storing the entry back keeps RequiredProjects when ResearchProject is a value type.
            gameDB.ResearchProjects[(ushort)pair.Key] = research;
        }
    }



}
