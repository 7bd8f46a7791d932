/*
 * Outlines the interactable under the mouse pointer in a color that shows whether the player can
 * reach it, and shows its logistics range ring. Hover changes are applied only while the tracker
 * is active. Each DoUpdate recolors the current outline as the player moves. Initialize registers
 * the tracker with the session so that the hover handler is removed when the session ends.
 * Activate must follow Initialize because it reads the session's player and hover handler.
 */
using UnityEngine;

namespace GalroLio
{
	public class InteractionHighlightTracker : SessionManager.ISessionLifetime
	{
		private PlayerData _player;
		private UIAssetDB _uiAssetDB;
		private bool _isActive;
		private SessionManager _session;

		public InteractableComponent CurrentInteractable { get; private set; }

		public void Initialize(SessionManager session)
		{
			InitializeSessionLifetime(session);
			_session = session;
			_uiAssetDB = session.AssetDB.UIAssets;
			_session.MouseInput.Events.MouseHoverChanged += OnHoverChanged;
		}

		private void OnHoverChanged(MouseState state, GameObject oldValue, GameObject newValue)
		{
			// While inactive, hover changes are ignored, so the tracked interactable may be the
			// one from before Deactivate, and Activate outlines that one.
			if (!_isActive)
			{
				return;
			}

			var newInteractable = newValue == null ? null : newValue.GetComponentInParent<InteractableComponent>();

			if (CurrentInteractable == newInteractable)
			{
				return;
			}

			// The old target loses its outline and range ring before the new target is tracked and
			// outlined.
			SetLookActiveOnCurrent(false);
			CurrentInteractable = newInteractable;
			UpdateOutline();
			SetLookActiveOnCurrent(true);
			_session.ObjLookManager.UpdateCurrentOutlines();
		}

		public void Activate()
		{
			_isActive = true;
			_player = _session.Player;
			SetLookActiveOnCurrent(true);
		}

		public void Deactivate()
		{
			SetLookActiveOnCurrent(false);
			_isActive = false;
		}

		public void DoUpdate()
		{
			if (_isActive)
			{
				UpdateOutline();
			}
		}

		private void SetLookActiveOnCurrent(bool active)
		{
			if (CurrentInteractable == null)
			{
				return;
			}

			var look = CurrentInteractable.GetComponent<IOutlineable>();
			if (look != null)
			{
				_session.OutlineManager.SetOutline(look, active, _uiAssetDB.OutOfRangeOutlineColor);
			}
			
			if (active)
			{
				if (_session.IDManager.GetObjectID(CurrentInteractable.gameObject, out var id))
				{
					var logisticsRange = _session.LogisticsRangeDisplay.GetLogisticsRange(id);
					// Only objects with a positive logistics range show a ring; a range of 0 or
					// less shows none.
					if (logisticsRange > 0)
					{
						_session.LogisticsRangeDisplay.ShowRangeIndicator(id, logisticsRange, false);
					}
				}
			}
			else
			{
				// Deactivating hides the range indicator without reference to any object ID.
				_session.LogisticsRangeDisplay.HideRangeIndicator(false);
			}
		}

		private void UpdateOutline()
		{
			if (CurrentInteractable == null)
			{
				return;
			}

			var canInteract = CurrentInteractable.CanInteract(_player.Position, _player.InteractionRadius);
			var look = CurrentInteractable.GetComponent<IOutlineable>();

			if (look != null)
			{
				// Characters always get the hover color, whatever their range.
				if (CurrentInteractable.GetInteractableType() == InteractableType.Character)
				{
					_session.OutlineManager.SetOutline(look, true, _uiAssetDB.HoverRepresentationOutlineColor);
				}
				else
				{
					// Example: when CanInteract returns true the in-range color is used; otherwise
					// the out-of-range color is used.
					Color color = canInteract ? _uiAssetDB.InRangeOutlineColor : _uiAssetDB.OutOfRangeOutlineColor;
					_session.OutlineManager.SetOutline(look, true, color);
				}
			}
		}

		public void InitializeSessionLifetime(SessionManager session)
		{
			session.RegisterAtSession(this);
		}

		public void OnSessionEnded()
		{
			_session.MouseInput.Events.MouseHoverChanged -= OnHoverChanged;
		}
	}
}
