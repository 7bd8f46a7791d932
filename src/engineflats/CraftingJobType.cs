/*
 * Crafting job kind in a byte: ModuleStepCrafting zero, ProductAssembly one.
 */
namespace engineflats
{
  public enum CraftingJobType : byte
  {
    ModuleStepCrafting,
    ProductAssembly
  }
}
