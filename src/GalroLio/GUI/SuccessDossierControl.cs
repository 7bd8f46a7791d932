/*
 * Connects game state to the dossier panel. Success token state updates and deletions become
 * SuccessTokenModel entries in a ModelContainer, whose add, update and remove events call the
 * panel. The constructor wires those events, initializes the panel with itself as the IControl,
 * and only then starts watching state, so the panel's lists exist before any model arrives. The
 * IControl queries scan every model on each call and group parts by their shared identifier.
 */
using System.Collections.Generic;

namespace GalroLio.GUI {
	public class SuccessDossierControl : SuccessDossier.IControl {
		//
		// Members
		//
		SuccessDossier _panel;
		SessionManager _session;
		ModelContainer<SuccessTokenModel> _successTokens;

		//
		// Constructor
		//
		public SuccessDossierControl(SuccessDossier panel, uint companyID, SessionManager session) {
			_panel = panel;

			_session = session;

			_successTokens = new ModelContainer<SuccessTokenModel>();
			_successTokens.ModelAdded += _panel.OnSuccessTokenAdded;
			_successTokens.ModelUpdated += _panel.OnSuccessTokenUpdated;
			_successTokens.ModelRemoved += _panel.OnSuccessTokenRemoved;

			_panel.Initialize(this, _session.MouseInput, _session.GameDB.Assets, _session.AssetDB);

			//
			// Watch updates and deletions; updates also add new tokens.
			//
			PanelStateWatcher.WatchUpdates(panel, _session.StateSync, OnSuccessTokenUpdated, StateType.SuccessTokenStateType);
			PanelStateWatcher.WatchDeletions(panel, _session.StateSync, OnSuccessTokenRemoved, StateType.SuccessTokenStateType);
			// Progress state has its own type, but its updates rebuild the whole model, because
			// the builder reads token and progress state together.
			PanelStateWatcher.WatchUpdates(panel, _session.StateSync, OnSuccessTokenUpdated, StateType.SuccessTokenProgressStateType);

			// Selecting here triggers the panel's selection handler, which sets the category
			// filter.
			_panel.SelectFirstCategoryIfNoneSelected();
		}

		//
		// State Handling
		//
		void OnSuccessTokenUpdated(uint entityID, FlatBuffers.ByteBuffer buffer) {
			// The builder returns null when the token state or its category is missing, and such
			// updates are dropped.
			SuccessTokenModel model = SuccessTokenModelBuilder.CreateSuccessTokenModel(entityID, _session);
			if (model == null) {
				return;
			}
			// An update for an entity not yet in the container adds it, so updates also serve as
			// creation.
			if (_successTokens.ContainsModelWithID(entityID)) {
				_successTokens.UpdateModel(entityID, model);
			} else {
				_successTokens.AddModel(model);
			}
		}

		void OnSuccessTokenRemoved(uint entityID) {
			_successTokens.RemoveModelByID(entityID);
		}

		//
		// Interface
		//
		uint SuccessDossier.IControl.GetNumberOfAcquiredTokensWithIdentifier(string identifier) {
			//
			// Count number of acquired tokens with this identifier
			//
			uint counter = 0;
			for (int index = 0; index < _successTokens.Count; index++) {
				SuccessTokenModel model = _successTokens[index];
				if (model.Identifier == identifier) {
					if (model.IsAcquired) {
						counter++;
					}
				}
			}
			return counter;
		}

		uint SuccessDossier.IControl.GetTotalSuccessPoints() {
			// Example: acquired parts worth 10 and 5 plus a dropped part worth 8 give 15.
			uint points = 0;
			for (int index = 0; index < _successTokens.Count; index++) {
				SuccessTokenModel model = _successTokens[index];
				if (!model.IsAcquired) {
					continue;
				}

				points += (uint)model.Points;
			}

			return points;
		}

		int SuccessDossier.IControl.GetPointsForToken(string identifier) {
			int points = 0;
			for (int index = 0; index < _successTokens.Count; index++) {
				SuccessTokenModel model = _successTokens[index];
				if (model.Identifier != identifier) continue;
				if (!model.IsAcquired) continue;
				points += model.Points;
			}
			return points;
		}

		public int GetTendencyForToken(string identifier) {
			int tendency = 0;
			// Tendency is the net change in points during the current game month.
			long currentMonth = (int)_session.GameTimeManager.Month;
			for (int index = 0; index < _successTokens.Count; index++) {
				SuccessTokenModel model = _successTokens[index];
				if (model.Identifier != identifier) continue;
				// An AwardTime of zero or less means the part was never awarded, so it has no
				// tendency.
				if (model.AwardTime <= 0) continue;

				uint awardMonth = _session.GameTimeManager.SecondsToMonth(model.AwardTime);
				uint dropMonth = _session.GameTimeManager.SecondsToMonth(model.DropTime);
				// A part awarded and dropped within the same month nets to nothing and is skipped.
				if (awardMonth == dropMonth) continue;

				// Example: a part worth 5 acquired this month adds 5, one worth 5 dropped this
				// month subtracts 5, and parts changed in earlier months add 0.
				if (model.IsAcquired && awardMonth == currentMonth) {
					tendency += model.Points;
				} else if (!model.IsAcquired && dropMonth == currentMonth) {
					tendency -= model.Points;
				}
			}
			return tendency;
		}

		bool SuccessDossier.IControl.IsTokenLocked(string identifier) {
			for (int index = 0; index < _successTokens.Count; index++) {
				SuccessTokenModel model = _successTokens[index];
				// One acquired part is enough to unlock the whole identifier.
				if (model.Identifier == identifier && model.IsAcquired) {
					return false;
				}
			}
			return true;
		}

		int SuccessDossier.IControl.GetTendencyForCategory(uint categoryID) {
			int tendency = 0;
			List<string> processedIdentifiers = new List<string>();
			for (int index = 0; index < _successTokens.Count; index++) {
				if (_successTokens[index].Category != categoryID) continue;
				// GetTendencyForToken already sums every part of an identifier, so each identifier
				// is counted once; without this check, a two-part token's tendency would be added
				// twice.
				if (processedIdentifiers.Contains(_successTokens[index].Identifier)) continue;

				tendency += GetTendencyForToken(_successTokens[index].Identifier);
				processedIdentifiers.Add(_successTokens[index].Identifier);
			}
			return tendency;
		}
	}
}
