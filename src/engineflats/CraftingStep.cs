/*
 * Crafting job steps in one byte; NotStarted is zero and AssemblingProduct is six.
 */
namespace engineflats
{
  public enum CraftingStep : byte
  {
    NotStarted,
    Switching,
    TransportingInputMaterials,
    Crafting,
    TransportingOutputMaterials,

    /// <summary>
    /// Product Assembly Specific
    /// </summary>
    GettingProduct,
    AssemblingProduct
  }
}
