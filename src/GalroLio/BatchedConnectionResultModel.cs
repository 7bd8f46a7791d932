/*
 * Decodes a FlatBuffers batched connection result into plain fields: an error value, a list of new
 * reservations copied into ItemType objects, and the from and to slot arrays. The constructor only
 * calls Build, so Build can be called again on the same instance to overwrite every field from
 * another buffer.
 */
using FlatBuffers;
using System.Collections.Generic;
using engineflats;
namespace GalroLio
{
    public class BatchedConnectionResultModel
    {

        public BatchedConnectionError Error;
        public List<ItemType> NewReservations;
        public int[] FromSlots;
        public int[] ToSlots;

        public BatchedConnectionResultModel(byte[] buff, int offset)
        {
            Build(buff, offset);
        }

        public void Build(byte[] buff, int offset)
        {
            var buf = new ByteBuffer(buff, offset);
            var state = BatchedConnectionResults.GetRootAsBatchedConnectionResults(buf);

            Error = state.Error;

            // A new list is created on each Build, so any reference to the list from an earlier
            // Build keeps its old contents.
            NewReservations = new List<ItemType>();
            for (int i = 0; i < state.NewReservationsLength; i++)
            {
                var resv = state.NewReservations(i).Value;

                ItemType reservation = new ItemType();
                reservation.Id = resv.Id;
                reservation.Type = resv.Type;

                NewReservations.Add(reservation);
            }

            FromSlots = state.GetFromSlotsArray();
            ToSlots = state.GetToSlotsArray();
        }
    }
}
