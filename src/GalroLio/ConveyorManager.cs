/*
 * Creates and drives the visuals for conveyor belts and the items they carry, fed by state
 * callbacks registered with the StateSynchronizer in Initialize. Creation callbacks add a
 * ConveyorRepresentation or ConveyorContentView component to the object for an id, and store it in
 * a dictionary keyed by that id. Update callbacks decode FlatBuffers state and forward it to the
 * stored component. Because updates index the dictionaries directly, an object's creation callback
 * has to run before its updates. DoUpdate then advances every content view and belt with the
 * session's absolute time.
 */
using System.Collections.Generic;
using engineflats;
using FlatBuffers;
using GalroLio.Assets;
using UnityEngine;

namespace GalroLio
{
    public class ConveyorManager : SessionManager.ISessionLifetime
    {
        /// <summary>
        /// Belt visuals keyed by object id. Filled by CreateConveyorRepresentation and emptied in
        /// OnConveyorStateDeleted.
        /// </summary>
        private Dictionary<uint, ConveyorRepresentation> _conveyors;
        /// <summary>
        /// Content views keyed by object id. Belt deletion removes an entry under the belt's own
        /// id, so a belt's content view is stored under that same id.
        /// </summary>
        private Dictionary<uint, ConveyorContentView> _conveyorContents;
        private SessionManager _session;
        private StateSynchronizer _stateSync;
        private ObjectIDManager _idManager;
        private AssetCollection _assetCollection;

        public void Initialize(SessionManager session, StateSynchronizer stateSync, ObjectIDManager idManager, AssetCollection assetCollection)
        {
            _conveyors = new Dictionary<uint, ConveyorRepresentation>();
            _conveyorContents = new Dictionary<uint, ConveyorContentView>();

            _session = session;
            _idManager = idManager;
            _stateSync = stateSync;
            _assetCollection = assetCollection;

            // Belt creation builds the representation. Path and content updates later look up
            // entries that these creation callbacks made.
            _stateSync.RegisterStateCreatedCallback(StateType.ConveyorbeltStateType, CreateConveyorRepresentation);
            _stateSync.RegisterStateUpdateCallback(StateType.ConveyorbeltStateType, OnConveyorStateUpdate);
            _stateSync.RegisterStateUpdateCallback(StateType.ConveyorPathStateType, OnConveyorPathUpdate);
            _stateSync.RegisterStateCreatedCallback(StateType.ConveyorContentStateType, CreateConveyorContent);
            _stateSync.RegisterStateUpdateCallback(StateType.ConveyorContentStateType, OnConveyorContentUpdate);
            _stateSync.RegisterStateDeletedCallback(StateType.ConveyorbeltStateType, OnConveyorStateDeleted);

            // Colour updates arrive for every object with colour state, not only conveyors, so the
            // handler filters by id.
            _stateSync.RegisterStateUpdateCallback(StateType.ColorStateType, OnColorStateUpdate);
        }

        public void DoUpdate()
        {
            // Contents and belts get the same timestamp so moving items and the scrolling belt
            // stay in step.
            var time = _session.TimeManager.AbsoluteTime;
            foreach (var contents in _conveyorContents)
            {
                contents.Value.DoUpdate(time);
            }
            
            foreach (var conveyor in _conveyors)
            {
                conveyor.Value.DoUpdate(time);
            }
        }

