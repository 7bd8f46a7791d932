/*
 * Data types the GUI uses to describe an entity's logistics: per-slot reservations, connections to
 * other entities and capacity, plus per-inventory restrictions. LogisticsSlot answers whether it
 * is linked to a given entity through either connection list. LogisticsModel answers whether a
 * crafter-style setup still lacks connections and whether any inventory carries a restriction. The
 * model starts with empty collections that callers fill after construction.
 */
using System.Collections.Generic;

using GalroLio.Assets;

namespace GalroLio.GUI
{
    public struct OutputConnectionEntity
    {
        public ConnectionEntity CEntity;
        public uint SplitValue;
        /// <summary>
        /// Pairs a connection with its split value; the entity ID and slot index go into the nested
        /// CEntity.
        /// </summary>
        public OutputConnectionEntity(uint entity, int slot, uint splitValue)
        {
            CEntity.EntityID = entity;
            CEntity.SlotIndex = slot;
            SplitValue = splitValue;
        }
    }

    public struct LogisticsReservation
    {
        public ReservationType ReservationType;
        public ItemType ItemType;
        public int Slot;

        public LogisticsReservation(ReservationType reservationType, engineflats.ItemTypes type, uint id, int slot)
        {
            ReservationType = reservationType;
            ItemType.Type = type;
            ItemType.Id = id;
            Slot = slot;
        }
    }

    public struct LogisticsSlot
    {
        public LogisticsReservation Reservation;
        public List<OutputConnectionEntity> OutputConnections;
        public List<ConnectionEntity> InputConnections;
        public bool OutputConnectionAvailable;
        public bool InputConnectionAvailable;
        public uint Capacity;

        public LogisticsSlot(LogisticsReservation reservation, List<OutputConnectionEntity> outputConnections, List<ConnectionEntity> inputConnections, bool outputConnectionAvailable, bool inputConnectionAvailable, uint capacity)
        {
            Reservation = reservation;
            OutputConnections = outputConnections;
            InputConnections = inputConnections;
            OutputConnectionAvailable = outputConnectionAvailable;
            InputConnectionAvailable = inputConnectionAvailable;
            Capacity = capacity;
        }

        /// <summary>
        /// Checks output connections first, then inputs, returning true on the first entity ID
        /// match; both lists must be non-null.
        /// </summary>
        public bool ConnectedTo(uint entityId)
        {
            for (int i = 0; i < OutputConnections.Count; i++)
            {
                OutputConnectionEntity e = OutputConnections[i];
                if (e.CEntity.EntityID == entityId)
                {
                    return true;
                }
            }
            for (int i = 0; i < InputConnections.Count; i++)
            {
                ConnectionEntity e = InputConnections[i];
                if (e.EntityID == entityId)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class LogisticsModel : IIDOwner
    {
        public readonly uint ID;
        public Dictionary<int, int> ReservationToRepresentation;
        public List<LogisticsSlot> Slots;
        public List<int> InventoryRestrictoins;
        public bool ReservationAvailable;
        public bool ChangeableByPlayer;
        /// <summary>
        /// Sentinel in InventoryRestrictoins for an inventory with no restriction; HasRestrictions
        /// treats every other value as a restriction.
        /// </summary>
        public const int NoRestriction = -1;

        public LogisticsModel(uint id)
        {
            ID = id;
            InventoryRestrictoins = new List<int>();
            Slots = new List<LogisticsSlot>();
            ReservationToRepresentation = new Dictionary<int, int>();
        }

        /// <summary>
        /// Scans slots in order. The first slot without the Transformation flag ends the scan with
        /// false. A Transformation slot flagged Input with no input connections, or flagged Output
        /// with no output connections, ends the scan with true. For example, a Transformation|Input
        /// slot with 0 inputs followed by a non-Transformation slot gives true, but the same two
        /// slots in reverse order give false. An empty slot list gives false.
        /// </summary>
        public bool HasMissingCrafterConnections
        {
            get
            {
                foreach (var slot in Slots)
                {
                    if (!slot.Reservation.ReservationType.HasFlags(ReservationType.Transformation))
                        return false; // Missing crafter connections means that all slots are transformation

                    if (slot.Reservation.ReservationType.HasFlags(ReservationType.Input) && slot.InputConnections.Count == 0)
                        return true;

                    if (slot.Reservation.ReservationType.HasFlags(ReservationType.Output) && slot.OutputConnections.Count == 0)
                        return true;
                }
                return false;
            }
        }

        public uint GetID()
        {
            return ID;
        }

        /// <summary>
        /// True as soon as one entry differs from NoRestriction; an empty list gives false.
        /// </summary>
        public bool HasRestrictions()
        {
            for (int i = 0; i < InventoryRestrictoins.Count; i++)
            {
                if (InventoryRestrictoins[i] != NoRestriction)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
