/*
 * Mirrors server-synchronized TileTransform states onto scene objects. Initialize creates the map
 * and hooks three StateSynchronizer callbacks for this state type. When a state is created, the
 * object is fetched or made through ObjectIDManager and gets a TileTransformStateRepresentation.
 * An update decodes the FlatBuffer and hands it to that component, and a deletion drops the map
 * entry. Other code reads tile positions back through GetTileTransformRepresentation.
 */
using engineflats;
using FlatBuffers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio
{
    public class TileTransformStateManager
    {
        private Dictionary<uint, TileTransformStateRepresentation> _representations;
        private StateSynchronizer _stateSync;
        private ObjectIDManager _idManager;
        private int _stateLogID;
        
        public void Initialize(StateSynchronizer stateSync, ObjectIDManager idManager, int stateLogID)
        {
            _representations = new Dictionary<uint, TileTransformStateRepresentation>();
            _stateSync = stateSync;
            _stateSync.RegisterStateCreatedCallback(StateType.TileTransform, CreateNewRepresentation);
            _stateSync.RegisterStateUpdateCallback(StateType.TileTransform, OnTileTransformStateUpdate);
            _stateSync.RegisterStateDeletedCallback(StateType.TileTransform, OnTileTransformDeleted);
            _idManager = idManager;
            _stateLogID = stateLogID;
        }

        private void OnTileTransformDeleted(uint objID)
        {
            _representations.Remove(objID);
        }

        private void OnTileTransformStateUpdate(uint objectID, ByteBuffer StateBuf)
        {
            try
            {
                var state = TileTransformState.GetRootAsTileTransformState(StateBuf);
                // The indexer throws KeyNotFoundException when no created callback has registered
                // this ID yet; the catch below logs it, and the update is dropped along with its
                // RX log line.
                _representations[objectID].UpdateState(state);

                LogStateRX(state, objectID);
            }
            catch (Exception e)
            {
                Debug.LogError("[MovementStateManager.OnTileTransformStateUpdate] threw an exception: " + e.Message);
            }
        }

        /// <summary>
        /// Returns null for IDs that were never created or have already been deleted.
        /// </summary>
        public TileTransformStateRepresentation GetTileTransformRepresentation(uint id)
        {
            TileTransformStateRepresentation rep = null;
            _representations.TryGetValue(id, out rep);
            return rep;
        }

        private void CreateNewRepresentation(uint id)
        {
            var obj = _idManager.GetOrCreateObject(id);
            _representations[id] = obj.AddComponent<TileTransformStateRepresentation>();
        }

        private void LogStateRX(TileTransformState state, uint objectID)
        {
            // A negative log ID turns state logging off.
            if (_stateLogID >= 0)
            {
                FileLogger.Log(LogMessageType.RX, $"STATE: TileTransform: objID={objectID}, rotation={state.Rotation}, pos=({state.Position.Value.X}, {state.Position.Value.Y})", _stateLogID);
            }
        }
    }
}
