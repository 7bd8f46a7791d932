/*
 * Holds an entity ID with a slot index as one value, where two values are equal only when both
 * fields match.
 */
namespace GalroLio.GUI
{
    public struct ConnectionEntity
    {
        public uint EntityID;
        public int SlotIndex;

        public ConnectionEntity(uint entityId, int slotIndex)
        {
            EntityID = entityId;
            SlotIndex = slotIndex;
        }

        public static bool operator ==(ConnectionEntity a, ConnectionEntity b) => a.EntityID == b.EntityID && a.SlotIndex == b.SlotIndex;

        public static bool operator !=(ConnectionEntity a, ConnectionEntity b) => !(a == b);

        /// <summary>
        /// Only a value with ID 0 and slot -1 compares equal to Invalid.
        /// </summary>
        public static readonly ConnectionEntity Invalid = new ConnectionEntity { EntityID = 0, SlotIndex = -1 };
    }
}
