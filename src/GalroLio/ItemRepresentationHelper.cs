/*
 * Chooses the container model prefab and the icon sprite that represent an inventory item. Models
 * come from the session's asset collection, and icons come from its game database through
 * InventorySlotHelper. Material ids are ushort, so a uint id passed down a material path is
 * truncated by the cast: 65537 becomes 1.
 */
using UnityEngine;

namespace GalroLio {
    public static class ItemRepresentationHelper {
        public const string _materialModelName = "containers/containerbox_material";
        public const string _moduleModelName = "containers/containerbox_module";
        public const string _productModelName = "containers/containerbox_product";
        
    public static void GetModelAndSprite(out GameObject model, out Sprite sprite, SessionManager session, bool isMaterial, uint id)
    {
      if (isMaterial)
        ItemRepresentationHelper.GetMaterialModelAndSprite(out model, out sprite, session, (ushort) id);
      else
        ItemRepresentationHelper.GetProductModelAndSprite(out model, out sprite, session, id);
    }

    public static void GetMaterialModelAndSprite(
      out GameObject model,
      out Sprite sprite,
      SessionManager session,
      ushort id)
    {
      // Materials listed in MaterialModules get the module box model and all others get the plain
      // material box. The sprite comes from the same lookup either way.
      if (session.GameDB.MaterialModules.ContainsKey(id))
        model = session.AssetCollection.Models.Find(ItemRepresentationHelper._moduleModelName);
      else
        model = session.AssetCollection.Models.Find(ItemRepresentationHelper._materialModelName);
      sprite = InventorySlotHelper.GetMaterialSprite(session.GameDB, id);
    }

    public static void GetSprite(out Sprite sprite, SessionManager session, ItemType itemType)
    {
      // Products are shown by their blueprint sprite here, and every other item type is treated as
      // a material.
      if (itemType.Type == engineflats.ItemTypes.Product)
        ItemRepresentationHelper.GetBlueprintSprite(out sprite, session, itemType.Id);
      else
        ItemRepresentationHelper.GetMaterialSprite(out sprite, session, (ushort) itemType.Id);
    }

    public static void GetMaterialSprite(out Sprite sprite, SessionManager session, ushort id) => sprite = session.GameDB.Materials[id].Icon;

    public static void GetProductModelAndSprite(
      out GameObject model,
      out Sprite sprite,
      SessionManager session,
      uint id)
    {
      model = session.AssetCollection.Models.Find(ItemRepresentationHelper._productModelName);
      sprite = InventorySlotHelper.GetProductSprite(id, session);
    }

    public static void GetProductSprite(out Sprite sprite, SessionManager session, uint id) => sprite = InventorySlotHelper.GetProductSprite(id, session);

    public static void GetBlueprintSprite(out Sprite sprite, SessionManager session, uint id) => sprite = InventorySlotHelper.GetBlueprintSprite(id, session);

    /// <summary>
    /// The root needs a MaterialRepresentation component; without one, GetComponent returns null
    /// and the call throws.
    /// </summary>
    public static void SetSpriteOfMaterialRepresentation(ref GameObject repObject, Sprite sprite) {
      repObject.GetComponent<MaterialRepresentation>().SetSprite(sprite);
      // GetComponentsInChildren also returns a SpriteRenderer on the root object, so every
      // renderer in the hierarchy shows the same sprite.
      foreach (SpriteRenderer componentsInChild in repObject.GetComponentsInChildren<SpriteRenderer>())
        componentsInChild.sprite = sprite;
    }
  }
}
