/*
 * Keeps one InventoryQueueRepresentation component per inventory-queue ID, on the scene object
 * that the session's ID manager holds for that ID, and sends each decoded queue state to that
 * component. Initialize must run first. It creates the dictionary and registers the callbacks. The
 * created callback then fills the dictionary, and the update callback reads from it by ID.
 */
using System.Collections.Generic;
using FlatBuffers;
using UnityEngine;


namespace GalroLio
{
    public class InventoryQueueManager
    {
        private SessionManager _session;

        private Dictionary< uint, InventoryQueueRepresentation > _representations;


        public void Initialize( SessionManager session )
        {
            _representations = new Dictionary< uint, InventoryQueueRepresentation >();

            _session                    = session;
            StateSynchronizer stateSync = session.StateSync;

            stateSync.RegisterStateCreatedCallback( StateType.InventoryQueueStateType, CreateNewRepresentation );
            stateSync.RegisterStateUpdateCallback( StateType.InventoryQueueStateType, OnInventoryQueueUpdate );
            stateSync.RegisterStateDeletedCallback( StateType.Inventory, OnInventoryQueueDeleted );
        }


        private void CreateNewRepresentation( uint id )
        {
            // GetOrCreateObject makes the GameObject if the ID has none yet. The new component is
            // stored before it is initialized, so it receives the session.
            _representations[ id ] = _session.IDManager.GetOrCreateObject( id ).AddComponent< InventoryQueueRepresentation >();
            _representations[ id ].Initialize( _session );
        }


        private void OnInventoryQueueUpdate( uint id, ByteBuffer stateBuf )
        {
            try
            {
                engineflats.InventoryQueueState state = engineflats.InventoryQueueState.GetRootAsInventoryQueueState( stateBuf );

                // The indexer throws if no created callback came first for this ID. The catch
                // below logs that case along with any decode error.
                InventoryQueueRepresentation rep = _representations[ id ];

                rep.UpdateState( state );
            }
            catch( System.Exception e )
            {
                Debug.LogError( "[InventoryQueueManager.OnInventoryQueueUpdate] threw an exception: " + e );
            }
        }


        private void OnInventoryQueueDeleted( uint id )
        {
            
        }
    }
}
