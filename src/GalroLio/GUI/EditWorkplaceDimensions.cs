/*
 * Resizes a workplace rectangle by dragging its edges with the left button. Each frame,
 * UpdateHover highlights the edges within 0.5 units of the mouse. A press near an edge, with no
 * object hovered, records which edges to drag along with the starting size and position.
 * UpdateDrag then applies each frame's mouse delta to the size, and for two of the edges also to
 * the position, before reapplying the anchor. StopEditing removes the mouse handlers, resets the
 * workplace to its synced state unless told not to, runs the cancel action and clears the edge
 * highlights.
 */
using System;
using UnityEngine;

namespace GalroLio.GUI
{
	public class EditWorkplaceDimensions
	{
		private SessionManager _session;
		private bool _editing;
		private bool _dragging;
		private bool _canResize;
		private WorkplaceStateRepresentation _workplaceToEdit;
		private Coordinate2 _previousMousePosition;

		private Vector3 _startDragPosition;
		private Vector2 _startDragDimensions;

		/// <summary>
		/// The flag is true by default and is set back to true after every StopEditing, so
		/// DontResetWorkplaceOnExitState affects only the next exit.
		/// </summary>
		private bool _resetOnExit = true;
		
		private Action _onCancel;

		private const float _dragDistance = 0.5f;
		/// <summary>
		/// Flag i belongs to the edge running from corner i to corner i + 1. The drag code treats
		/// edge 0 as the one that also shifts x, and edge 3 as the one that also shifts z.
		/// </summary>
		private bool[] _draggingEdges = new bool[4];


		public EditWorkplaceDimensions(SessionManager session)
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

		/// <summary>
		/// Computes the distance from the point to each edge in the XZ plane. The projection onto
		/// the edge is clamped to the edge's ends. For example, for the edge from (0, 0) to (0, 4)
		/// and the point (1, 6), the projection 6 is clamped to 4, the closest point is (0, 4) and
		/// the distance is about 2.24.
		/// </summary>
		private float[] GetDistancesToEdges(Vector2 point, Vector3[] corners)
		{
			var result = new float[corners.Length];

			for (var i = 0; i < corners.Length; i++)
			{
				var cornerA = corners[i].XZ();
				var cornerB = corners[(i + 1) % corners.Length].XZ();

				var edgeDirection = cornerB - cornerA;
				var edgeLength = edgeDirection.magnitude;
				edgeDirection.Normalize();

				var pToA = point - cornerA;
				// The Vector2 values convert to Vector3 with z = 0, so this is a plain 2D dot
				// product.
				var dot = Vector3.Dot(pToA, edgeDirection);
				dot = Mathf.Clamp(dot, 0, edgeLength);

				var closestPointOnEdge = cornerA + edgeDirection * dot;
				var distanceToEdge = Vector2.Distance(closestPointOnEdge, point);

				result[i] = distanceToEdge;
			}

			return result;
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

			var corners = new Vector3[4];
			_workplaceToEdit.Area.Rect.GetWorldCorners(corners);
			var distances = GetDistancesToEdges(position, corners);

			var hoveringOnEdge = false;
			for (var i = 0; i < 4; i++)
			{
				// A press near a corner marks both adjacent edges, so both are resized together.
				var hovering = distances[i] < _dragDistance;
				_draggingEdges[i] = hovering;
				hoveringOnEdge |= hovering;
			}

			var hoverObject = _session.MouseInput.Hover.Current.Object;
			// A press with any object under the pointer starts no resize, even if it lands on an
			// edge.
			if (!hoveringOnEdge || hoverObject != null)
			{
				return;
			}

			_canResize = true;
			_startDragDimensions = _workplaceToEdit.Area.Dimensions;
			_startDragPosition = _workplaceToEdit.transform.position;
			_dragging = true;
			_previousMousePosition = position;
		}

