/*
 * Keeps one InteractableTilesStateRepresentation component per object id: it is added when the
 * state is created, refilled with tile offsets on updates and dropped from the map on deletion.
 * The representation answers CanInteract by rotating each tile offset by the object's local
 * rotation and placing it relative to the object's floored position. It then tests whether a
 * circle around the asking position touches that unit tile. Initialize must be called before
 * states arrive, and a stateLogID of 0 or more enables logging of received states.
 */
using System;
using System.Collections.Generic;
using engineflats;
using GalroLio;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

public class InteractableTilesStateManager
{
    private Dictionary<uint, InteractableTilesStateRepresentation> _interactableTilesReps;
    private StateSynchronizer _stateSync;
    private ObjectIDManager _idManager;

    /// <summary>
    /// -1 disables state logging.
    /// </summary>
    private int _stateLogID = -1;

    public InteractableTilesStateManager()
    {
    }

    public void Initialize(StateSynchronizer stateSync, ObjectIDManager idManager, int stateLogID)
    {
        _interactableTilesReps = new Dictionary<uint, InteractableTilesStateRepresentation>();
        this._stateSync = stateSync;
        _stateSync.RegisterStateCreatedCallback(StateType.InteractableTiles, CreateNewRepresentation);
        _stateSync.RegisterStateUpdateCallback(StateType.InteractableTiles, OnInteractableStateUpdate);
        _stateSync.RegisterStateDeletedCallback(StateType.InteractableTiles, OnInteractableTileDeleted);
        this._idManager = idManager;
        this._stateLogID = stateLogID;
    }

    private void OnInteractableStateUpdate(uint objectID, FlatBuffers.ByteBuffer stateBuf)
    {
        try
        {
            var interactableTileState = InteractableTilesState.GetRootAsInteractableTilesState(stateBuf);
            // an update for an id with no created representation throws KeyNotFoundException here,
            // which the catch below logs instead of passing on.
            _interactableTilesReps[objectID].UpdateInteractableTilesState(interactableTileState);

            LogStateRX(interactableTileState, objectID);
        }
        catch (Exception ex)
        {
            Debug.LogError("[ObjectLookManager.OnInteractableStateUpdate] threw an exception: " + ex.Message);
        }
    }

    private void OnInteractableTileDeleted(uint objID)
    {
        // only the map entry is removed; the component is not destroyed here.
        _interactableTilesReps.Remove(objID);
    }
    
    private void CreateNewRepresentation(uint id)
    {
        // GetOrCreateObject means a representation can be created before the entity's object was
        // otherwise known.
        _interactableTilesReps[id] = _idManager.GetOrCreateObject(id).AddComponent<InteractableTilesStateRepresentation>();
        _interactableTilesReps[id].Initialize(id);
    }

    private void LogStateRX(InteractableTilesState state, uint objectID)
    {
        if (_stateLogID >= 0)
        {
            FileLogger.Log(LogMessageType.RX, "STATE: InteractableTilesState: objID=" + objectID + ", numTiles=" 
                + state.InteractabletilesLength, this._stateLogID);
        }
    }

    public InteractableTilesStateRepresentation GetInteractableTiles(uint objId)
    {
        if (_interactableTilesReps.TryGetValue(objId, out var representation))
        {
            return representation;
        }

        // unknown ids give null.
        return null;
    }
}

public class InteractableTilesStateRepresentation : InteractableComponent
{
    public Vector2[] InteractableTiles { get; private set; }
    public uint ObjectID { get; private set; }

    public void Initialize(uint id)
    {
        // starts empty, so CanInteract returns false until the first update arrives.
        this.InteractableTiles = new Vector2[0];
        this.ObjectID = id;
    }
    
    public void UpdateInteractableTilesState(InteractableTilesState state)
    {
        this.InteractableTiles = new Vector2[state.InteractabletilesLength];
        for (int i = 0; i < state.InteractabletilesLength; i++)
        {
            var tile = state.Interactabletiles(i).Value;
            this.InteractableTiles[i] = new Vector2(tile.X, tile.Y);
        }
    }

    private bool Intersects(Vector2 center, float radiusSquared, int tileX, int tileY)
    {
        // clamping finds the closest point of the unit square from (tileX, tileY) to (tileX + 1,
        // tileY + 1); for example centre (2.5, 0.5) and tile (3, 0) give closest (3, 0.5), a
        // squared distance of 0.25, which a range of 0.5 reaches.
        Vector2 closest = new Vector2(Mathf.Clamp(center.x, tileX, tileX + 1), Mathf.Clamp(center.y, tileY, tileY + 1));
        return (center - closest).sqrMagnitude <= radiusSquared;
    }
    
    public override bool CanInteract(Vector2 fromPosition, float range)
    {
        float rangeSquared = range * range;

        // the tile grid's second axis is world z, so fromPosition.y is compared against z.
        int x = Mathf.FloorToInt(transform.position.x);
        int z = Mathf.FloorToInt(transform.position.z);

        for (int i = 0; i < this.InteractableTiles.Length; i++)
        {
            // offsets are rotated by the local rotation, then rounded to whole tiles and added to
            // the floored position.
            Vector3 tilePos = transform.localRotation * new Vector3(InteractableTiles[i].x, 0, InteractableTiles[i].y);
            int tileX = x + Mathf.RoundToInt(tilePos.x);
            int tileZ = z + Mathf.RoundToInt(tilePos.z);

            if(Intersects(fromPosition, rangeSquared, tileX, tileZ))
            {
                return true;
            }
        }
        
        return false;
    }
}
