/*
 * Construction mode for moving placed objects. While picking, a left click on a world tile chooses
 * what to move, and the shared ConstructionModeData holds the current phase. Each data change
 * turns the move hologram on only while an entity is being moved, and the hologram's
 * ConstructMoved event puts the data back into picking. Activation pushes the input receiver,
 * subscribes to data and mouse-up events and pushes the move cursor, then syncs the hologram at
 * once; Deactivate undoes each of these.
 */
using UnityEngine;

namespace GalroLio
{
	public class MoveBuildableMode : IConstructionMode, IInputReceiver
	{
		private readonly ConstructionModeData _data;
		private readonly GalroLio.GUI.BuilderHologramController _builderHologram;
		private readonly SessionManager _session;

		public MoveBuildableMode(SessionManager session, ConstructionModeData data)
		{
			_session = session;
			_data = data;
			_builderHologram = new GalroLio.GUI.BuilderHologramController(session.MoveConstructHologram,session);
			// This subscription is made in the constructor, not in Activate, so Deactivate does
			// not remove it.
			_builderHologram.ConstructMoved += _data.SetPickEntityForMove;
		}

		private void OnDataChanged()
		{
			if (_data.IsMovingEntity)
			{
				_builderHologram.Activate();
				_builderHologram.SetToMoveMode(_data.SelectedBuildableID, _data.SelectedEntity);
			}
			else if (_builderHologram.IsActive)
			{
				_builderHologram.Deactivate();
			}
		}

		void IState.Activate()
		{
			_session.InputHandler.PushReceiver(this);
			_data.Changed += OnDataChanged;
			GUI.CursorStack.PushCursor(GUI.CursorStack.CursorType.Move);
			_session.MouseInput.Events.MouseUp += OnMouseUp;
			OnDataChanged();
		}

		void IState.Deactivate()
		{
			if (_builderHologram.IsActive)
			{
				_builderHologram.Deactivate();
			}

			_session.InputHandler.PopReceiver(this);
			_data.Changed -= OnDataChanged;
			GUI.CursorStack.PopCursor();
			_session.MouseInput.Events.MouseUp -= OnMouseUp;
		}

		private void OnMouseUp(MouseState state)
		{
			// Only a completed left click on a world object, and not on UI, is handled.
			if (state.ClickButton == MouseButton.Left && state.Click && !state.ClickOnUI && state.ClickOnWorldObject)
			{
				var tile = state.ClickObject.GetComponentInParent<TileTransformStateRepresentation>();
				if (tile == null)
				{
					return;
				}

				if (_data.IsPickingBuildbableForMovement && _session.IDManager.GetObjectID(tile.gameObject, out var buildableID))
				{
					// A construct is moved using its buildable type ID; a conveyor belt enters
					// conveyor mode on itself; a conveyor end enters conveyor mode on the belt it
					// belongs to. Any other object is ignored.
					if (_session.StateSync.TryGetStateOfObject(buildableID, StateType.ConstructState, out var data))
					{
						var state2 = engineflats.ConstructState.GetRootAsConstructState(data);
						_data.SetMoveEntityMode(state2.BuildableObjectID, buildableID);
					}
					else if (_session.StateSync.HasObjectState(buildableID, StateType.ConveyorbeltStateType))
					{
						_data.SetConveyorMode(0, buildableID);
					}
					else if (_session.StateSync.TryGetStateOfObject(buildableID, StateType.ConveyorEndStateType, out var conveyorEndData))
					{
						var conveyorEndState = engineflats.ConveyorEndState.GetRootAsConveyorEndState(conveyorEndData);
						_data.SetConveyorMode(0, conveyorEndState.ConveyorID);
					}
				}
			}

		}
		
		private void Cancel()
		{
			// Cancel steps back one phase: from moving to picking, and from picking to no mode.
			if (_data.IsMovingEntity)
			{
				_data.SetPickEntityForMove();

			}
			else
			{
				_data.SetNoMode();
			}
		}

		void IState.DoUpdate()
		{
			// The hologram is updated only while it is active.
			if (_builderHologram.IsActive)
			{
				_builderHologram.DoUpdate();
			}
		}

		bool IInputReceiver.HandleInputAction(InputAction action)
		{
			if (action == InputAction.Cancel)
			{
				Cancel();
				return true;
			}

			return false;
		}

		void IInputReceiver.HandleStateChange(InputStateData state)
		{
		}

		void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason)
		{
		}

		void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
		{
		}

		bool IInputReceiver.BlocksState(InputState state)
		{
			return false;
		}
	}
}
