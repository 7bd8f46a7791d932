/*
 * Keeps open inventories in a list whose last element is the most recently opened or focused one.
 * GetOpenInventories walks that list from the end, so the focused inventory comes first. Updates
 * are passed on only for inventories that are open. Closing one removes it and raises
 * InventoryClosed.
 */
using System.Collections.Generic;
using System;

namespace GalroLio
{
    public class OpenInventoryStack
    {
        /// <summary>
        /// A generic no-op that serves as the starting handler for both events, so they can be
        /// raised without a null check.
        /// </summary>
        static void DoNothingON<T>( T a )
        { }


        public event Action< Inventory >            InventoryUpdated        = DoNothingON;

        public event Action< Inventory >            InventoryClosed         = DoNothingON;


        private List< Inventory >                   _openInventories    = new List< Inventory >();


        internal void OnInventoryUpdated( Inventory inventory )
        {
            // Contains uses Equals, while CloseInventory matches by reference.
            if( _openInventories.Contains( inventory ) )
                InventoryUpdated( inventory );
        }


        public void OpenInventory( Inventory inventory )
        {
            // Opening an inventory that is already open does not move it. A new one goes to the
            // end, the focused position.
            if( !_openInventories.Contains( inventory ) )
                _openInventories.Add( inventory );
        }


        // Returns if inventory was closed
        public bool CloseInventory( Inventory inventory )
        {
            for( int i = 0; i < _openInventories.Count; i++ )
            {
                if( (object)_openInventories[ i ] == (object)inventory )
                {
                    _openInventories.RemoveAt( i );    

                    // The event is raised after removal, so handlers see a list without this
                    // inventory.
                    InventoryClosed( inventory );

                    return true;
                }
            }

            return false;
        }


        public bool FocusInventory( Inventory inventory )
        {
            return FocusInventory( inventory.ID );
        }


        public bool FocusInventory( uint entityID )
        {
            for( int i = 0; i < _openInventories.Count; i++ )
            {
                // The first match by ID from the oldest end is moved to the top.
                if( _openInventories[ i ].ID == entityID )
                {
                    FocusInventory( i );

                    return true;
                }
            }

            return false;
        }


        private void FocusInventory( int index )
        {
            Inventory inv = _openInventories[ index ];

            // Removing and then appending moves the inventory to the top. Example: [A,B,C] with A
            // focused becomes [B,C,A], and GetOpenInventories yields A, C, B.
            _openInventories.RemoveAt( index ); 
            _openInventories.Add( inv );
        }


        public IEnumerable< Inventory > GetOpenInventories()
        {
            // The iterator is lazy and reads the list by index, so it reflects the list as it
            // stands while enumerating.
            for( int i = _openInventories.Count - 1; i >= 0; i-- )
            {
                yield return _openInventories[ i ];
            }
        }
    }
}
