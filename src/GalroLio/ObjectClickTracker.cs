/*
 * Counts consecutive clicks per button index on the same object, using unscaled time. OnMouseDown
 * arms a slot and OnMouseUp scores it; for example, with deltas 1 and 0.5, a down at 0.0 and an up
 * at 0.3 on one object give 1, then a down at 0.6 and an up at 0.8 give 2.
 */
namespace GalroLio
{
	using UnityEngine;

	public class ObjectClickTracker
	{
		private struct ClickTrackerData
		{
			public GameObject DownObject;
			public int NumClicks;
			public float ChangeTime;
			public bool IsValid;
		}

		private readonly ClickTrackerData[] _clickData;
		private readonly float _clickDelta;
		private readonly float _interClickDelta;

		public ObjectClickTracker(int numButtons, float clickDelta, float interClickDelta)
		{
			_clickDelta = clickDelta;
			_interClickDelta = interClickDelta;
			_clickData = new ClickTrackerData[numButtons];
		}

		public int OnMouseUp(int index, GameObject hoverObject)
		{
			// Also returns 0 after AbortAll has cleared the pending press.
			if (!_clickData[index].IsValid)
			{
				// invalid mouse up: this frame, we encountered an 'up' but we have received no corresponding 'down
				return 0;
			}

			_clickData[index].IsValid = false;

			var timestamp = Time.unscaledTime;

			// Too long a hold, or a release over another object, resets the count to 0.
			if ((timestamp - _clickData[index].ChangeTime > _clickDelta) || (hoverObject != _clickData[index].DownObject))
			{
				_clickData[index].NumClicks = 0;
			}
			else
			{
				_clickData[index].NumClicks++;
			}

			_clickData[index].ChangeTime = Time.unscaledTime;
			return _clickData[index].NumClicks;
		}

		public void OnMouseDown(int index, GameObject hoverObject)
		{
			_clickData[index].IsValid = true;

			var timestamp = Time.unscaledTime;

			// Keeps the count only if the press follows the last change within _interClickDelta on
			// the same object.
			if ((timestamp - _clickData[index].ChangeTime > _interClickDelta) || (hoverObject != _clickData[index].DownObject))
			{
				_clickData[index].NumClicks = 0;
			}

			_clickData[index].DownObject = hoverObject;
			_clickData[index].ChangeTime = timestamp;
		}

		public void AbortAll()
		{
			for (int i = 0; i < _clickData.Length; i++)
			{
				_clickData[i].NumClicks = 0;
				_clickData[i].IsValid = false;
			}
		}
	}
}
