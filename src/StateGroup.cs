/*
 * Holds the latest FlatBuffers payload per object ID and raises created, updated and deleted
 * events. Each event starts with an empty delegate, so invoking it needs no null check.
 */
using System;
using System.Collections.Generic;
using FlatBuffers;

public class StateGroup
{
    public Dictionary<uint, ByteBuffer> States = new Dictionary<uint, ByteBuffer>();

    public event Action<uint> StateCreated = delegate { };
    public event Action<uint, ByteBuffer> StateUpdated = delegate { };
    public event Action<uint> ObjectDeleted = delegate { };

    public void InvokeCreatedEvent(uint objectID)
    {
        StateCreated(objectID);
    }

    public void InvokeUpdateEvent(uint objectID)
    {
        // The payload is read from States, so the entry must exist first or the indexer throws a
        // KeyNotFoundException.
        StateUpdated(objectID, States[objectID]);
    }

    public void InvokeDeleteEvent(uint objectID)
    {
        ObjectDeleted(objectID);
    }
}