        private void OnConveyorStateUpdate(uint objectID, ByteBuffer stateBuf)
        {
            try
            {
                var conveyorState = ConveyorbeltState.GetRootAsConveyorbeltState(stateBuf);
                // An update for an id with no representation throws here, and the exception is
                // logged below.
                _conveyors[objectID].UpdateConveyorState(conveyorState);

                // Colour state may have arrived before this belt existed, when OnColorStateUpdate
                // skipped it, so the stored colour is applied again now.
                if (_stateSync.TryGetStateOfObject(objectID, StateType.ColorStateType, out var colorBuf))
                {
                    var colorState = engineflats.ColorState.GetRootAsColorState(colorBuf);
                    _conveyors[objectID].ColorIndex = colorState.Color;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("[ConveyorManager.OnConveyorStateUpdate] threw an exception: " + e, _conveyors[objectID].gameObject);
            }
        }

        private void OnColorStateUpdate(uint objectId, ByteBuffer stateBuf)
        {
            var colorState = engineflats.ColorState.GetRootAsColorState(stateBuf);
            // Ids that are not conveyors are ignored.
            if (_conveyors.ContainsKey(objectId))
            {
                _conveyors[objectId].ColorIndex = colorState.Color;
            }
        }

        private void CreateConveyorContent(uint id)
        {
            // The indexer assignment replaces any earlier view stored for the same id.
            _conveyorContents[id] = _idManager.GetOrCreateObject(id).AddComponent<ConveyorContentView>();
            _conveyorContents[id].Intialize(_session);
        }

        private void OnConveyorContentUpdate(uint objectID, ByteBuffer stateBuf)
        {
            try
            {
                var contents = ConveyorContentState.GetRootAsConveyorContentState(stateBuf);
                _conveyorContents[objectID].UpdateConveyorContents(contents);
            }
            catch (System.Exception e)
            {
                Debug.LogError("[ConveyorManager.OnConveyorContentUpdate] threw an exception: " + e, _conveyors[objectID].gameObject);
            }
        }

        private void OnConveyorPathUpdate(uint objectID, ByteBuffer stateBuf)
        {
            try
            {
                // The path needs the belt state's EndEntity. If no belt state is stored yet, this
                // path update is dropped and is not applied again later.
                if (_stateSync.TryGetStateOfObject(objectID, StateType.ConveyorbeltStateType,
                    out var conveyorBuf))
                {
                    var conveyor = ConveyorbeltState.GetRootAsConveyorbeltState(conveyorBuf);
                    var path = ConveyorPathState.GetRootAsConveyorPathState(stateBuf);

                    // The end entity's object receives the last segment of the built shape (see
                    // ConveyorRepresentation.SetConveyorShape).
                    var endPiece = _idManager.GetObject(conveyor.EndEntity);
                    _conveyors[objectID].UpdateConveyorPath(path, endPiece);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("[ConveyorManager.OnConveyorPathUpdate] threw an exception: " + e, _conveyors[objectID].gameObject);
            }
        }

        private void OnConveyorStateDeleted(uint objectID)
        {
            // Both components clear what they spawned before their dictionary entries are dropped.
            _conveyorContents[objectID].Clear();
            _conveyorContents.Remove(objectID);

            _conveyors[objectID].Clear();
            _conveyors.Remove(objectID);
        }

        private void CreateConveyorRepresentation(uint id)
        {
            // The prefab is only read for its five segment asset ids. It is not instantiated here.
            var assetPrefab = _assetCollection.Models.Find("conveyors/bld_conveyor_tier01").GetComponent<ConveyorRepresentation>();            
            _conveyors[id] = _idManager.GetOrCreateObject(id).AddComponent<ConveyorRepresentation>();
            _conveyors[id].Initialize(_assetCollection, assetPrefab.AssetIDs);
            // When belt state is already present, the end entity gets a ConveyorOutput, so
            // outlining that object outlines the whole belt.
            if (_stateSync.TryGetStateOfObject(id, StateType.ConveyorbeltStateType, out var conveyorBelt))
            {
                var conveyor = ConveyorbeltState.GetRootAsConveyorbeltState(conveyorBelt);
                var endPiece = _idManager.GetObject(conveyor.EndEntity);
                var output = endPiece.AddComponent<ConveyorOutput>();
                output.Initialize(_conveyors[id]);
            }
            _idManager.SetObjectNameInFrontend(id, "conveyor");
        }

        public void InitializeSessionLifetime(SessionManager session)
        {
            // Registering makes the session call OnSessionEnded on this manager.
            session.RegisterAtSession(this);
        }
        public void OnSessionEnded()
        {
            // Only content views are cleared here. Belt representations stay in their dictionary.
            foreach(var keyValuePair in _conveyorContents)
            {
                keyValuePair.Value.Clear();
            } 
        }
    }
}
