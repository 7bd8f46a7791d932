/*
 * Conveyor content in a byte: Entity is zero, Material is one.
 */
namespace engineflats
{
  public enum ConveyorContentType : byte
  {
    Entity,
    Material
  }
}
