/*
 * Tracks a BuildableStateRepresentation per object with Buildable state via StateSync callbacks.
 * Creation adds the component and records its id, updates decode the FlatBuffers BuildableState
 * and copy its fields into that component, and deletion drops the entry. Received states are
 * written to the file log when a non-negative log id was given.
 */
using System;
using System.Collections.Generic;
using engineflats;
using FlatBuffers;
using JetBrains.Annotations;
using UnityEngine;

namespace GalroLio
{
	public class BuildableStateManager
	{
		private StateSynchronizer _stateSync;
		private ObjectIDManager _idManager;
		private Dictionary<uint, BuildableStateRepresentation> _representations;
		private int _stateLogID;
		
		public void Initialize(StateSynchronizer stateSync, ObjectIDManager idManager, int stateLogID, int msgLogID)
		{
			_stateSync = stateSync;

			_stateSync.RegisterStateCreatedCallback(StateType.Buildable, CreateNewRepresentation);
			_stateSync.RegisterStateUpdateCallback(StateType.Buildable, OnBuildableStateUpdate);
			_stateSync.RegisterStateDeletedCallback(StateType.Buildable, OnBuildableDeleted);
			_idManager = idManager;
			_stateLogID = stateLogID;
			
			_representations = new Dictionary<uint, BuildableStateRepresentation>();
			
		}

		private void OnBuildableStateUpdate(uint objectId, ByteBuffer stateBuf)
		{
			try
			{
				BuildableState state = BuildableState.GetRootAsBuildableState(stateBuf);
				// Throws KeyNotFoundException for an id without a created representation; the
				// catch logs it and the state is neither applied nor logged.
				_representations[objectId].UpdateState(state);

				LogStateRX(state, objectId);
			}
			catch (Exception e) { Debug.LogError($"[InventoryStateManager.OnBuildableStateUpdate] threw an exception: {e}"); }
		}

		private void OnBuildableDeleted(uint objID)
		{
			// Only the dictionary entry is removed here; nothing in this method destroys the
			// component.
			_representations.Remove(objID);
		}

		private void CreateNewRepresentation(uint id)
		{
			BuildableStateRepresentation representation = _idManager.GetOrCreateObject(id).AddComponent<BuildableStateRepresentation>();
			_representations[id] = representation;
			_representations[id].Initialize(id);
		}

		#region Logging
		private void LogStateRX(BuildableState state, uint objectID)
		{
			if (_stateLogID >= 0)
			{
				FileLogger.Log(LogMessageType.RX, $"STATE: BuildableState: objID={objectID}, buildsObj={state.BuildsObjectID}, duration={state.Duration}, start={state.StartTime}", _stateLogID);
			}
		}
		#endregion
	}
}
