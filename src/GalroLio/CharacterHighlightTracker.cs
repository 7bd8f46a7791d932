/*
 * Outlines the character under the mouse pointer in bright turquoise while the tracker is active.
 * Each hover change from the mouse input events looks for the nearest CharacterLookRepresentation
 * among the hovered object's parents. The outline on the previous character is removed, and the
 * new character gets an outline only when Activate has been called.
 */
using UnityEngine;

namespace GalroLio
{
	public class CharacterHighlightTracker
	{
		private bool _isActive;
		private UIAssetDB _uiAssetDB;
		private SessionManager _session;

		public CharacterHighlightTracker(SessionManager session)
		{
			_session = session;
			_uiAssetDB = session.AssetDB.UIAssets;
			_session.MouseInput.Events.MouseHoverChanged += OnHoverChanged;
		}

		public CharacterLookRepresentation CurrentCharacter { get; private set; }

		public void Activate()
		{
			_isActive = true;
			SetLookActiveOnCurrent(true);
		}

		public void Deactivate()
		{
			SetLookActiveOnCurrent(false);
			_isActive = false;
		}

		public void DoUpdate()
		{
			
		}

		private void SetLookActiveOnCurrent(bool active)
		{
			if (CurrentCharacter == null)
			{
				return;
			}

			var look = CurrentCharacter.GetComponent<CharacterLookRepresentation>();
			if (look != null)
			{
				_session.OutlineManager.SetOutline(look, active, _uiAssetDB.TurquoiseBright);
			}
		}

		private void OnHoverChanged(MouseState state, GameObject oldValue, GameObject newValue)
		{
			var newCharacter = newValue == null ? null : newValue.GetComponentInParent<CharacterLookRepresentation>();

			if (CurrentCharacter == newCharacter)
			{
				return;
			}

			// The tracked character is replaced even while inactive, so a later Activate outlines
			// whatever is hovered at that moment.
			SetLookActiveOnCurrent(false);
			CurrentCharacter = newCharacter;

			if (_isActive)
			{
				SetLookActiveOnCurrent(true);
			}
		}
	}
}
