/*
 * Finds an inventory view among this object's children and moves each queue slot by index. Each
 * slot gets its movement direction, duration and start time from the latest queue state.
 */
using UnityEngine;

namespace GalroLio
{
    public class InventoryQueueRepresentation : MonoBehaviour
    {
        private IInventoryView _inventoryView;
        private SessionManager _session;


        public void Initialize( SessionManager session )
        {
            _session = session;
            
            TryGetInventoryView();
        }


        /// <summary>
        /// This is public and searches again on each call, so it can pick up a view child that was
        /// added after Initialize.
        /// </summary>
        public void TryGetInventoryView()
        {
            // The argument true makes the search include inactive children.
            _inventoryView = GetComponentInChildren< IInventoryView >( true );

            if( _inventoryView != null )
                _inventoryView.Initialize( _session );
        }


        public void UpdateState( engineflats.InventoryQueueState state )
        {
            for( int i = 0; i < state.QueueSlotsLength; i++ )
            {
                var queueSlot = state.QueueSlots( i );

                // The slot's list index is used as the view's slot index, and the direction is
                // passed as a byte.
                _inventoryView.SetSlotMotion( i, (byte)queueSlot.Value.MovementDirection, queueSlot.Value.MovementDuration, queueSlot.Value.MovementStartTime );
            }
        }
    }
}
