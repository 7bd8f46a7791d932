/*
 * Owns the mouse trackers and runs one frame: raycast through the EventSystem at the cursor to
 * refresh hover, update the world position, then raise events, an order MouseEvents relies on.
 */
namespace GalroLio
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.EventSystems;

	public class MouseInput
	{
		private readonly PointerEventData _ped;
		private readonly List<RaycastResult> _raycastResults;
		private readonly EventSystem _eventSystem;

		public readonly MouseHoverTracker Hover;
		public readonly MousePositionTracker Position;
		public readonly MouseEvents Events;

		/// <summary>
		/// Seconds: a press longer than ClickDelta, or a gap over InterClickDelta between release
		/// and next press, restarts the click count.
		/// </summary>
		private const float ClickDelta = 1;
		private const float InterClickDelta = 0.5f;

		public MouseInput(EventSystem eventSystem, Camera mainCamera)
		{
			_eventSystem = eventSystem;
			_ped = new PointerEventData(_eventSystem);
			_raycastResults = new List<RaycastResult>();

			Hover = new MouseHoverTracker();
			Position = new MousePositionTracker(mainCamera);
			Events = new MouseEvents(Hover, Position, ClickDelta, InterClickDelta);
		}

		public void DoUpdate()
		{
			UpdateRaycasts();
			Position.DoUpdate();
			Events.DoUpdate();
		}

		private void UpdateRaycasts()
		{
			_ped.position = Input.mousePosition;
			_raycastResults.Clear();
			_eventSystem.RaycastAll(_ped, _raycastResults);

			Hover.Update(_raycastResults);
		}
	}
}
