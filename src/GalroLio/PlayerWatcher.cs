/*
 * Tracks the local player's current activity from synchronized Activity states and raises
 * activityChanged with the old value, the new value and whether CancelActivity was called before
 * the change. Activate and Deactivate attach and detach ActivityUpdated on the StateSynchronizer.
 */
using engineflats;

namespace GalroLio
{
	public class PlayerWatcher : IState
	{
		public PlayerWatcher(StateSynchronizer stateSync, SessionManager session)
		{
			_stateSync = stateSync;
			_session = session;
		}

		public ActivityCategory activity { get; private set; }
		public event System.Action<ActivityCategory, ActivityCategory, bool> activityChanged;

		public void CancelActivity()
		{
			// The flag applies only to the next reported change and is cleared once that change is
			// raised.
			_cancellingAction = true;
		}

		public void ActivityUpdated(uint id, FlatBuffers.ByteBuffer stateBuf)
		{
			// While no Player exists, every object's update is accepted; after that, only the
			// player's own ID passes.
			if(_session.Player != null)
			{
				if(id != _session.Player.ID)
					return;
			}

			ActivityState state = ActivityState.GetRootAsActivityState(stateBuf);
			// activity and the cancel flag advance only while a handler is subscribed.
			if(state.CurrentActivity != activity && activityChanged != null)
			{
				activityChanged(activity, state.CurrentActivity, _cancellingAction);
				activity = state.CurrentActivity;
				_cancellingAction = false;
			}
		}

		public void Activate()
		{
			_stateSync.RegisterStateUpdateCallback(StateType.Activity, ActivityUpdated);
		}

		public void Deactivate()
		{
			_stateSync.UnregisterStateUpdateCallback(StateType.Activity, ActivityUpdated);
		}

		public void DoUpdate()
		{
		}

		private bool _cancellingAction = false;
		private StateSynchronizer _stateSync;
		private MainGameState _mainState;
		private SessionManager _session;
	}
}
