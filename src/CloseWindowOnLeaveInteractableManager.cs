using System.Collections.Generic;

using UnityEngine;

using GalroLio.GUI;

/// <summary>
/// Class to handle the closing of windows when the player moves out of range of the interactable.
/// </summary>
public class CloseWindowOnLeaveInteractableManager
{
	/// <summary>
	/// Equality compares only the window, so one window cannot be tracked twice with different
	/// tiles.
	/// </summary>
	private struct OpenInteractableWindow : System.IEquatable<OpenInteractableWindow>
	{
		public readonly InteractionWindow window;
		public readonly InteractableTilesStateRepresentation interactableTiles;

		public OpenInteractableWindow(InteractionWindow window, InteractableTilesStateRepresentation interactableTiles)
		{
			this.window = window;
			this.interactableTiles = interactableTiles;
		}

		public bool Equals(OpenInteractableWindow other)
		{
			return window == other.window;
		}
	}

	private GalroLio.SessionManager _session;

	private List<OpenInteractableWindow> _openWindows = new List<OpenInteractableWindow>();

	public void Initialize(GalroLio.SessionManager session)
	{
		_session = session;
	}

	/// <summary>
	/// Returns false and tracks nothing if the window is null or inactive, is already tracked, or
	/// has no tiles.
	/// </summary>
	public bool CloseOnLeave(InteractionWindow openWindow, InteractableTilesStateRepresentation interactableTiles)
	{
		OpenInteractableWindow newWindow = new OpenInteractableWindow(openWindow, interactableTiles);
		//Validate window
		if (openWindow == null || !openWindow.gameObject.activeInHierarchy || _openWindows.Contains(newWindow) || interactableTiles == null)
		{
			return false;
		}

		_openWindows.Add(newWindow);

		return true;
	}

	/// <summary>
	/// Closes tracked windows whose interactable is no longer in the player's reach.
	/// </summary>
	public void DoUpdate()
	{
		//Just in case we need to cleanup objects as we go we want to count backwards so we don't accidentally access an object we just removed.
		for (int i = _openWindows.Count - 1; i >= 0; i--)
		{
			// Each call removes at most one entry, because both branches return. Further stale or
			// out-of-range windows wait for later calls.
			OpenInteractableWindow window = _openWindows[i];
			//Make sure the window hasn't been closed out of this flow.
			if (window.window == null || !window.window.gameObject.activeInHierarchy)
			{
				_openWindows.RemoveAt(i);
				return;
			}
			//Other wise check to make sure the window is still open but the player has moved out of range.
			else if (window.interactableTiles == null || !window.interactableTiles.CanInteract(_session.Player.Position, _session.Player.InteractionRadius))
			{
				//Close out the window.
				window.window.Close();
				_openWindows.RemoveAt(i);
				return;
			}
		}
	}
}
