/*
 * MaterialStack and InventoryObject are plain data holders. InventoryStateRepresentation is a
 * component that owns the Inventory model for one ID, applies server states to it, and refreshes
 * an optional view found among its children.
 */
using UnityEngine;

public class MaterialStack
{
    public ushort MaterialID;
    public ushort StackSize;

    public MaterialStack (ushort id, ushort size)
    {
        MaterialID = id;
        StackSize = size;
    }
}

public class InventoryObject
{
    public uint     ObjectID;
    public string   AssetID;
    public InventoryObject(uint id, string assetID)
    {
        ObjectID = id;
        AssetID = assetID;
    }
}


public class InventoryStateRepresentation : MonoBehaviour
{
    private GalroLio.IInventoryView _inventoryView;
    public GalroLio.SessionManager _session;


    public uint                             Capacity    { get; private set; }
    public uint                             ID          { get; private set; }
    public GalroLio.Inventory            Inventory   { get; private set; }


    public void Initialize( uint inventoryID, GalroLio.SessionManager session )
    {
        ID      = inventoryID;
        _session   = session;
        Inventory = new GalroLio.Inventory( inventoryID );
        TryGetInventoryView();
    }


    public void UpdateState(engineflats.InventoryState state)
    {
        // Capacity is the slot count of the latest state.
        Capacity    = (ushort)state.SlotsLength;
        Inventory.UpdateState( state );

        // The view is optional, and without one the model is still updated.
        if( _inventoryView != null )
            _inventoryView.SetInventoryView( Inventory );
    }


    public void TryGetInventoryView()
    {
        // The search includes inactive children. A found view is given the current inventory right
        // away, so it shows data before the next state arrives.
        _inventoryView = GetComponentInChildren<GalroLio.IInventoryView>( true );

        if( _inventoryView != null )
        {
            _inventoryView.Initialize( _session );
            _inventoryView.SetInventoryView( Inventory );
        }
    }
}
