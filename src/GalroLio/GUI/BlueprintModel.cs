/*
 * Turns the FlatBuffer state buffers that the session's state sync holds for a blueprint entity
 * into a BlueprintModel for the GUI, and keeps the built models grouped by product type.
 * BlueprintModelBuilder reads the definition and price states, which are required, and the market
 * data, company and look states, which are optional and default to zero. It finds the market
 * segment for the blueprint's product type, sorts the blueprint's features against that market,
 * and flattens its modules into summed base materials. BlueprintModelContainer files models under
 * their product type ID and re-raises each per-type container's events with that ID.
 * BuyPlaceStateModel holds a purchase order's entries and totals them.
 */
using FlatBuffers;
using GalroLio.Assets;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Stateless helpers: every builder reads from session.StateSync and the game database on each
    /// call, so a model reflects the states as they are when it is built.
    /// </summary>
    public static class BlueprintModelBuilder
    {
        /// <summary>
        /// Throws if either of the two states a model cannot be built without is missing, then
        /// defers to the buffer overload. That overload can still return null when no market
        /// segment exists for the product type.
        /// </summary>
        public static BlueprintModel CreateBlueprintModel(uint id, SessionManager session)
        {
            if (!session.StateSync.TryGetStateOfObject(id, StateType.BlueprintDefinition, out ByteBuffer stateBuffer))
            {
                throw new Exception("[BlueprintModelBuilder.CreateBlueprintModel] Entity with id=" + id + " does not have a BlueprintDefinitionState!");
            }
            if (!session.StateSync.TryGetStateOfObject(id, StateType.ProductMarketPriceStateType, out ByteBuffer priceBuffer))
            {
                throw new Exception("[BlueprintModelBuilder.CreateBlueprintModel] Entity with id=" + id + " does not have a ProductMarketPriceStateType!");
            }

            return CreateBlueprintModel(id, stateBuffer, priceBuffer, session);
        }

        /// <summary>
        /// Builds the model from definition and price buffers that were already fetched. Market
        /// data, company and look states are fetched here and fall back to zero when absent. For
        /// example, a blueprint with no market data gets 0 units sold, 0 revenue and release time
        /// 0.
        /// </summary>
        public static BlueprintModel CreateBlueprintModel(uint id, ByteBuffer stateBuffer, ByteBuffer priceBuffer, SessionManager session)
        {
            ushort numUnitsSold = 0;
            uint revenue = 0;
            float releaseTime = 0;
            byte marketShare = 0;

            if (session.StateSync.TryGetStateOfObject(id, StateType.ProductMarketDataStateType, out ByteBuffer dataBuffer))
            { 
                var dataState = engineflats.ProductMarketState.GetRootAsProductMarketState(dataBuffer);
                numUnitsSold = dataState.TotalUnitsSold;
                revenue = dataState.TotalRevenue;
                releaseTime = dataState.ReleaseTime;
                marketShare = dataState.MarketShare;
            }

            uint companyID = 0;
            if (session.StateSync.TryGetStateOfObject(id, StateType.PartOfCompanyState, out ByteBuffer companyBuffer))
            {
                var partOfComp = engineflats.PartOfCompanyState.GetRootAsPartOfCompanyState(companyBuffer);
                companyID = partOfComp.CompanyID;
            }

            var priceState = engineflats.ProductMarketPriceState.GetRootAsProductMarketPriceState(priceBuffer);

            var blueprintFlat = engineflats.BlueprintDefinitionState.GetRootAsBlueprintDefinitionState(stateBuffer);

            // The product type drives both the case lookup and the market segment search below.
            var type = session.GameDB.ProductTypes.Find(blueprintFlat.ProductType);

            List<string> constraintTags = new List<string>();

            var grid = new List<ModuleOnGrid>();

            // Each grid entry becomes a ModuleOnGrid resolved through the module table. Its tags
            // are appended to the constraint tags without removing duplicates, so a tag shared by
            // two modules appears twice.
            for (int i = 0; i < blueprintFlat.GridModulesLength; ++i)
            {
                var modFlat = blueprintFlat.GridModules(i).Value;

                var mod = new ModuleOnGrid()
                {
                    Module = session.GameDB.Modules.Find(modFlat.ModuleID),
                    Position = new Coordinate2(modFlat.PosX, modFlat.PosY),
                    Rotation = modFlat.Rotation
                };

                grid.Add(mod);
                constraintTags.AddRange(mod.Module.Tags);
            }

            // CaseModule in the definition is used as an index into the product type's Cases
            // array, not as a module ID.
            ProductTypeCase chosenCase = type.Cases[blueprintFlat.CaseModule];
            // The case module's tags join the grid tags, so the constraint tag list covers every
            // module the blueprint is built from.
            constraintTags.AddRange(chosenCase.CaseModule.Tags);

            // Without a BasicProduct market segment for this type there is no expected price or
            // feature list, so no model is returned at all. Callers must handle null.
            ProductMarketModel marketModel = GetMarketModelForProductType(session, type.ID);
            if (marketModel == null)
            {
                return null;
            }

            List<FeatureState> features = new List<FeatureState>();
            List<FeatureState> drawbacks = new List<FeatureState>();
            List<FeatureState> remainingFeatures = new List<FeatureState>();
            List<FeatureState> remainingDrawbacks = new List<FeatureState>();

            sbyte formFactor = 0;
            sbyte color = 0;

            // The look state is optional; form factor and color stay 0 when it is absent.
            if (session.StateSync.TryGetStateOfObject(id, StateType.BlueprintLookStateType, out var lookBuffer))
            {
                var look = engineflats.BlueprintLookState.GetRootAsBlueprintLookState(lookBuffer);
                formFactor = look.Look.Value.FormFactor;
                color = look.Look.Value.Color;
            }

            // Fills the four lists in place: first the market's expected features and drawbacks,
            // then the blueprint's features that the market does not list.
            CollectProductFeatures(blueprintFlat, session.GameDB, marketModel, ref features, ref drawbacks, ref remainingFeatures, ref remainingDrawbacks);

            // Price is the market's expected price scaled by the blueprint's price factor,
            // truncated by the ushort cast. A factor of 1.25 on an expected price of 99 gives
            // 123.75, which is stored as 123.
            return new BlueprintModel(
                    id,
                    blueprintFlat.Name,
                    companyID,
                    type,
                    GetBlueprintIcon(id, session),
                    blueprintFlat.Phase,
                    grid.ToArray(),
                    chosenCase,
                    features.ToArray(),
                    drawbacks.ToArray(),
                    remainingFeatures.ToArray(),
                    remainingDrawbacks.ToArray(),
                    GetBlueprintParts(grid.ToArray(), chosenCase.CaseModule, session.GameDB),
                    constraintTags.ToArray(),
                    formFactor,
                    color,
                    (ushort)(priceState.PriceFactor * marketModel.ExpectedPrice),
                    blueprintFlat.MarketAppeal,
                    priceState.MarketRating,
                    numUnitsSold,
                    revenue,
                    releaseTime.ToDateString(session.GameTimeManager),
                    marketShare,
                    marketModel.MinFeatureValue
                );
        }

        /// <summary>
        /// Does the same lookups as CreateBlueprintModel, but returns null instead of throwing when
        /// either required state is missing.
        /// </summary>
        public static BlueprintModel CreateBlueprintModelNoIcon(uint blueprintId, SessionManager session, GameDB gameDB, GameTimeManager gameTimeManager)
        {
            if(!session.StateSync.TryGetStateOfObject(blueprintId, StateType.BlueprintDefinition, out var blueprintStateBuffer) ||
              !session.StateSync.TryGetStateOfObject(blueprintId, StateType.ProductMarketPriceStateType, out var priceBuffer))
            {
                return null;
            }

            return CreateBlueprintModelNoIcon(blueprintId, blueprintStateBuffer, priceBuffer, session, gameDB, gameTimeManager);
        }

        /// <summary>
        /// Mirrors the session overload step by step, but takes the database and time manager as
        /// arguments and leaves the icon null. Grid modules are still resolved through
        /// session.GameDB, while product types, features and parts use gameDB.
        /// </summary>
        public static BlueprintModel CreateBlueprintModelNoIcon(uint id, ByteBuffer stateBuffer, ByteBuffer priceBuffer, SessionManager session, GameDB gameDB, GameTimeManager gameTimeManager)
        {
            ushort numUnitsSold = 0;
            uint revenue = 0;
            float releaseTime = 0;
            byte marketShare = 0;

            if (session.StateSync.TryGetStateOfObject(id, StateType.ProductMarketDataStateType, out ByteBuffer dataBuffer))
            {
                var dataState = engineflats.ProductMarketState.GetRootAsProductMarketState(dataBuffer);
                numUnitsSold = dataState.TotalUnitsSold;
                revenue = dataState.TotalRevenue;
                releaseTime = dataState.ReleaseTime;
                marketShare = dataState.MarketShare;
            }

            uint companyID = 0;
            if (session.StateSync.TryGetStateOfObject(id, StateType.PartOfCompanyState, out ByteBuffer companyBuffer))
            {
                var partOfComp = engineflats.PartOfCompanyState.GetRootAsPartOfCompanyState(companyBuffer);
                companyID = partOfComp.CompanyID;
            }

            var priceState = engineflats.ProductMarketPriceState.GetRootAsProductMarketPriceState(priceBuffer);

            var blueprintFlat = engineflats.BlueprintDefinitionState.GetRootAsBlueprintDefinitionState(stateBuffer);

            var type = gameDB.ProductTypes.Find(blueprintFlat.ProductType);

            List<string> constraintTags = new List<string>();

            var grid = new List<ModuleOnGrid>();

            for (int i = 0; i < blueprintFlat.GridModulesLength; ++i)
            {
                var modFlat = blueprintFlat.GridModules(i).Value;

                var mod = new ModuleOnGrid()
                {
                    Module = session.GameDB.Modules.Find(modFlat.ModuleID),
                    Position = new Coordinate2(modFlat.PosX, modFlat.PosY),
                    Rotation = modFlat.Rotation
                };

                grid.Add(mod);
                constraintTags.AddRange(mod.Module.Tags);
            }

            ProductTypeCase chosenCase = type.Cases[blueprintFlat.CaseModule];
            constraintTags.AddRange(chosenCase.CaseModule.Tags);

            List<FeatureState> features = new List<FeatureState>();
            List<FeatureState> drawbacks = new List<FeatureState>();
            List<FeatureState> remainingFeatures = new List<FeatureState>();
            List<FeatureState> remainingDrawbacks = new List<FeatureState>();

            ProductMarketModel marketModel = GetMarketModelForProductType(session, type.ID);
            if (marketModel == null)
            {
                return null;
            }

            sbyte formFactor = 0;
            sbyte color = 0;

            if (session.StateSync.TryGetStateOfObject(id, StateType.BlueprintLookStateType, out var lookBuffer))
            {
                var look = engineflats.BlueprintLookState.GetRootAsBlueprintLookState(lookBuffer);
                formFactor = look.Look.Value.FormFactor;
                color = look.Look.Value.Color;
            }

            CollectProductFeatures(blueprintFlat, gameDB, marketModel, ref features, ref drawbacks, ref remainingFeatures, ref remainingDrawbacks);

            return new BlueprintModel(
                    id,
                    blueprintFlat.Name,
                    companyID,
                    type,
                    null,
                    blueprintFlat.Phase,
                    grid.ToArray(),
                    chosenCase,
                    features.ToArray(),
                    drawbacks.ToArray(),
                    remainingFeatures.ToArray(),
                    remainingDrawbacks.ToArray(),
                    GetBlueprintParts(grid.ToArray(), chosenCase.CaseModule, gameDB),
                    constraintTags.ToArray(),
                    formFactor,
                    color,
                    (ushort)(priceState.PriceFactor * marketModel.ExpectedPrice),
                    blueprintFlat.MarketAppeal,
                    priceState.MarketRating,
                    numUnitsSold,
                    revenue,
                    releaseTime.ToDateString(gameTimeManager),
                    marketShare,
                    marketModel.MinFeatureValue
                );
        }

        /// <summary>
        /// Result of matching a blueprint feature against a market model; GetFeatureClassForProduct
        /// only ever returns Feature, Drawback or Unknown.
        /// </summary>
        enum FeatureClass
        {
            Unknown,
            Feature,
            Requirement,
            Optional,
            Drawback
        }

        /// <summary>
        /// Matches by feature ID, checking expected features before drawbacks, so an ID present in
        /// both lists is classed as a Feature. The matching market entry is returned through the
        /// out value; when neither list holds the ID, the out value is null and the result is
        /// Unknown.
        /// </summary>
        static FeatureClass GetFeatureClassForProduct(GameDB gameDB, FeatureValue blueprintFeatureValue, ProductMarketModel marketModel, out FeatureValue? productTypeFeatureValue)
        {
            for (int i = 0; i < marketModel.ExpectedFeatures.Length; ++i)
            {
                if (marketModel.ExpectedFeatures[i].Feature.ID == blueprintFeatureValue.Feature.ID)
                {
                    productTypeFeatureValue = marketModel.ExpectedFeatures[i];
                    return FeatureClass.Feature;
                }
            }

            for (int i = 0; i < marketModel.Drawbacks.Length; ++i)
            {
                if (marketModel.Drawbacks[i].Feature.ID == blueprintFeatureValue.Feature.ID)
                {
                    productTypeFeatureValue = marketModel.Drawbacks[i];
                    return FeatureClass.Drawback;
                }
            }

            productTypeFeatureValue = null;
            return FeatureClass.Unknown;
        }

        /// <summary>
        /// Seeds features and drawbacks with one entry per market expectation, each with no
        /// blueprint value. It then walks the blueprint's features and either replaces the seeded
        /// entry with the same feature ID or sorts the feature into the remaining lists. The ref
        /// lists are filled in place, not replaced.
        /// </summary>
        private static void CollectProductFeatures(
            engineflats.BlueprintDefinitionState blueprintFlat,
            GameDB gameDB,
            ProductMarketModel marketModel,
            ref List<FeatureState> features,
            ref List<FeatureState> drawbacks,

            ref List<FeatureState> remainingFeatures,
            ref List<FeatureState> remainingDrawbacks)
        {
            for (int i = 0; i < marketModel.ExpectedFeatures.Length; ++i)
            {
                features.Add(new FeatureState(null, marketModel.ExpectedFeatures[i]));
            }

            for (int i = 0; i < marketModel.Drawbacks.Length; ++i)
            {
                drawbacks.Add(new FeatureState(null, marketModel.Drawbacks[i]));
            }

            // Reused across iterations; GetFeatureClassForProduct overwrites it every time, so no
            // value carries over from one feature to the next.
            FeatureValue? desiredVal = null;
            for (int i = 0; i < blueprintFlat.FeaturesLength; ++i)
            {
                var val = new FeatureValue()
                {
                    Feature = gameDB.Features.Find(blueprintFlat.Features(i).Value.FeatureID),
                    Value = blueprintFlat.Features(i).Value.Value
                };

                FeatureClass klass = GetFeatureClassForProduct(gameDB, val, marketModel, out desiredVal);
                FeatureState featureState = new FeatureState(val, desiredVal);

                int idx = -1;

                switch (klass)
                {
                    case FeatureClass.Feature:

                        // Replacing in place keeps the market's ordering of expected features. The
                        // Add branch runs only when no seeded entry has this ID.
                        idx = features.FindIndex((f) => { return f.Feature.ID == featureState.Feature.ID; });
                        if (idx >= 0)
                        {
                            features[idx] = featureState;
                        }
                        else
                        {
                            features.Add(featureState);
                        }

                        break;

                    case FeatureClass.Drawback:

                        idx = drawbacks.FindIndex((f) => { return f.Feature.ID == featureState.Feature.ID; });
                        if (idx >= 0)
                        {
                            drawbacks[idx] = featureState;
                        }
                        else
                        {
                            drawbacks.Add(featureState);
                        }

                        break;

                    // Features that the market neither expects nor lists as drawbacks are placed
                    // by the feature's own IsDrawback flag. For example, an unexpected feature
                    // with IsDrawback set lands in remainingDrawbacks.
                    default:

                        if (featureState.Feature.IsDrawback)
                        {
                            remainingDrawbacks.Add(featureState);
                        }
                        else
                        {
                            remainingFeatures.Add(featureState);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Searches the blueprint's features by ID one by one and returns 0 when the blueprint has
        /// no value for that feature, so an absent feature and a stored 0 look the same.
        /// </summary>
        private static sbyte GetFeatureValueFromBlueprint(ushort featureID, engineflats.BlueprintDefinitionState blueprint)
        {
            for (int i = 0; i < blueprint.FeaturesLength; ++i)
            {
                var val = blueprint.Features(i).Value;
                if (val.FeatureID == featureID)
                {
                    return blueprint.Features(i).Value.Value;
                }
            }

            return 0;
        }

        private static Sprite GetBlueprintIcon(uint blueprintID, SessionManager session)
        {
            Sprite sprite = InventorySlotHelper.GetBlueprintSprite(blueprintID, session);
            return sprite;
        }

        /// <summary>
        /// Produces the bill of base materials for the whole blueprint. Every grid module, plus the
        /// case module, is expanded to base materials and merged by material ID, so the result
        /// holds each material once with its amounts summed.
        /// </summary>
        private static MaterialAmount[] GetBlueprintParts(ModuleOnGrid[] modules, Module caseModule, GameDB gameDB)
        {
            var partList = new List<MaterialAmount>();

            for (int i = 0; i < modules.Length; ++i)
            {
                MaterialAmount[] amounts = GetBaseMaterialAmountsFromModule(modules[i].Module, gameDB);
                for (int j = 0; j < amounts.Length; ++j)
                {
                    AddBaseMaterialToMaterialList(partList, amounts[j]);
                }
            }

            MaterialAmount[] caseMaterials = GetBaseMaterialAmountsFromModule(caseModule, gameDB);
            for (int i = 0; i < caseMaterials.Length; ++i)
            {
                AddBaseMaterialToMaterialList(partList, caseMaterials[i]);
            }

            return partList.ToArray();
        }

        private static int GetIndexOfMaterialInList(List<MaterialAmount> partList, uint id)
        {
            for (int i = 0; i < partList.Count; ++i)
            {
                if (partList[i].Material.ID == id)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Expands a module's inputs recursively. An input that is itself a material module (one
        /// found with an ID above zero) is replaced by that module's own base materials; otherwise
        /// the input is kept as a base material. With inputs X×2 and Y×1, where Y is a material
        /// module needing X×3, the result is a single X×5 entry.
        /// </summary>
        private static MaterialAmount[] GetBaseMaterialAmountsFromModule(Module module, GameDB gameDB)
        {
            var materialList = new List<MaterialAmount>();

            for (int i = 0; i < module.InputMaterials.Length; ++i)
            {
                Module materialModule = gameDB.MaterialModules.Find(module.InputMaterials[i].Material.ID);
                if (materialModule.ID > 0)
                {
                    MaterialAmount[] mats = GetBaseMaterialAmountsFromModule(materialModule, gameDB);
                    for (int j = 0; j < mats.Length; ++j)
                    {
                        AddBaseMaterialToMaterialList(materialList, mats[j]);
                    }
                }
                else
                {
                    AddBaseMaterialToMaterialList(materialList, module.InputMaterials[i]);
                }
            }

            return materialList.ToArray();
        }

        /// <summary>
        /// Merges by material ID: a new ID is appended, and for a known ID the amount is added to
        /// the existing entry.
        /// </summary>
        private static void AddBaseMaterialToMaterialList(List<MaterialAmount> materialList, MaterialAmount baseMaterial)
        {
            int idx = GetIndexOfMaterialInList(materialList, baseMaterial.Material.ID);

            if (idx < 0)
            {
                materialList.Add(baseMaterial);
            }
            else
            {
                // The element is read, changed and stored back, so the updated amount reaches the
                // list even if MaterialAmount is a value type.
                var mat = materialList[idx];
                mat.Amount += baseMaterial.Amount;
                materialList[idx] = mat;
            }
        }

        /// <summary>
        /// Builds a fresh container holding a model for every blueprint definition whose company
        /// state names the given company. Blueprints without a company state are skipped, and
        /// CreateBlueprintModel throws for any matching blueprint that lacks a price state.
        /// </summary>
        private static ModelContainer<BlueprintModel> CreateContainerWithBlueprintsFromCompany(uint companyID, SessionManager session)
        {
            var blueprintsOfCompany = new ModelContainer<BlueprintModel>();
            var blueprintStates = session.StateSync.GetStatesOfType(StateType.BlueprintDefinition);

            foreach (var blueprint in blueprintStates.States)
            {
                if (session.StateSync.TryGetStateOfObject(blueprint.Key, StateType.PartOfCompanyState, out var companyStateBuffer))
                {
                    var partOfCompany = engineflats.PartOfCompanyState.GetRootAsPartOfCompanyState(companyStateBuffer);
                    if (partOfCompany.CompanyID != companyID)
                    {
                        continue;
                    }

                    blueprintsOfCompany.AddModel(CreateBlueprintModel(blueprint.Key, session));
                }
            }

            return blueprintsOfCompany;
        }

        /// <summary>
        /// Scans every market segment state and builds the market model from the first BasicProduct
        /// segment whose MarketID equals the product type ID. Returns null when none matches.
        /// </summary>
        public static ProductMarketModel GetMarketModelForProductType(SessionManager session, ushort productTypeID)
        {
            var segments = session.StateSync.GetStatesOfType(StateType.MarketSegmentStateType);

            foreach (var seg in segments.States)
            {
                var segFlat = engineflats.MarketSegmentState.GetRootAsMarketSegmentState(seg.Value);
                if (segFlat.Type == engineflats.MarketSegmentType.BasicProduct && segFlat.MarketID == productTypeID)
                {
                    return ProductMarketModelBuilder.CreateProductMarketModel(seg.Key, engineflats.MarketSegmentState.GetRootAsMarketSegmentState(seg.Value), session);
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Indexes built blueprint models by product type ID, one ModelContainer per type, and
    /// re-raises each container's add, update and remove events with that type ID attached.
    /// </summary>
    public class BlueprintModelContainer
    {
        public event Action<ushort, ModelContainer<BlueprintModel>, BlueprintModel> ModelAdded;
        public event Action<ushort, ModelContainer<BlueprintModel>, BlueprintModel> ModelUpdated;
        public event Action<ushort, ModelContainer<BlueprintModel>, BlueprintModel> ModelRemoved;

        public Dictionary<ushort, ModelContainer<BlueprintModel>> ModelMap = new Dictionary<ushort, ModelContainer<BlueprintModel>>();

        public void UpdateOrAdd(BlueprintModel model)
        {
            ushort prodTypeID = model.Type.ID;

            // A type's container is created the first time a model of that type arrives. Its
            // handlers capture prodTypeID so listeners can tell which type changed.
            if (!ModelMap.TryGetValue(prodTypeID, out ModelContainer<BlueprintModel> container))
            {
                container = new ModelContainer<BlueprintModel>();
                container.ModelAdded += (c, m) => { this.ModelAdded(prodTypeID, c, m); };
                container.ModelUpdated += (c, m) => { this.ModelUpdated(prodTypeID, c, m); };
                container.ModelRemoved += (c, m) => { this.ModelRemoved(prodTypeID, c, m); };
                ModelMap.Add(prodTypeID, container);
            }

            // The container decides whether this is an add or an update and raises the matching
            // event.
            container.UpdateOrAddModel(model);
        }

        /// <summary>
        /// Entity IDs are searched across every type's container, and the search stops at the first
        /// container that removes the ID.
        /// </summary>
        public bool RemoveModel(uint entityID)
        {
            foreach (var container in ModelMap)
            {
                if (container.Value.RemoveModelByID(entityID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches all containers in turn and returns null when none holds the entity.
        /// </summary>
        public BlueprintModel FindModel(uint entityID)
        {
            foreach (var container in ModelMap)
            {
                int index = container.Value.FindIndexByID(entityID);
                if(index >= 0)
                {
                    return container.Value[index];
                }
            }

            return null;
        }

        public ModelContainer<BlueprintModel> FindModelContainer(ushort productTypeID)
        {
            if (ModelMap.TryGetValue(productTypeID, out ModelContainer<BlueprintModel> model))
                return model;
            return null;
        }

        /// <summary>
        /// Flattens every container into one array, grouped by product type in the map's
        /// enumeration order.
        /// </summary>
        public BlueprintModel[] CollectModels()
        {
            var blueprints = new List<BlueprintModel>();

            foreach(var map in ModelMap)
            {
                ModelContainer<BlueprintModel> bpList = map.Value;
                for(int i = 0; i < bpList.Count; ++i)
                {
                    blueprints.Add(bpList[i]);
                }
            }

            return blueprints.ToArray();
        }

        /// <summary>
        /// Flattens the same way but keeps only models whose owner company matches. Blueprints that
        /// had no company state were built with company ID 0.
        /// </summary>
        public BlueprintModel[] CollectModelsWithCompanyID(uint companyID)
        {
            var blueprints = new List<BlueprintModel>();

            foreach (var map in ModelMap)
            {
                ModelContainer<BlueprintModel> bpList = map.Value;
                for (int i = 0; i < bpList.Count; ++i)
                {
                    BlueprintModel model = bpList[i];
                    if(model.OwnerCompnayID == companyID)
                    {
                        blueprints.Add(bpList[i]);
                    }    
                }
            }

            return blueprints.ToArray();
        }
    }

    /// <summary>
    /// Holds a purchase order: when it started, the arrival interval, and the materials ordered
    /// with their quantity and per-stack price.
    /// </summary>
    public class BuyPlaceStateModel
    {
        public struct BuyPlaceEntry
        {
            public CraftingMaterial Material;
            public ushort Quantity;
            public ushort StackPrice;
        };

        public readonly float OrderStartTime;
        public readonly float OrderArriveInterval;
        public readonly BuyPlaceEntry[] Entries;

        public BuyPlaceStateModel(float startTime, float arriveInterval, BuyPlaceEntry[] entries)
        {
            OrderStartTime = startTime;
            OrderArriveInterval = arriveInterval;
            Entries = entries;
        }

        /// <summary>
        /// Sums StackPrice times Quantity over all entries as an int. Entries of 10×3 and 5×4 give
        /// 30 + 20 = 50, and an empty order gives 0.
        /// </summary>
        public int CalculateTotalCost()
        {
            int total = 0;
            for (int i = 0; i < this.Entries.Length; i++)
            {
                total = total + this.Entries[i].StackPrice * (int)this.Entries[i].Quantity;
            }
            return total;
        }

        /// <summary>
        /// Counts stacks, not cost: the same two entries give 3 + 4 = 7.
        /// </summary>
        public int CalculateTotalStackAmount()
        {
            int num = 0;
            for (int i = 0; i < this.Entries.Length; i++)
            {
                num += (int)this.Entries[i].Quantity;
            }
            return num;
        }
    }
}
