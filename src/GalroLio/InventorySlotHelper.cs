/*
 * Turns a slot's data into what the UI shows: tooltip text, a name, a sprite, or a 3D model
 * spawned under a slot transform. The public entry points check the data in much the same priority
 * order: held material, then required material, then held object, then required component or an
 * empty slot. Object details come from StateSynchronizer lookups of per-object states read as flat
 * buffers. Materials and modules come from GameDB tables. Model spawning falls back from a product
 * model to an object-look model, and from a module model to a generic material model.
 */
using System.Text;
using UnityEngine;
using Utilities;
using Utilities.Localization;
using GalroLio.Assets;
using GalroLio.Utilities;
using GalroLio.GUI;

namespace GalroLio
{
    public static class InventorySlotHelper
    {
        /// <summary>
        /// Builds a rich-text tooltip with the blueprint name in bold on the first line, followed
        /// by one colored line per grid module with an inline icon and the module name. Returns an
        /// empty string when the blueprint definition state is not available.
        /// </summary>
        private static string GetProductTooltip(engineflats.ProductState productState, GameDB gameDB, StateSynchronizer stateSync)
        {

            var sb = new StringBuilder();
            global::FlatBuffers.ByteBuffer bpStateByteBuff;
            if (!stateSync.TryGetStateOfObject(productState.BlueprintID, StateType.BlueprintDefinition, out bpStateByteBuff))
                return sb.ToString();

            var blueprintState = engineflats.BlueprintDefinitionState.GetRootAsBlueprintDefinitionState(bpStateByteBuff);
            sb.Append("<line-height=150%><b>").Append(blueprintState.Name).AppendLine("</b>");

            for (int i = 0; i < blueprintState.GridModulesLength; ++i)
            {
                sb.Append("<color=#68BCA3>");
                var moduleID = blueprintState.GridModules(i).Value.ModuleID;
                // A module ID of 0 marks an empty grid cell, and no module line is added for it.
                if (moduleID == 0)
                    continue;
                Module module = gameDB.Modules.Find(moduleID);
                sb.Append(AssetUtility.GetInlineModuleIconString(module)).Append(" ")
                    .Append(module.Name).AppendLine("</color>");
            }
            
            return sb.ToString();
        }

        public static string GetTooltip(InventorySlotData data, GameDB gameDB, StateSynchronizer stateSync) 
        {
            if(data.IsMaterial) 
            {
                Module module = gameDB.MaterialModules.Find(data.MaterialID);
                // A material that also has a module entry with a nonzero ID uses the module
                // tooltip; otherwise the material tooltip is used.
                if(module.ID > 0) 
                {
                    return AssetUtility.GetModuleTooltip(module);
                }
                CraftingMaterial material = gameDB.Materials.Find(data.MaterialID);
                return AssetUtility.GetMaterialTooltip(material);
            }
            else if(data.RequiredMaterialID > 0) 
            {
                return gameDB.Materials.Find(data.RequiredMaterialID).Name;
            }
            else if(data.IsObject) 
            {
                string result = string.Empty;
                // Product state wins over name state. Info text is appended to either one after
                // two newlines. An object with only an info state therefore gets text that starts
                // with "\n\n" and is returned as is; the ID placeholder is used only when no state
                // produced any text.
                if (stateSync.TryGetStateOfObject(data.ObjectID, StateType.Product, out var pBPData))
                {
                    var productState = engineflats.ProductState.GetRootAsProductState(pBPData);
                    result = GetProductTooltip(productState, gameDB, stateSync);
                }
                else if (stateSync.TryGetStateOfObject(data.ObjectID, StateType.Name, out var nData))
                {
                    var nameState = engineflats.NameState.GetRootAsNameState(nData);
                    result = nameState.Name.LocalizeAndParse();
                }
                if (stateSync.TryGetStateOfObject(data.ObjectID, StateType.InfoStateType, out var infoData))
                {
                    var infoState = engineflats.InfoState.GetRootAsInfoState(infoData);
                    result += "\n\n";
                    // Replacement parameters are collected in order and then substituted into the
                    // localized string keyed by InfoLocStr.
                    string[] replaceStrings = new string[infoState.ReplacementParamsLength];
                    for (int i = 0; i < replaceStrings.Length; ++i)
                    {
                        replaceStrings[i] = infoState.ReplacementParams(i);
                    }
                    result += Localizer.Instance[infoState.InfoLocStr].ParseText(replaceStrings);
                }

                if (string.IsNullOrEmpty(result))
                    return "<object "+data.ObjectID+">" ;
                return result;
            }
            else if(data.RequiredComponent > 0) 
            {
                return "<required component "+data.RequiredComponent+">";
            }

            // Returns null for an empty slot that has no required material or component.
            return null;
        }