		private void UpdateDrag()
		{
			if (!_dragging)
			{
				return;
			}

			var mouseDelta = _session.MouseInput.Position.Current.World - _previousMousePosition;
			_previousMousePosition = _session.MouseInput.Position.Current.World;

			// Without mouse movement, the workplace is left untouched this frame.
			if (mouseDelta.X == 0 && mouseDelta.Y == 0)
			{
				return;
			}

			var newDimensions = _workplaceToEdit.Area.Dimensions;
			var newPosition = _workplaceToEdit.transform.position;

			// Example: dragging edge 0 with a delta X of -1 widens the rectangle by 1 and moves
			// position.x by -1.
			if (_draggingEdges[0])
			{
				newDimensions.x -= mouseDelta.X;
				newPosition.x += mouseDelta.X;
			}

			if (_draggingEdges[1])
			{
				newDimensions.y += mouseDelta.Y;
			}

			if (_draggingEdges[2])
			{
				newDimensions.x += mouseDelta.X;
			}

			if (_draggingEdges[3])
			{
				newDimensions.y -= mouseDelta.Y;
				newPosition.z += mouseDelta.Y;
			}

			_workplaceToEdit.transform.position = newPosition;
			_workplaceToEdit.Area.SetDimensions(newDimensions);
			// The anchor is reapplied at its stored position so it follows the resized rectangle.
			_workplaceToEdit.Area.SetAnchorPosition(_workplaceToEdit.Area.AnchorPos, _workplaceToEdit.Type);
		}
		
		private void UpdateHover()
		{
			if (_dragging)
			{
				if (_canResize)
				{
					_workplaceToEdit.Area.SetOutlineColor(_session.AssetDB.UIAssets.Turquoise);
				}
				else
				{
					_workplaceToEdit.Area.SetOutlineColor(_session.AssetDB.UIAssets.Red);
				}
				
				// SetEdges takes the flags in the order 0, 2, 3, 1, not in index order.
				_workplaceToEdit.Area.SetEdges(_draggingEdges[0],_draggingEdges[2],_draggingEdges[3],_draggingEdges[1]);
				return;
			}

			var hoverObject = _session.MouseInput.Hover.Current.Object;
			if (hoverObject != null)
			{
				_workplaceToEdit.Area.SetEdges(false, false, false,false);
				return;
			}
			
			var position = _session.MouseInput.Position.Current.World;
			var corners = new Vector3[4];
			_workplaceToEdit.Area.Rect.GetWorldCorners(corners);
			var distances = GetDistancesToEdges(position, corners);

			var outlineNeeded = false;
			var edges = new bool[4];
			for (var i = 0; i < 4; i++)
			{
				edges[i] = distances[i] < _dragDistance;
				outlineNeeded |= edges[i];
			}

			_workplaceToEdit.Area.SetOutlineColor(_session.AssetDB.UIAssets.TurquoiseBright);
			_workplaceToEdit.Area.SetEdges(edges[0],edges[2],edges[3],edges[1]);
		}

		private void StopDrag()
		{
			if (!_dragging)
			{
				return;
			}

			// When resizing is not allowed, the size, position and anchor saved at the start of
			// the drag are restored.
			if (!_canResize)
			{
				_workplaceToEdit.Area.SetDimensions(_startDragDimensions);
				_workplaceToEdit.transform.position = _startDragPosition;
				_workplaceToEdit.Area.SetAnchorPosition(_workplaceToEdit.Area.AnchorPos, _workplaceToEdit.Type);
			}

			_dragging = false;
		}

		public void SetWorkplaceToEdit(WorkplaceStateRepresentation workplace)
		{
			_workplaceToEdit = workplace;
		}

		public void DontResetWorkplaceOnExitState()
		{
			_resetOnExit = false;
		}
		public void SetCancelAction(Action action)
		{
			_onCancel = action;
		}

		public void StartEditing()
		{
			if (_workplaceToEdit == null)
			{
				Debug.Log("Tried to start edit workplace before setting up editworkplace state,please set the workplace to edit first");
				var interactionStateManager = _session.GameState.MainGame.InteractionState;
				interactionStateManager.Change(interactionStateManager.General);
				return;
			}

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
			if (_resetOnExit)
			{
				_workplaceToEdit.ResetToSyncedState();
			}

			// The cancel action runs on every StopEditing that ends an edit, after the optional
			// reset.
			_onCancel?.Invoke();
			_resetOnExit = true;
			_editing = false;
			_workplaceToEdit.Area.SetEdges(false,false,false,false);
		}

		public void Update()
		{
			UpdateHover();
			UpdateDrag();
		}
	}
}
