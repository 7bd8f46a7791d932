/*
 * Implements InventoryTransactions.IControl by turning each inventory action into a request on the
 * message sender's Requests. Inventories are passed only by their IDs. The response receiver goes
 * through unchanged. The three hand-slot requests return the ushort produced by the sender to
 * their caller. The auto-transfer request first builds a list of target IDs that leaves out the
 * source.
 */
using System.Collections.Generic;
using System.Linq;
using FlatBuffers;
using TMPro;
using UnityEngine;


namespace GalroLio
{
    public class InventoryTransactionsController : InventoryTransactions.IControl
    {
        /// <summary>
        /// Set once in the constructor and shared by every request this controller sends.
        /// </summary>
        private readonly MessageSender _messageSender;


        public InventoryTransactionsController( MessageSender sender )
        {
            _messageSender = sender;
        }


        /// <summary>
        /// This is an explicit interface implementation, so it can only be called through an
        /// IControl reference.
        /// </summary>
        void InventoryTransactions.IControl.InventoryAutoTransferRequest( ResponseReceiver.Receiver        receiver,
                                                                          Inventory                         source,
                                                                          IEnumerable< Inventory >          targets,
                                                                          ushort                            fromSlot,
                                                                          ushort                            amount )
        {
            List< uint > targetIDs = new List< uint >();

            foreach( Inventory inv in targets )
            {
                // Casting both sides to object compares references and bypasses any == operator
                // that Inventory defines. Example: targets {A, source, B} gives [A.ID, B.ID]. If
                // the only target is the source, an empty array is sent.
                if( (object)inv != (object)source )
                    targetIDs.Add( inv.ID );
            }

            _messageSender.Requests.SendInventoryAutoTransferRequest( receiver, source.ID, targetIDs.ToArray(), fromSlot, amount );
        }


        ushort InventoryTransactions.IControl.PutIntoHandSlotRequest( ResponseReceiver.Receiver        receiver,
                                                                      Inventory                         source,
                                                                      ushort                            slot,
                                                                      ushort                            amount )
        {
            // The value from the sender is returned unchanged. The same holds for the swap and
            // take requests below.
            return _messageSender.Requests.SendPutIntoHandSlotRequest( receiver, source.ID, slot, amount );
        }


        ushort InventoryTransactions.IControl.SwapWithHandSlotRequest( ResponseReceiver.Receiver        receiver,
                                                                       Inventory                         source,
                                                                       ushort                            slot )
        {
            return _messageSender.Requests.SendSwapWithHandSlotRequest( receiver, source.ID, slot );
        }


        ushort InventoryTransactions.IControl.TakeFromHandSlotRequest( ResponseReceiver.Receiver        receiver,
                                                                       Inventory                         target,
                                                                       ushort                            slot,
                                                                       ushort                            amount )
        {
            return _messageSender.Requests.SendTakeFromHandSlotRequest( receiver, target.ID, slot, amount );
        }
    }
}
