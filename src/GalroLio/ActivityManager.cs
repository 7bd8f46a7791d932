/*
 * Keeps one ActivityRepresentation per object that has activity state, driven entirely by
 * callbacks registered with the session's StateSync. A created Activity state adds the component
 * to the object's GameObject and stores it by id. An update decodes the FlatBuffers ActivityState
 * and forwards it together with its OnEntity target, and a delete drops the entry. Movable state
 * updates feed scaled velocity to the same components, but only for ids already tracked.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using engineflats;
using FlatBuffers;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio
{
	/// <summary>
	/// Manages the life cycle of activity component representations for each object that has activity state.
	/// Initializes an activity component representation for an object that has activity state.
	/// </summary>
	public class ActivityManager
	{
		#region Fields

		/// <summary>
		/// Keyed by object id; entries exist only between the Activity created and deleted
		/// callbacks.
		/// </summary>
		private Dictionary<uint, ActivityRepresentation> _activities;

		private SessionManager _session;
		
		/// <summary>
		/// A negative value turns off state logging; see LogStateRX.
		/// </summary>
		private int _stateLogID = -1;
		
		/// <summary>
		/// Applied to both velocity axes of every tracked object, e.g. (5, 0) becomes (4, 0) before
		/// reaching the representation.
		/// </summary>
		private const float _playerAnimSpeedScale = 0.8f;

		#endregion

		#region Lifecycle

		public void Initialize(SessionManager session, int stateLogID)
		{
			_session = session;
			_session.StateSync.RegisterStateCreatedCallback(StateType.Activity, CreateNewRepresentation);
			_session.StateSync.RegisterStateUpdateCallback(StateType.Activity, OnActivityStateUpdate);
			_session.StateSync.RegisterStateDeletedCallback(StateType.Activity, OnAccountDeleted);

			_session.StateSync.RegisterStateUpdateCallback(StateType.Movable, OnMovableStateUpdate);
			
			_activities = new Dictionary<uint, ActivityRepresentation>();
			_stateLogID = stateLogID;
		}

		#endregion

		#region Events

		private void OnActivityStateUpdate(uint objectId, ByteBuffer stateBuf)
		{
			try
			{
				ActivityState state = ActivityState.GetRootAsActivityState(stateBuf);
				
				// An id with no created representation throws KeyNotFoundException here, which the
				// catch logs; the update is then also not logged.
				_activities[objectId].UpdateActivityState(state, state.OnEntity);
				
				LogStateRX(state, objectId);
			}
			catch (Exception e)	{ Debug.LogException(e); }
		}
		
		private void OnMovableStateUpdate(uint objectId, ByteBuffer stateBuf)
		{
			try
			{
				ActivityRepresentation activity;
				if (_activities.TryGetValue(objectId, out activity))
				{
					MovableState state = MovableState.GetRootAsMovableState(stateBuf);
					if (state.Velocity.HasValue)
					{
						activity.UpdateVelocityState(state.Velocity.Value.X * _playerAnimSpeedScale, state.Velocity.Value.Y * _playerAnimSpeedScale);
					}
				}
			}
			catch (Exception e) { Debug.LogError($"[ActivityManager.OnMovableStateUpdate] threw an exception: {e}");}
		}

		private void OnAccountDeleted(uint objID)
		{
			_activities.Remove(objID);
		}

		#endregion

		#region Methods

		private void CreateNewRepresentation(uint id)
		{
			_activities[id] = _session.IDManager.GetOrCreateObject(id).AddComponent<ActivityRepresentation>();
			_activities[id].Initialize(id,_session);
		}

		#endregion

		#region Logging

		private void LogStateRX(ActivityState state, uint objectID)
		{
			if (_stateLogID >= 0)
			{
				FileLogger.Log(LogMessageType.RX, $"STATE: ActivityState: objID={objectID}, currentActivity={state.CurrentActivity}, onEntity{state.OnEntity}", _stateLogID);
			}
		}
		#endregion
	}
}
