/*
 * Tracks workplaces by object ID and keeps their WorkplaceStateRepresentation components in step
 * with synchronized state. A created Workplace state attaches and initializes a component on the
 * object from the session's ObjectIDManager, and a deleted one removes the map entry. Name,
 * CraftingQueue and TileTransform updates are routed to that component by ID.
 * GetWorkplaceRepresentation and NumWorkplaces let other code read the map.
 */
using engineflats;
using FlatBuffers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio
{
    public class WorkplaceStateManager
    {
        private StateSynchronizer _stateSync;
        private SessionManager _session;
        private Dictionary<uint, WorkplaceStateRepresentation> _representations;
        private int _stateLogID;

        /// <summary>
        /// Get the number of workplaces
        /// </summary>
        public int NumWorkplaces
        {
            get
            {
                return _representations.Count;
            }
        }

        public void Initialize(SessionManager session, int stateLogID, int msgLogID)
        {
            _stateSync = session.StateSync;
            _stateSync.RegisterStateCreatedCallback(StateType.Workplace, CreateNewRepresentation);
            _stateSync.RegisterStateUpdateCallback(StateType.Workplace, OnWorkplaceStateUpdate);
            // The Name and TileTransform callbacks are registered for those state types as a
            // whole, so they also fire for objects that are not workplaces; their handlers check
            // the map first.
            _stateSync.RegisterStateUpdateCallback(StateType.Name, OnWorkplaceNameUpdate);
            _stateSync.RegisterStateUpdateCallback(StateType.CraftingQueue, OnCraftingQueueStateUpdate);
            _stateSync.RegisterStateUpdateCallback(StateType.JobDistributionQueueStateType, OnJobDistributionQueueStateUpdate);
            _stateSync.RegisterStateDeletedCallback(StateType.Workplace, OnWorkplaceObjectDeleted);
            _stateSync.RegisterStateUpdateCallback(StateType.TileTransform, OnTileTransformUpdate);

            _session = session;
            _representations = new Dictionary<uint, WorkplaceStateRepresentation>();
            _stateLogID = stateLogID;
        }

        private void OnWorkplaceStateUpdate(uint objectId, ByteBuffer stateBuf)
        {

        }

        /// <summary>
        /// Both calls pass the area's current anchor and the workplace type back in. The second
        /// call runs on the next frame through ExecutionDelayer, after the rest of this frame's
        /// handling of the update.
        /// </summary>
        private void OnTileTransformUpdate(uint objectId, ByteBuffer stateBuf)
        {
            WorkplaceStateRepresentation rep;
            if(_representations.TryGetValue(objectId, out rep))
            {
                rep.Area.SetAnchorPosition(rep.Area.AnchorPos, rep.Type);

                GenericSingletonBehaviour<ExecutionDelayer>.Instance.ExecuteNextFrame(() =>
                {
                    rep.Area.SetAnchorPosition(rep.Area.AnchorPos, rep.Type);
                });
            }
        }

        private void OnCraftingQueueStateUpdate(uint objectId, ByteBuffer stateBuf)
        {
            try
            {
                var state = CraftingQueueState.GetRootAsCraftingQueueState(stateBuf);
                // A CraftingQueue update for an ID without a workplace representation throws here;
                // the catch logs the whole exception, stack trace included, and drops the update.
                _representations[objectId].UpdateState(state);

                LogCraftingQueueStateRX(state, objectId);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[WorkplaceStateManager.OnCraftingQueueStateUpdate] threw an exception: " + e);
            }
        }

        private void OnJobDistributionQueueStateUpdate(uint objectId, ByteBuffer stateBuf)
        {
        }

        private void OnWorkplaceNameUpdate(uint objectId, ByteBuffer stateBuf)
        {
            if (_representations.ContainsKey(objectId))
            {
                var localizedName = NameState.GetRootAsNameState(stateBuf);
                // The name is localized and parsed before it reaches the area's label.
                _representations[objectId].SetName(localizedName.Name.LocalizeAndParse());
            }
        }
        private void CreateNewRepresentation(uint id)
        {
            var obj = _session.IDManager.GetOrCreateObject(id);
            _representations[id] = obj.AddComponent<WorkplaceStateRepresentation>();
            // Initialize must follow AddComponent: it instantiates the area under this object and
            // resets every array to empty and Type to null.
            _representations[id].Initialize(id, _session);
        }

        /// <summary>
        /// Handles objects getting deleted. If the object is a workplace, remove the reference to the workplace game object
        /// </summary>
        private void OnWorkplaceObjectDeleted(uint objID)
        {
            // Only the map entry is removed; the component and its area stay on the object.
            _representations.Remove(objID);
        }

        /// <summary>
        /// Returns null for an unknown or deleted ID.
        /// </summary>
        public WorkplaceStateRepresentation GetWorkplaceRepresentation(uint objID)
        {
            WorkplaceStateRepresentation rep = null;
            _representations.TryGetValue(objID, out rep);
            return rep;
        }

        private void LogCraftingQueueStateRX(CraftingQueueState state, uint objectID)
        {
            // A negative log ID disables logging.
            if (_stateLogID >= 0)
            {
                FileLogger.Log(LogMessageType.RX, $"STATE: CraftingQueueState: objID={objectID}, jobCount={state.JobQueueLength}, recipesCount={state.PossibleJobsLength}", _stateLogID);
            }
        }
    }
}
