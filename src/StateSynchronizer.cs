using System;
using System.Collections.Generic;
using FlatBuffers;
using UnityEngine;

/// <summary>
/// Holds a map of state types to an ObjectState object containing state data for objects
/// </summary>
public class StateSynchronizer
{
    /// <summary>
    /// Indexed directly by state type value, so only types below StateType.TypeCount are stored.
    /// Records with a higher type are skipped when packets are parsed.
    /// </summary>
    private StateGroup[] _stateGroups = new StateGroup[(int)StateType.TypeCount];
    /// <summary>
    /// Reused for each packet so that update and delete events are raised only after every record
    /// in the packet has been applied.
    /// </summary>
    private List<StateChange> _stateChanges = new List<StateChange>();
    public StateSynchronizer()
    {
        for (int i = 0; i < _stateGroups.Length; i++)
        {
            _stateGroups[i] = new StateGroup();
        }
    }

    /// <summary>
    /// Deletes all state info about object and invokes the delete event of each affected state group
    /// </summary>
    /// <param name="id">ID of object to destroy</param>
    public void DeleteObjectByID(uint id)
    {
        // Raises the delete event at once for each group that held the object. The packet path
        // instead removes everything first and raises events afterwards.
        for (int i = 0; i < _stateGroups.Length; i++)
        {
            if (_stateGroups[i].States.ContainsKey(id))
            {
                _stateGroups[i].States.Remove(id);
                _stateGroups[i].InvokeDeleteEvent(id);
            }
        }
    }

    /// <summary>
    /// Handles a state sync packet
    /// </summary>
    /// <param name="stateSyncContent"></param>
    public void ReceiveStateSyncPacket(byte[] stateSyncContent)
    {
        _stateChanges.Clear();
        var bb = new ByteBuffer(stateSyncContent);
        int pos = 0;
        // Each record has an 8-byte header: a 4-byte object ID, a 2-byte state type and a 2-byte
        // payload size. Fewer than 8 trailing bytes are ignored.
        while (bb.Length - pos >= sizeof(uint) + sizeof(ushort) + sizeof(ushort))
        {
            uint objectId = bb.GetUint(pos);
            pos += sizeof(uint);
            ushort stateType = bb.GetUshort(pos);
            pos += sizeof(ushort);
            ushort stateSize = bb.GetUshort(pos);
            pos += sizeof(ushort);
            // A truncated payload ends parsing. Records already applied from this packet still get
            // their update events below.
            if (stateSize > bb.Length - pos)
            {
                break;
            }

            if (stateType >= _stateGroups.Length)
            {
                // Skip the payload so the next header stays aligned.
                pos += stateSize;
                continue;
            }

            // The payload is copied so the stored buffer starts at offset 0 and does not share the
            // packet array.
            byte[] data = new byte[stateSize];
            Array.Copy(stateSyncContent, pos, data, 0, stateSize);
            _stateChanges.Add(new StateChange { StateType = stateType, ObjectID = objectId });
            // The created event fires during parsing, before later records of the same packet are
            // stored. A new state also gets an update event after the loop.
            if (!HasObjectState(objectId, (StateType)stateType))
            {
                // The state hasn't been added yet, so the group also needs to invoke its created event
                _stateGroups[stateType].States[objectId] = new ByteBuffer(data);
                _stateGroups[stateType].InvokeCreatedEvent(objectId);
            }
            else
            {
                // The state has already been added, so it only needs to update the state data in the group's internal dictionary
                _stateGroups[stateType].States[objectId] = new ByteBuffer(data);
            }

            pos += stateSize;
        }

        // One update event is raised per record. An object and type repeated in one packet are
        // reported twice, both times after the last payload was stored.
        for (int i = 0; i < _stateChanges.Count; i++)
        {
            _stateGroups[_stateChanges[i].StateType].InvokeUpdateEvent(_stateChanges[i].ObjectID);
        }
    }

    /// <summary>
    /// Handles a state deletion packet
    /// </summary>
    /// <param name="stateSyncContent"></param>
    public void ReceiveStateDeletedPacket(byte[] stateSyncContent)
    {
        _stateChanges.Clear();
        var bb = new ByteBuffer(stateSyncContent);
        int pos = 0;
        // Delete records are 6 bytes: object ID and state type, with no payload.
        while (bb.Length - pos >= sizeof(uint) + sizeof(ushort))
        {
            uint objectId = bb.GetUint(pos);
            pos += sizeof(uint);
            ushort stateType = bb.GetUshort(pos);
            pos += sizeof(ushort);
            if (stateType >= _stateGroups.Length)
            {
                // The position has already moved past the record, so no skip is needed.
                continue;
            }

            // The delete event is raised even if the object had no state of this type.
            _stateGroups[stateType].States.Remove(objectId);
            _stateChanges.Add(new StateChange { StateType = stateType, ObjectID = objectId });
        }

        for (int i = 0; i < _stateChanges.Count; i++)
        {
            _stateGroups[_stateChanges[i].StateType].InvokeDeleteEvent(_stateChanges[i].ObjectID);
        }
    }

