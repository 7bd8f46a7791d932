/*
 * Keeps one CommerceRepresentation component per synchronized buy-place object, keyed by object
 * id. Initialize must run before anything else, because it registers the created, updated and
 * deleted callbacks for BuyPlaceStateType and creates the dictionary. A created id gets a new
 * component added to the game object that the ID manager returns for it. Updates parse the
 * flatbuffer and forward it to that id's component. A deletion only drops the dictionary entry.
 * DoUpdate ticks every tracked representation on each call.
 */
using System;
using System.Collections.Generic;
using engineflats;
using UnityEngine;
using FlatBuffers;


namespace GalroLio
{
    public class CommerceRepManager
    {
        private Dictionary<uint, CommerceRepresentation> _CommerceRepresentations;

        private StateSynchronizer _stateSync;
        private ObjectIDManager _idManager;
        private TimeManager _time;

        public CommerceRepManager()
        {
        }

        public void Initialize(StateSynchronizer stateSync, ObjectIDManager idManager, TimeManager time)
        {
            _stateSync = stateSync;
            _time = time;
            _stateSync.RegisterStateCreatedCallback(StateType.BuyPlaceStateType, CreateNewRepresentation);
            _stateSync.RegisterStateUpdateCallback(StateType.BuyPlaceStateType, OnCommerceStateUpdate);
            _stateSync.RegisterStateDeletedCallback(StateType.BuyPlaceStateType, OnCommerceRepDeleted);
            _CommerceRepresentations = new Dictionary<uint, CommerceRepresentation>();
            _idManager = idManager;
        }

        private void OnCommerceStateUpdate(uint objectId, ByteBuffer stateBuf)
        {
            // An update for an id that was never created throws KeyNotFoundException, which is
            // caught and logged the same way as a parse failure.
            try
            {
                BuyPlaceState state = BuyPlaceState.GetRootAsBuyPlaceState(stateBuf);
                _CommerceRepresentations[objectId].StateUpdate(state);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(
                    $"[CommerceRepManager.OnCommerceStateUpdate] threw an exception: {e}");
            }
        }

        public void DoUpdate()
        {
            foreach(KeyValuePair<uint, CommerceRepresentation> keyVal in _CommerceRepresentations)
            {
                keyVal.Value.DoUpdate();
            }
        }

        private void OnCommerceRepDeleted(uint objID)
        {
            // Only the dictionary entry is removed; this method does not touch the component or
            // its game object.
            _CommerceRepresentations.Remove(objID);
        }

        private void CreateNewRepresentation(uint id)
        {
            // Assigning through the indexer replaces an existing entry for a repeated id instead
            // of throwing.
            _CommerceRepresentations[id] = _idManager.GetOrCreateObject(id).AddComponent<CommerceRepresentation>();
            _CommerceRepresentations[id].Initialize(_time);
        }

        public CommerceRepresentation GetObjectLook(uint objId)
        {
            CommerceRepresentation logistics = null;
            // Returns null when no representation exists for the id.
            _CommerceRepresentations.TryGetValue(objId, out logistics);
            return logistics;
        }
    }
}
