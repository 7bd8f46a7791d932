/*
 * Republishes MouseEvents hover changes as HoverChanged, forwarding only the newly hovered object,
 * which is null when nothing is hovered.
 */
namespace GalroLio
{
	using UnityEngine;

	public class MouseHoverProvider : IHoverProvider
	{
		public event HoverChange<GameObject> HoverChanged;

		public MouseHoverProvider(MouseEvents events)
		{
			events.MouseHoverChanged += OnHoverChanged;
		}

		private void OnHoverChanged(MouseState state, GameObject oldValue, GameObject newValue)
		{
			if (HoverChanged != null)
			{
				HoverChanged(newValue);
			}
		}
	}
}