    /// <summary>
    /// returns the state group of a given state type
    /// </summary>
    /// <param name="stateType">The type of state to return the state group for</param>
    /// <returns></returns>
    public StateGroup GetStatesOfType(StateType stateType)
    {
        // Types of StateType.TypeCount or more throw IndexOutOfRangeException.
        return _stateGroups[(ushort)stateType];
    }

    /// <summary>
    /// Returns all objects that have a corresponding state of each given state type
    /// </summary>
    /// <param name="stateTypes">State types to use as filters for objects. All objects that have
    /// these state types will be returned. </param>
    /// <returns></returns>
    public List<ObjectStates> GetIntersectingGroupStates(params StateType[] stateTypes)
    {
        // Cache IDs of the first state type
        var stateIDs = _stateGroups[(ushort) stateTypes[0]].States.Keys;
        
        // Store objects with their IDs
        var objectStates = new List<ObjectStates>();
        
        // Loop through all IDs in the first state type
        foreach (var id in stateIDs)
        {
            // One dictionary per candidate object, keyed by state type. stateTypes must not be
            // empty, or indexing element 0 above throws.
            var packedStateData = new Dictionary<ushort, ByteBuffer>();

            // Cache whether object id has the other state types, and if yes, cache them
            var hasOtherStateTypes = true;
            // Starting at 0 re-checks the first type so that its buffer also lands in the result.
            for (int i = 0; i < stateTypes.Length; i++)
            {
                ushort stateType = (ushort) stateTypes[i];
                hasOtherStateTypes = hasOtherStateTypes && _stateGroups[stateType].States.ContainsKey(id);

                if (!hasOtherStateTypes)
                {
                    break;
                }

                packedStateData[stateType] = _stateGroups[stateType].States[id];
            }

            // If all states are present, add object to list
            if (hasOtherStateTypes)
            {
                objectStates.Add(new ObjectStates {ObjectID = id, States = packedStateData});
            }
        }

        return objectStates;
    }

    /// <summary>
    /// Takes an existing state list and appends additional state types to it
    /// </summary>
    /// <param name="stateList"></param>
    /// <param name="stateTypes"></param>
    public void AppendStatesToStateList(ref List<ObjectStates> stateList, params StateType[] stateTypes)
    {
        for (int i = 0; i < stateTypes.Length; i++)
        {
            var stateType = stateTypes[i];
            for (int j = 0; j < stateList.Count; j++)
            {
                // Objects lacking this type stay in the list, just without that key.
                if (_stateGroups[(ushort) stateType].States.ContainsKey(stateList[j].ObjectID))
                {
                    // Writing through the copy reaches the list entry because States is a
                    // dictionary shared with it.
                    var objectState = stateList[j];
                    objectState.States[(ushort) stateType] =
                        _stateGroups[(ushort) stateType].States[stateList[j].ObjectID];
                }
            }
        }
    }
    /// <summary>
    /// Returns whether or not an object has a saved state of a given type. If "true", output will contain the
    /// ByteBuffer with all state data.
    /// </summary>
    /// <param name="objectID"></param>
    /// <param name="stateType"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool TryGetStateOfObject(uint objectID, StateType stateType, out ByteBuffer data)
    {
        return _stateGroups[(ushort)stateType].States.TryGetValue(objectID, out data);
    }
    
    /// <summary>
    /// Returns state of an object, or throws exception if it doesn't exist.
    /// </summary>
    /// <param name="objectID"></param>
    /// <param name="statetype"></param>
    /// <returns></returns>
    /// <exception cref="KeyNotFoundException"></exception>
    public ByteBuffer GetStateOfObject(uint objectID, StateType statetype)
    {
        // Throws KeyNotFoundException when the object has no state of this type.
        return _stateGroups[(ushort)statetype].States[objectID];
    }
    
    /// <summary>
    /// Returns a bool that tells if the object has a state of a given type.
    /// </summary>
    /// <param name="objectID"></param>
    /// <param name="statetype"></param>
    /// <returns></returns>
    public bool HasObjectState(uint objectID, StateType statetype)
    {
        return _stateGroups[(ushort)statetype].States.ContainsKey(objectID);
    }

