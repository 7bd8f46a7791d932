/*
 * Keeps a WalkOnPathStateRepresentation for each object that has a synchronized WalkOnPath state,
 * and drives their movement. StateSynchronizer callbacks attach the component on creation, feed it
 * decoded path states on update and destroy it on deletion. DoUpdate, called by the owner,
 * advances every component to the TimeManager's absolute time.
 */
using engineflats;
using FlatBuffers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio
{
    public class WalkOnPathStateManager
    {
        private Dictionary<uint, WalkOnPathStateRepresentation> _representations;
        private StateSynchronizer _stateSync;
        private TimeManager _timeManager;
        private ObjectIDManager _idManager;
        private int _stateLogID;

        public void Initialize(StateSynchronizer stateSync, ObjectIDManager idManager, TimeManager timeManager, int stateLogID)
        {
            // Register to state syncer
            _representations = new Dictionary<uint, WalkOnPathStateRepresentation>();
            _stateSync = stateSync;
            _stateSync.RegisterStateCreatedCallback(StateType.WalkOnPath, CreateNewRepresentation);
            _stateSync.RegisterStateUpdateCallback(StateType.WalkOnPath, OnWalkOnPathStateUpdate);
            _stateSync.RegisterStateDeletedCallback(StateType.WalkOnPath, OnWalkOnPathStateDeleted);
            _idManager = idManager;
            _timeManager = timeManager;
            _stateLogID = stateLogID;
        }

        /// <summary>
        /// Every walker is evaluated against the same absolute time, so all walkers in one call are
        /// placed for the same moment.
        /// </summary>
        public void DoUpdate()
        {
            foreach (var item in _representations)
            {
                item.Value.DoUpdate(_timeManager.AbsoluteTime);
            }
        }

        private void OnWalkOnPathStateUpdate(uint objectId, ByteBuffer stateBuf)
        {
            try
            {
                var state = WalkOnPathState.GetRootAsWalkOnPathState(stateBuf);
                // An update for an ID that has no created representation throws here and is only
                // logged by the catch.
                _representations[objectId].UpdateState(state);

                LogStateRX(state, objectId);
            }
            catch (Exception e)
            {
                Debug.LogError("[WalkOnPathStateManager.OnWalkOnPathStateUpdate] threw an exception: " + e.Message);
            }
        }

        private void OnWalkOnPathStateDeleted(uint objID)
        {
            // Only the component is destroyed; the game object itself is left in place. Remove
            // does nothing for an unknown ID.
            if (_representations.ContainsKey(objID))
                UnityEngine.Object.Destroy(_representations[objID]);
            _representations.Remove(objID);
        }

        private void CreateNewRepresentation(uint objectId)
        {
            var obj = _idManager.GetOrCreateObject(objectId);
            _representations[objectId] = obj.AddComponent<WalkOnPathStateRepresentation>();
        }

        private void LogStateRX(WalkOnPathState state, uint objectID)
        {
            // A negative log ID disables logging.
            if (_stateLogID >= 0)
            {
                FileLogger.Log(LogMessageType.RX, $"STATE: WalkOnPathState: objID={objectID}, starttime={state.StartTime}, pathnodecount={state.PathLength}, walkspeed={state.Walkspeed}", _stateLogID);
            }
        }
    }
}