        /// <summary>
        /// Uses the same priority as GetTooltip but returns only a name. An object without a name
        /// state is shown as "&lt;object ID&gt;".
        /// </summary>
        public static string GetNameString(InventorySlotData data, GameDB gameDB, StateSynchronizer stateSync) 
        {
            if(data.IsMaterial) 
            {
                return gameDB.Materials.Find(data.MaterialID).Name;
            }
            else if(data.RequiredMaterialID > 0) 
            {
                return gameDB.Materials.Find(data.RequiredMaterialID).Name;
            }
            else if(data.IsObject) 
            {
                if (stateSync.TryGetStateOfObject(data.ObjectID, StateType.Name, out var nData))
                {
                    var nameState = engineflats.NameState.GetRootAsNameState(nData);
                    return nameState.Name.LocalizeAndParse();
                }
                return "<object "+data.ObjectID+">";
            }
            else if(data.RequiredComponent > 0) 
            {
                return "<required component "+data.RequiredComponent+">";
            }

            return null;
        }
        
        /// <summary>
        /// Returns the icon of the material found in the materials table.
        /// </summary>
        public static Sprite GetMaterialSprite(GameDB gameDB, ushort materialID)
        {
            CraftingMaterial material = gameDB.Materials.Find(materialID);
            return material.Icon;
        }

        /// <summary>
        /// Returns null when the object has no product state; otherwise the sprite is rendered from
        /// the product's blueprint.
        /// </summary>
        public static Sprite GetProductSprite(uint productID, SessionManager session)
        {
            if (!session.StateSync.TryGetStateOfObject(productID, StateType.Product, out var productStateData))
                return null;
            
            var productState = engineflats.ProductState.GetRootAsProductState(productStateData);
            return GetBlueprintSprite(productState.BlueprintID, session);
        }

        /// <summary>
        /// Builds the blueprint model without an icon and returns null if that fails. A missing
        /// product asset yields the default sprite. Otherwise the icon generator renders an image
        /// from the form-factor prefab, tags, color variance, rotation and inverse scale.
        /// </summary>
        public static Sprite GetBlueprintSprite(uint blueprintID, SessionManager session)
        {
            BlueprintModel bpModel = BlueprintModelBuilder.CreateBlueprintModelNoIcon(blueprintID, session, session.GameDB, session.GameTimeManager);
            if (bpModel == null) 
                return null;

            string[] tags = bpModel.Tags;
            var productAsset = session.AssetDB.ProductModelAssets.Find(bpModel.Type.ProductAssetID);
            if (productAsset == null)
            {
                return session.GameDB.Assets.Sprites.DefaultValue;
            }
            ProductVisualization productViz = productAsset.FormFactors[bpModel.FormFactor].ModelPrefab;
            var image = new DynamicProductVisualizationImage( productViz, tags, bpModel.ColorVariance, productAsset.Rotation, productAsset.InverseScale);
            var icon = session.ProductIconGenerator.GetImage(image);
            
            return icon;
        }

        public static Sprite GetSprite(InventorySlotData data, SessionManager session) 
        {
            if(data.IsMaterial) 
            {
                return GetMaterialSprite(session.GameDB, data.MaterialID);
            }
            else if(data.RequiredMaterialID > 0) 
            {
                return GetMaterialSprite(session.GameDB, data.RequiredMaterialID);
            }
            else if(data.IsObject) 
            {
                // For an object, a product sprite is tried first, then the asset named by its icon
                // state, then the default sprite.
                var productSprite = GetProductSprite(data.ObjectID, session);
                if (productSprite != null)
                {
                    return productSprite;
                }
                        
                if (session.StateSync.TryGetStateOfObject(data.ObjectID, StateType.Icon, out var iData))
                {
                    var iconState = engineflats.IconState.GetRootAsIconState(iData);
                    string hash = iconState.IconAssetID;
                    return session.GameDB.Assets.Sprites.Find(hash);
                }
                return session.GameDB.Assets.Sprites.DefaultValue;
            }
            else if(data.HasToBeEntity && data.IsEmpty)
            {
                return session.AssetCollection.Sprites.Find("icons_common/product");
            }
            else if(data.IsEmpty)
            {
                return null;
            }

            return session.GameDB.Assets.Sprites.DefaultValue;
        }