    /// <summary>
    /// Invokes the update event for all current states
    /// </summary>
    public void DispatchAllCurrentStates()
    {
        for (int i = 0; i < _stateGroups.Length; i++)
        {
            // Handlers must not add or remove states of this group, since changing a Dictionary
            // while enumerating it throws InvalidOperationException. Only update events are raised
            // here, never created ones.
            foreach (KeyValuePair<uint, ByteBuffer> state in _stateGroups[i].States)
            {
                _stateGroups[i].InvokeUpdateEvent(state.Key);
            }
        }
    }
    
    /// <summary>
    /// Registers a StateType with a callback for when a state of that stateType is created
    /// </summary>
    /// <param name="stateType"></param>
    /// <param name="callback"></param>
    /// <exception cref="Exception"></exception>
    public void RegisterStateCreatedCallback(StateType stateType, Action<uint> callback)
    {
        // Type 0 is rejected, while types above 120 throw IndexOutOfRangeException instead. Group
        // 0 can still receive data from packets; it just cannot have callbacks.
        if ((ushort) stateType > 0)
        {
            _stateGroups[(ushort) stateType].StateCreated += callback;
        }
        else
        {
            throw new Exception("StateSyncronizer.RegisterStateCreatedCallback: There are no StateTypeIDs < 1");
        }
    }
    
    /// <summary>
    /// Unregisters a callback with a corresponding stateType.
    /// </summary>
    /// <param name="stateType"></param>
    /// <param name="callback"></param>
    /// <exception cref="Exception"></exception>
    public void UnregisterStateCreatedCallback(StateType stateType, Action<uint> callback)
    {
        if ((ushort) stateType > 0)
        {
            _stateGroups[(ushort) stateType].StateCreated -= callback;
        }
        else
        {
            throw new Exception("StateSyncronizer.UnregisterStateCreatedCallback: There are no StateTypeIDs < 1");
        }
    }
    
    /// <summary>
    /// Registers a state type with a callback for when a state of that stateType is updated
    /// </summary>
    /// <param name="stateType"></param>
    /// <param name="callback"></param>
    /// <exception cref="Exception"></exception>
    public void RegisterStateUpdateCallback(StateType stateType, Action<uint, ByteBuffer> callback)
    {
        if ((ushort) stateType > 0)
        {
            _stateGroups[(ushort) stateType].StateUpdated += callback;
        }
        else
        {
            throw new Exception("StateSyncronizer.RegisterStateUpdateCallback: There are no StateTypeIDs < 1");
        }
    }
    
    /// <summary>
    /// Unregisters a callback with a corresponding stateType.
    /// </summary>
    /// <param name="stateType"></param>
    /// <param name="callback"></param>
    /// <exception cref="Exception"></exception>
    public void UnregisterStateUpdateCallback(StateType stateType, Action<uint, ByteBuffer> callback)
    {
        if ((ushort) stateType > 0)
        {
            _stateGroups[(ushort) stateType].StateUpdated -= callback;
        }
        else
        {
            throw new Exception("StateSyncronizer.UnregisterStateUpdateCallback: There are no StateTypeIDs < 1");
        }
    }
    
    /// <summary>
    /// Registers a StateType with a callback for when a state of that stateType is deleted
    /// </summary>
    /// <param name="stateType"></param>
    /// <param name="callback"></param>
    /// <exception cref="Exception"></exception>
    public void RegisterStateDeletedCallback(StateType stateType, Action<uint> callback)
    {
        if ((ushort) stateType > 0)
        {
            _stateGroups[(ushort) stateType].ObjectDeleted += callback;
        }
        else
        {
            throw new Exception("StateSyncronizer.RegisterStateDeletedCallback: There are no StateTypeIDs < 1");
        }
    }
    
    /// <summary>
    /// Unregisters a callback with a corresponding stateType.
    /// </summary>
    /// <param name="stateType"></param>
    /// <param name="callback"></param>
    /// <exception cref="Exception"></exception>
    public void UnregisterStateDeletedCallback(StateType stateType, Action<uint> callback)
    {
        if ((ushort) stateType > 0)
        {
            _stateGroups[(ushort) stateType].ObjectDeleted -= callback;
        }
        else
        {
            throw new Exception("StateSyncronizer.RegisterStateUpdate: There are no StateTypeIDs < 1");
        }
    }

    /// <summary>
    /// A pending event, recorded while parsing and raised once the whole packet has been applied.
    /// </summary>
    private struct StateChange
    {
        public ushort StateType;
        public uint ObjectID;
    }
}
