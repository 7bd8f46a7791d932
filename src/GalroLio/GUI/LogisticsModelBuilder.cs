/*
 * Turns a serialized logistics state into a LogisticsModel for the GUI. CreateLogisticsModel first
 * copies the inventory restriction list. Then, for each flat slot, it builds a reservation, the
 * slot's output and input connections, and a total item capacity derived from how many restriction
 * entries name that slot. Material capacities need stack sizes from the session's game database,
 * so that database must already be loaded.
 */
using System;
using System.Collections.Generic;

using FlatBuffers;
using engineflats;

using GalroLio.Assets;

namespace GalroLio.GUI
{
    class LogisticsModelBuilder
    {
        public LogisticsModelBuilder()
        {
        }

        public static LogisticsModel CreateLogisticsModel(uint id, ByteBuffer buffer, SessionManager session)
        {
            LogisticsState flatMessage = LogisticsState.GetRootAsLogisticsState(buffer);
            LogisticsModel model = new LogisticsModel(id);

            // Restrictions are copied before the slot loop because each slot's stack count below
            // searches this list.
            for (int i = 0; i < flatMessage.InventoryRestrictionsLength; i++)
            {
                model.InventoryRestrictoins.Add(flatMessage.InventoryRestrictions(i));
            }

            for (int i = 0; i < flatMessage.SlotsLength; i++)
            {
                // Calling Value on an absent slot or reservation throws, so every slot in the
                // message must carry a reservation.
                engineflats.LogisticsSlot flatSlot = flatMessage.Slots(i).Value;
                engineflats.LogisticsReservation flatItem = flatSlot.Reservation.Value;

                engineflats.ItemType flatItemType = flatItem.ItemType;
                int reservationSlot = (int)flatItem.Slot;

                LogisticsReservation reservation = new LogisticsReservation((ReservationType)flatItem.ReservationType, flatItemType.Type, flatItemType.Id, reservationSlot);
                List<OutputConnectionEntity> outputConnections = new List<OutputConnectionEntity>();

                for (int k = 0; k < flatSlot.OutputConnectionsLength; k++)
                {
                    OutputConnectionEntity oce = new OutputConnectionEntity(flatSlot.OutputConnections(k).Value.ConnectionEntity.EntityId, flatSlot.OutputConnections(k).Value.ConnectionEntity.Slot, flatSlot.OutputConnections(k).Value.SplitValue);
                    outputConnections.Add(oce);
                }

                List<ConnectionEntity> inputConnections = new List<ConnectionEntity>();
                for (int k = 0; k < flatSlot.InputConnectionsLength; k++)
                {
                    ConnectionEntity input = new ConnectionEntity(flatSlot.InputConnections(k).Value.EntityId, flatSlot.InputConnections(k).Value.Slot);
                    inputConnections.Add(input);
                }

                // Each restriction entry equal to this reservation slot counts as one stack. With
                // restrictions [0, 1, 1, 2] and slot 1, the count is 2.
                uint countOfStacksForReservation = 0;

                for (int x = 0; x < model.InventoryRestrictoins.Count; x++)
                {
                    int currentRestriction = model.InventoryRestrictoins[x];

                    if (reservationSlot == currentRestriction)
                    {
                        countOfStacksForReservation += 1;
                    }
                }

                uint totalNumberOfItems;

                // A product counts one item per stack. A material multiplies the stack count by
                // its stack size, so 2 stacks of a material with stack size 50 give 100 items.
                if (reservation.ItemType.Type == engineflats.ItemTypes.Product)
                {
                    totalNumberOfItems = countOfStacksForReservation;
                }
                else
                {
                    ushort materialID = (ushort)reservation.ItemType.Id;
                    CraftingMaterial material = session.GameDB.Materials[materialID];
                    totalNumberOfItems = (countOfStacksForReservation * material.StackSize);
                }

                LogisticsSlot tempSlot = new LogisticsSlot(reservation, outputConnections, inputConnections, flatSlot.OutputConnectionAvailable, flatSlot.InputConnectionAvailable, totalNumberOfItems);
                model.Slots.Add(tempSlot);
                // Maps the reservation slot number to i, which is also the position of the slot
                // just appended to model.Slots.
                model.ReservationToRepresentation.Add(reservationSlot, i);
            }

            model.ReservationAvailable = flatMessage.ReservationAvailable;

            // Only the bit with value 8 in the component flags decides ChangeableByPlayer; other
            // bits are ignored here.
            model.ChangeableByPlayer = ((byte)flatMessage.ReservationComponentFlags & 8) > 0;

            return model;
        }
    }
}
