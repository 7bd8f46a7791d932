/*
 * Builds a generic EntityModel from an entity's Name and Icon states, adding optional
 * caller-supplied text and an outline target. The name is localized and parsed, and the icon ID is
 * resolved through the game database's sprite collection. Both states are required: a missing one
 * makes the builder throw an exception rather than return a partial model.
 */
using UnityEngine;
using FlatBuffers;
using GalroLio.Assets;

namespace GalroLio.GUI
{
    [System.Serializable]
    public class EntityModel
    {
        public readonly uint ID;
        public readonly string Name;
        public readonly Sprite Icon;
        public readonly string CustomText;

        public readonly IOutlineable OutlinedObject;

        public EntityModel(uint id, string name, Sprite icon, string customText, IOutlineable outlinedObject)
        {
            ID = id;
            Name = name;
            Icon = icon;
            CustomText = customText;

            OutlinedObject = outlinedObject;
        }
    }

    public static class EntityModelBuilder
    {
        /// <summary>
        /// customText defaults to an empty string and outlinedObject to null; both are passed to
        /// the model unchanged.
        /// </summary>
        public static EntityModel CreateGeneralEntityModel(uint entityID, StateSynchronizer stateSync, GameDB gameDB,
                                    string customText = "", IOutlineable outlinedObject = null)
        {
            EntityModel general = new EntityModel(entityID,
                                                  GetEntityName(entityID, stateSync),
                                                  GetEntitySprite(entityID, stateSync, gameDB),
                                                  customText, outlinedObject);
            return general;
        }

        private static string GetEntityName(uint entityID, StateSynchronizer stateSync)
        {
            if (stateSync.TryGetStateOfObject(entityID, StateType.Name, out ByteBuffer buffer))
            {
                engineflats.NameState nameState = engineflats.NameState.GetRootAsNameState(buffer);
                return nameState.Name.LocalizeAndParse();
            }

            throw new System.Exception($"[EntityModelBuilder.GetEntityName] entity id={entityID} does not have a Name state!");
        }

        /// <summary>
        /// Throws if the entity has no Icon state; otherwise the icon asset ID string from the
        /// flatbuffer selects the sprite through gameDB.Assets.Sprites.Find.
        /// </summary>
        private static Sprite GetEntitySprite(uint entityID, StateSynchronizer stateSync, GameDB gameDB)
        {
            if (stateSync.TryGetStateOfObject(entityID, StateType.Icon, out ByteBuffer buffer))
            {
                engineflats.IconState iconState = engineflats.IconState.GetRootAsIconState(buffer);
                string spriteID = iconState.IconAssetID;
                return gameDB.Assets.Sprites.Find(spriteID);
            }

            throw new System.Exception($"[EntityModelBuilder.GetEntityName] entity id={entityID} does not have an Icon state!");
        }
    }
}
