/*
 * Tracks one InventoryStateRepresentation per inventory ID through state-synchronizer callbacks.
 * Each is created on the ID manager's scene object, fed decoded InventoryState data and dropped on
 * deletion. InventoryUpdated is raised after each applied update and InventoryDeleted after a
 * removal. FindInventory returns the representation for an ID, or null if unknown. Initialize must
 * run before any callback fires.
 */
using System.Collections.Generic;
using FlatBuffers;
using UnityEngine;

public class InventoryStateManager
{
    /// <summary>
    /// Both events start with a no-op handler, so raising them needs no null check.
    /// </summary>
    public event System.Action< InventoryStateRepresentation > InventoryUpdated = DoNothing;
    public event System.Action< InventoryStateRepresentation > InventoryDeleted = DoNothing;


    static void DoNothing<T>( T _ ) { }


        
    private GalroLio.SessionManager                 _session;
    private Dictionary< uint, InventoryStateRepresentation >    _representations;
    /// <summary>
    /// Starts at -1, which keeps logging off until Initialize sets a value.
    /// </summary>
    private int                                         _stateLogID     = -1;


    public void Initialize( GalroLio.SessionManager session, int stateLogID, int msgLogID )
    {
        _session    = session;

        StateSynchronizer stateSync = session.StateSync;
        stateSync.RegisterStateCreatedCallback( StateType.Inventory, CreateNewRepresentation );
        stateSync.RegisterStateUpdateCallback( StateType.Inventory, OnInventoryStateUpdate );
        stateSync.RegisterStateDeletedCallback( StateType.Inventory, OnInventoryDeleted );

        _representations    = new Dictionary< uint, InventoryStateRepresentation >();
        _stateLogID     = stateLogID;
    }


    private void OnInventoryStateUpdate( uint objectId, ByteBuffer stateBuf )
    {
        try
        {
            engineflats.InventoryState state = engineflats.InventoryState.GetRootAsInventoryState(stateBuf);

            // This throws if no created callback came first. The catch logs it, and
            // InventoryUpdated is not raised.
            InventoryStateRepresentation rep = _representations[ objectId ];
            rep.UpdateState( state );
            // Raised only after the state has been applied, so handlers read current data.
            InventoryUpdated( rep );

            LogStateRX( state, objectId );
        }
        catch( System.Exception e )
        {
            Debug.LogError( "[InventoryStateManager.OnInventoryStateUpdate] threw an exception: " + e );
        }
    }


    private void OnInventoryDeleted( uint entity )
    {
        if( _representations.TryGetValue( entity, out InventoryStateRepresentation invR ) )
        {
            // Only the dictionary entry is removed. The component stays on its GameObject. Unknown
            // IDs are ignored.
            _representations.Remove( entity );
            InventoryDeleted( invR );
        }
    }


    public InventoryStateRepresentation FindInventory( uint entity )
    {
        if( _representations.TryGetValue( entity, out InventoryStateRepresentation invR ) )
            return invR;

        return null;
    }


    private void CreateNewRepresentation( uint id )
    {
        _representations[ id ] = _session.IDManager.GetOrCreateObject( id ).AddComponent< InventoryStateRepresentation >();
        // Initialize gives the representation its Inventory model and looks for a view, so it must
        // follow AddComponent before any update arrives.
        _representations[ id ].Initialize( id, _session );
    }


    private void LogStateRX( engineflats.InventoryState state, uint objectID )
    {
        // Only the object ID is logged, not the inventory contents.
        if( _stateLogID >= 0 )
            FileLogger.Log( LogMessageType.RX, "STATE: InventoryState: objID=" + objectID, _stateLogID );
    }
}
