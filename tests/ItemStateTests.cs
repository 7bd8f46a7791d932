/*
 * Builds a GameDB by hand with only the manifest and materials that one construction needs. It
 * encodes an inventory table with the shared Table helper, reads it back as an InventoryState and
 * checks what MaterialCalculator reports missing. It uses no engine or session and is not in the
 * Engine collection.
 */
using System.Collections.Generic;
using engineflats;
using FlatBuffers;
using GalroLio;
using GalroLio.Assets;
using Xunit;
using static Tests.StatePackets;
using InventorySlot = engineflats.InventorySlot;

namespace Tests
{
    /// <summary>
    /// Inventory tables, decoded by the game's code that reads them.
    /// </summary>
    public class ItemStateTests
    {
        [Fact]
        public void MaterialCalculatorSumsTheMaterialSlotsOfAnInventoryState()
        {
            var wood = new CraftingMaterial { Name = "wood" };
            // Buildable 9 needs 10 of material 1 and 4 of material 2; the manifest holds only what
            // this lookup reads.
            var db = new GameDB
            {
                Manifest = new GameDataManifest
                {
                    BuildableProperties = new Dictionary<int, BuildablePropertyManifest>
                    {
                        [9] = new BuildablePropertyManifest
                        {
                            NeededMaterials = new[]
                            {
                                new MaterialAmountManifest { MaterialID = 1, Amount = 10 },
                                new MaterialAmountManifest { MaterialID = 2, Amount = 4 }
                            }
                        }
                    }
                },
                Materials = new DataDict<ushort, CraftingMaterial>(null)
            };
            // Material ids 1 and 2 must resolve in Materials, because the result carries the
            // material object, which is checked by reference below.
            db.Materials.Add(1, wood);
            db.Materials.Add(2, new CraftingMaterial { Name = "stone" });
            // Wood: 4 + 3 of the 10 needed. Stone: the entity slot's id and amount don't count, the last slot covers it.
            byte[] inventory = Table(b => InventoryState.CreateInventoryState(b, InventoryState.CreateSlotsVector(b, new[]
            {
                InventorySlot.CreateInventorySlot(b, contentType: InventorySlotContentType.Material, contentMaterialID: 1, contentMaterialAmount: 4),
                InventorySlot.CreateInventorySlot(b),
                InventorySlot.CreateInventorySlot(b, contentType: InventorySlotContentType.Material, contentMaterialID: 1, contentMaterialAmount: 3),
                InventorySlot.CreateInventorySlot(b, contentType: InventorySlotContentType.Entity, contentMaterialID: 2, contentMaterialAmount: 9, contentEntity: 77),
                InventorySlot.CreateInventorySlot(b, contentType: InventorySlotContentType.Material, contentMaterialID: 2, contentMaterialAmount: 4)
            })));

            // Stone's 4 in the last slot meet its 4 needed, so only wood, at 4 + 3 = 7 of 10, is
            // short.
            var missing = new MaterialCalculator(db).GetMissingMaterialsForConstruction(9, InventoryState.GetRootAsInventoryState(new ByteBuffer(inventory)));

            GalroLio.Assets.MaterialAmount only = Assert.Single(missing);
            Assert.Same(wood, only.Material);
            // The entry's amount is the manifest's full 10, not the 3 still lacking.
            Assert.Equal(10u, only.Amount);
        }
    }
}
