/*
 * Works out which materials a buildable needs that the player's inventory lacks.
 * GetMissingMaterialsForConstruction reads the buildable's needed materials from the game database
 * manifest. It asks GetMissingMaterialAmountInInventory how much of each is short and returns
 * every short material as an array.
 */
using GalroLio.Assets;
using engineflats;
using System.Collections.Generic;
using MaterialAmount = GalroLio.Assets.MaterialAmount;

namespace GalroLio
{
    public class MaterialCalculator
    {
        GameDB _gameDB;
        public MaterialCalculator(GameDB gameDB)
        {
            _gameDB = gameDB;
        }

        public MaterialAmount[] GetMissingMaterialsForConstruction(uint buildableID, InventoryState playerInventory)
        {
            List<MaterialAmount> missingMaterials = new List<MaterialAmount>();
            // An id with no manifest entry yields an empty array.
            if (_gameDB.Manifest.BuildableProperties.TryGetValue((int)buildableID, out BuildablePropertyManifest buildableProperties))
            {
                foreach (MaterialAmountManifest material in buildableProperties.NeededMaterials)
                {
                    uint missingMaterialAmount = GetMissingMaterialAmountInInventory(playerInventory, material.MaterialID, material.Amount);
                    if (missingMaterialAmount > 0)
                    {
                        CraftingMaterial craftMaterial = _gameDB.Materials.Find(material.MaterialID);
                        // Materials absent from the material database are skipped, so they never
                        // show up as missing.
                        if (craftMaterial != null)
                        {
                            missingMaterials.Add(new MaterialAmount(craftMaterial, material.Amount));
                        }
                    }
                }
            }
            return missingMaterials.ToArray();
        }

        /// <summary>
        /// Subtracts matching material slots from the need until it is covered. Example: a need of
        /// 10 with slots holding 4 and 3 leaves 3 missing, while slots of 4 and 8 return 0 at the
        /// second slot.
        /// </summary>
        private uint GetMissingMaterialAmountInInventory(InventoryState inventory, ushort materialID, uint materialAmount)
        {
            uint missing = materialAmount;
            for (int i = 0; i < inventory.SlotsLength; i++)
            {
                engineflats.InventorySlot slot = inventory.Slots(i).Value;
                if ((slot.ContentType == InventorySlotContentType.Material) && (slot.ContentMaterialID == materialID))
                {
                    // Checking before subtracting keeps the unsigned count from wrapping below
                    // zero when a slot holds more than is still needed.
                    if (missing <= slot.ContentMaterialAmount)
                    {
                        return 0;
                    }
                    missing -= slot.ContentMaterialAmount;
                }
            }
            return missing;
        }
    }
}
