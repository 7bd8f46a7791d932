/*
 * Drags a workplace's anchor on a whole-unit grid while the left button is held. StartEditing
 * subscribes to mouse down and up, and a press over the anchor starts the drag. Each Update then
 * moves the anchor whenever the floored mouse position changes. Release ends the drag and sets the
 * anchor outline from the current hover. SetWorkplaceToEdit must be called before StartEditing.
 */
using UnityEngine;

namespace GalroLio.GUI
{
	/// <summary>
	/// Lets the player drag a workplace's anchor; the drag only starts if the anchor is hovered
	/// when the button is pressed.
	/// </summary>
	public class EditWorkplaceAnchor
	{
		private SessionManager _session;
		private bool _editing;
		private bool _dragging;
		private bool _hovering;
		private Vector2 _previousPosition;
		private WorkplaceStateRepresentation _workplaceToEdit;


		public EditWorkplaceAnchor(SessionManager session)
		{
			_session = session;
		}

		private void OnMouseDown(MouseState state)
		{
			if (state.ClickButton == MouseButton.Left)
			{
				TryStartDrag(state.Position.World);
			}
		}

		private void OnMouseUp(MouseState state)
		{
			if (state.ClickButton == MouseButton.Left)
			{
				StopDrag();
			}
		}

		private void TryStartDrag(Vector2 position)
		{
			if (_dragging)
			{
				return;
			}

			// The drag only begins when the press lands on the anchor.
			_hovering = IsAnchorHovered();
			if (!_hovering)
			{
				return;
			}
			
			// The stored position is the raw press point, not a floored one, so the first Update
			// usually differs and snaps the anchor at once; for example, a press at (2.4, 3.7) is
			// followed by a move to (2, 3).
			_previousPosition = position;
			_dragging = true;
		}

		private void UpdateDrag()
		{
			if (!_dragging)
			{
				return;
			}

			var newPos = _session.MouseInput.Position.Current.World;
			// Flooring snaps the anchor to whole units; for example, (2.9, -0.2) becomes (2, -1).
			newPos = new Vector2(Mathf.Floor(newPos.x), Mathf.Floor(newPos.y));

			if (newPos == _previousPosition)
			{
				return;
			}
			
			_previousPosition = newPos;
			_workplaceToEdit.Area.SetAnchorPosition(newPos, _workplaceToEdit.Type);
		}

		private void StopDrag()
		{
			if (!_dragging)
			{
				return;
			}

			// Hover is checked again at release because the pointer may have left the anchor
			// during the drag.
			_hovering = IsAnchorHovered();
			_workplaceToEdit.Area.SetAnchorOutline(_hovering);
			_dragging = false;
		}

		private bool IsAnchorHovered()
		{
			var hoverObject = _session.MouseInput.Hover.Current.Object;
			return hoverObject != null && hoverObject.transform.IsChildOf(_workplaceToEdit.Area.Anchor.transform);
		}

		public void SetWorkplaceToEdit(WorkplaceStateRepresentation workplace)
		{
			_workplaceToEdit = workplace;
		}

		public void StartEditing()
		{
			// Without a workplace, the interaction state falls back to General instead of
			// subscribing to mouse events.
			if (_workplaceToEdit == null)
			{
				Debug.Log("Tried to start edit workplace before setting up editworkplace state,please set the workplace to edit first");
				var interactionStateManager = _session.GameState.MainGame.InteractionState;
				interactionStateManager.Change(interactionStateManager.General);
				return;
			}

			// This guard prevents the mouse handlers from being subscribed twice.
			if (_editing)
			{
				return;
			}

			_session.MouseInput.Events.MouseUp += OnMouseUp;
			_session.MouseInput.Events.MouseDown += OnMouseDown;
			_editing = true;
		}

		public void StopEditing()
		{
			if (!_editing)
			{
				return;
			}

			_session.MouseInput.Events.MouseUp -= OnMouseUp;
			_session.MouseInput.Events.MouseDown -= OnMouseDown;
			_editing = false;
		}

		public void Update()
		{
			UpdateDrag();
		}
	}
}