        /// <summary>
        /// Objects try a product model first and then an object-look model. A held material, or a
        /// required material when showRequiredMaterial is set, tries a module model first and then
        /// a material model. Returns null when nothing was spawned.
        /// </summary>
        public static GameObject SpawnModel(InventorySlotData slotData, Transform slot, SessionManager session, bool showRequiredMaterial = false) 
        {
            GameObject model = null;
            if (slotData.IsObject)
            {
                // If the product must wait for the player, this callback reruns SpawnModel for the
                // same slot once player data is available. The model from that later call is not
                // returned to the original caller.
                model = SpawnProduct(slotData.ObjectID, slot, session, () =>
                {
                    SpawnModel(slotData, slot, session);
                });

                // A deferred product spawn also returns null here, so the object-look model is
                // tried immediately as well.
                if (model == null)
                {
                    model = SpawnObject(slotData.ObjectID, slot, session);
                }
            }
            else if (slotData.IsMaterial || (slotData.RequiredMaterialID > 0 && showRequiredMaterial))
            {
                // A held material takes priority over the required one.
                var materialId = !slotData.IsMaterial ? slotData.RequiredMaterialID : slotData.MaterialID;
                model = SpawnModule(materialId, slot,session);
                if (model == null)
                {
                    model = SpawnMaterial(materialId, slot, session);
                }
            }

            return model;
        }
        
        /// <summary>
        /// Requires a product state. If the local player is not set yet, it registers the redo
        /// callback and returns null. Otherwise it spawns the product prefab at the slot origin,
        /// applies its sprite and resets the scale to one.
        /// </summary>
        static GameObject SpawnProduct(uint id, Transform slot, SessionManager session, System.Action redoMethod)
        {
            if (session.StateSync.TryGetStateOfObject(id, StateType.Product, out var pData))
            {
                if (session.Player == null)
                {
                    session.PlayerData.WhenAvailable(player => { redoMethod.Invoke(); });
                    return null;
                }
                
                GameObject modelPrefab;
                Sprite modelSprite;
                ItemRepresentationHelper.GetProductModelAndSprite(out modelPrefab, out modelSprite, session, id);
                var model = modelPrefab.Spawn(slot, Vector3.zero, Quaternion.identity);
                ItemRepresentationHelper.SetSpriteOfMaterialRepresentation(ref model, modelSprite);
                
                model.transform.localScale = Vector3.one;

                // Returns the spawned instance.
                return model;
            }

            return null;
        }
        
        /// <summary>
        /// Spawns the model named by the object's look state and then lifts it onto the slot.
        /// Returns null when there is no look state or the asset is not found.
        /// </summary>
        static GameObject SpawnObject(uint id, Transform slot, SessionManager session)
        {
            if (session.StateSync.TryGetStateOfObject(id, StateType.ObjectLook, out var oData))
            {
                var lookState = engineflats.ObjectLookState.GetRootAsObjectLookState(oData);
                GameObject modelPrefab = session.GameDB.Assets.Models.Find(lookState.ModelAssetID);
                if (modelPrefab != null) 
                {
                    GameObject model = modelPrefab.Spawn(slot, Vector3.zero, Quaternion.identity);
                    var bounds = model.GetCombinedBounds();
                    CalculatePosition(model.transform, bounds);

                    return model;
                }
            }
            return null;
        }

        /// <summary>
        /// Spawns only when the material has its own model that differs from the default model
        /// asset. The local rotation is set explicitly to 270° about x so the orientation holds
        /// relative to the slot.
        /// </summary>
        static GameObject SpawnModule(ushort id, Transform slot, SessionManager session)
        {
            if (session.GameDB.Materials.TryGet(id, out var materialData))
            {
                if (materialData.Model != null && materialData.Model != session.GameDB.Assets.Models.DefaultValue)
                {
                    var model = materialData.Model.Spawn(slot, Vector3.zero, Quaternion.Euler(270f,0f,0f));
                    model.transform.localRotation = Quaternion.Euler(270f,0f,0f);
                    model.transform.localScale = Vector3.one;
                    return model;
                }
            }

            return null;
        }

        /// <summary>
        /// Falls back to the generic material representation and applies the material's sprite to
        /// it.
        /// </summary>
        static GameObject SpawnMaterial(ushort id, Transform slot, SessionManager session)
        {
            if (session.GameDB.Materials.TryGet(id, out var materialData))
            {
                GameObject modelPrefab;
                Sprite modelSprite;
                ItemRepresentationHelper.GetMaterialModelAndSprite(out modelPrefab, out modelSprite, session, id);
                var model = modelPrefab.Spawn(slot, Vector3.zero, Quaternion.identity);
                ItemRepresentationHelper.SetSpriteOfMaterialRepresentation(ref model, modelSprite);
                
                model.transform.localScale = Vector3.one;
                
                return model;
            }

            return null;
        }
        
        /// <summary>
        /// Raises the model by extents.y minus center.y, which moves the lowest point of the bounds
        /// to zero height. For example, center.y 0 and extents.y 1 give y = 1. Rotation and scale
        /// are reset as well.
        /// </summary>
        static void CalculatePosition(Transform model, Bounds modelBounds) 
        {
            float y = (modelBounds.extents.y - modelBounds.center.y);
            model.localPosition = new Vector3(0,y,0);
            model.localRotation = Quaternion.identity;
            model.localScale = Vector3.one;
        }
    }
}
