/*
 * Shows the player's success tokens as a panel, with a category list on one side and token items
 * on the other, filtered to the selected category. Initialize must run first: it stores the
 * control, builds one category item per manifest category and creates the pooled token list. After
 * that, the control's model container reports token models being added, updated and removed. Each
 * of those callbacks creates, refreshes or drops the single item kept for a token identifier, then
 * rewrites the total points and every category's tendency. Hovering a token opens the tooltip,
 * which stays bound to that token's Updated event until the pointer leaves or the item is filtered
 * out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;
using GalroLio.Utilities;
using TMPro;

namespace GalroLio.GUI {
	[GUIElement(Type = ElementType.Panel)]
	public class SuccessDossier : GUIPanel {
		/*
		 * INTERFACE
		 */
		public interface IControl {
			/// <summary>
			/// SuccessDossierControl answers these queries by scanning its token models. Each
			/// identifier-based query covers every part that shares the identifier.
			/// </summary>
			uint GetNumberOfAcquiredTokensWithIdentifier(string identifier);
			uint GetTotalSuccessPoints();
			int GetPointsForToken(string identifier);
			int GetTendencyForToken(string identifier);
			bool IsTokenLocked(string identifier);
			/// <summary>
			/// Sum of the token tendencies in one category, with each identifier counted once.
			/// </summary>
			int GetTendencyForCategory(uint categoryID);
		}

		//
		// Header
		//
		[Header("Success Dossier")]
		[SerializeField] TMP_Text _totalSuccessPoints;

		//
		// Category List
		//
		[Header("Success Category Selection")]
		[SerializeField] RectTransform _successCategoryContentRect;
		[SerializeField] SuccessCategoryItem _successCategoryItemPrefab;

		/// <summary>
		/// The selection decides which category the token list shows, and its change events drive
		/// _categoryFilter.
		/// </summary>
		GUIList<SuccessCategoryItem> _successCategoryList;
		GUISelection<SuccessCategoryItem> _successCategorySelection;

		//
		// Success Token
		//
		[Header("Success Token")]
		[SerializeField] RectTransform _successTokenContentRect;
		[SerializeField] SuccessToken _successTokenPrefab;

		/// <summary>
		/// Holds at most one item per token identifier, because items are only added when
		/// FindSuccessTokenItemWithIdentifier finds none.
		/// </summary>
		GUIList<SuccessToken> _successTokenList;

		[SerializeField] SuccessTokenTooltip _successTokenTooltip;

		/// <summary>
		/// Token items register here when created and unregister when removed, so they follow the
		/// selected category.
		/// </summary>
		GUIIDItemFilter _categoryFilter;

		IControl _control;
		Assets.AssetCollection _assets;

		//
		// Implementation
		//
		public override string GetPanelName() {
			return Localizer.Instance["TITLE_SuccessDossier"];
		}

		/// <summary>
		/// Must run before any model callback, because it creates the lists and the filter those
		/// callbacks use. Category tendencies are read from the control here, so they reflect
		/// whatever tokens it already holds.
		/// </summary>
		public void Initialize(IControl control, MouseInput mouseInput, Assets.AssetCollection assets, GameAssetDB assetDB) {
			_control = control;
			_assetDB = assetDB;
			_assets = assets;

			_successTokenTooltip.Initialize(mouseInput);

			_categoryFilter = new GUIIDItemFilter();

			//
			// Create Lists
			//
			_successCategorySelection = new GUISelection<SuccessCategoryItem>(false, false);
			// Both user and programmatic changes reach the same handler, so SetSelection in
			// SelectFirstCategoryIfNoneSelected also updates the filter.
			_successCategorySelection.SelectionChangedByUserInput += OnSuccessCategoryChanged;
			_successCategorySelection.SelectionChanged += OnSuccessCategoryChanged;
			_successCategoryList = new GUIList<SuccessCategoryItem>(
				_successCategoryContentRect,
				Lifetime.Pooled(_successCategoryItemPrefab, i => { i.Initialize(); })
			);

			//
			// Create Category Items
			//
			foreach (KeyValuePair<uint, SuccessTokenDataManifest.SuccessCategoryManifest> tuple in _assetDB.SuccessTokenData.SuccessCategories) {
				SuccessTokenDataManifest.SuccessCategoryManifest category = tuple.Value;
				Sprite icon = _assets.Sprites.Find(category.IconAssetID);
				SuccessCategoryItem item = _successCategoryList.Add(false);
				item.WithCategoryIcon(icon)
					.WithName(tuple.Value.Name)
					.WithOrder(tuple.Value.Order)
					.WithCategoryID(tuple.Key)
					.WithTendency(_control.GetTendencyForCategory(tuple.Key));
				// SelectFirstCategoryIfNoneSelected takes the item at index 0, so the manifest's
				// enumeration order decides which category is first.
				_successCategorySelection.Register(item);
			}

			_successTokenList = new GUIList<SuccessToken>(
				_successTokenContentRect,
				Lifetime.Pooled(_successTokenPrefab, item => { item.Initialize(); })
			);
		}

		/// <summary>
		/// The tooltip only needs per-frame updates while it is shown.
		/// </summary>
		public override void DoUpdate() {
			if (_successTokenTooltip.gameObject.activeSelf) {
				_successTokenTooltip.DoUpdate();
			}
		}

		//
		// Public functions
		//
		public void SelectFirstCategoryIfNoneSelected() {
			// Leaves an existing selection alone, and does nothing when the manifest had no
			// categories.
			if (_successCategorySelection.Current == null && _successCategoryList.Count > 0) {
				_successCategorySelection.SetSelection(_successCategoryList[0], false);
			}
		}

		/// <summary>
		/// A second part of a multi-part token arrives with an identifier that already has an item,
		/// so it takes the update path instead of adding a duplicate.
		/// </summary>
		public void OnSuccessTokenAdded(ModelContainer<SuccessTokenModel> container, SuccessTokenModel model) {
			SuccessToken item = FindSuccessTokenItemWithIdentifier(model.Identifier);
			if (item == null) {
				//
				// Add success token to list
				//
				uint acquiredTokensWithIdentifier = _control.GetNumberOfAcquiredTokensWithIdentifier(model.Identifier);
				item = _successTokenList.Add(false);
				item.WithTokenData(model.TokenData)
					.WithImage(model.Image)
					.WithCategoryIcon(model.CategoryIcon)
					.WithSuccessTokenIdentifier(model.Identifier)
					.WithCategoryID(model.Category)
					.WithDescription(model.Description)
					.WithMetricProgress(acquiredTokensWithIdentifier)
					.WithCurrentSuccessPointsText(_control.GetPointsForToken(model.Identifier).ToString())
					.WithTendency(_control.GetTendencyForToken(model.Identifier), _control.IsTokenLocked(model.Identifier));

				// Without progress state the bar gets an empty range, which WithProgress hides
				// because max minus min is not above 1.
				if (model.HasProgress) {
					item.WithProgress(model.MinMetricValue, model.MaxMetricValue, model.NormalizedProgress);
				} else {
					item.WithProgress(0, 0, 0.0f);
				}

				// Registering lets the item show or hide with the selected category, and the
				// Entered and Exited handlers drive the tooltip.
				_categoryFilter.Register(item);
				item.Entered += OnTokenEntered;
				item.Exited += OnTokenExited;
			} else {
				//
				// Items are initialized with new data
				//
				OnSuccessTokenUpdated(container, model);
			}

			// The total and the category tendencies depend on every token, so they are recomputed
			// after each change rather than adjusted.
			_totalSuccessPoints.text = _control.GetTotalSuccessPoints().ToString();
			UpdateCategoryTendencies();
		}

		/// <summary>
		/// A model whose identifier has no item changes nothing here except the total and the
		/// tendencies.
		/// </summary>
		public void OnSuccessTokenUpdated(ModelContainer<SuccessTokenModel> container, SuccessTokenModel model) {
			SuccessToken item = FindSuccessTokenItemWithIdentifier(model.Identifier);
			if (item != null) {
				//
				// Update item
				//
				uint acquiredTokensWithIdentifier = _control.GetNumberOfAcquiredTokensWithIdentifier(model.Identifier);
				item.WithImage(model.Image)
					.WithSuccessTokenIdentifier(model.Identifier)
					.WithCategoryID(model.Category)
					.WithDescription(model.Description)
					.WithMetricProgress(acquiredTokensWithIdentifier)
					.WithCurrentSuccessPointsText(_control.GetPointsForToken(model.Identifier).ToString())
					.WithTendency(_control.GetTendencyForToken(model.Identifier), _control.IsTokenLocked(model.Identifier));

				if (model.HasProgress) {
					item.WithProgress(model.MinMetricValue, model.MaxMetricValue, model.NormalizedProgress);
				} else {
					item.WithProgress(0, 0, 0.0f);
				}
			}

			_totalSuccessPoints.text = _control.GetTotalSuccessPoints().ToString();
			UpdateCategoryTendencies();
		}

		public void OnSuccessTokenRemoved(ModelContainer<SuccessTokenModel> container, SuccessTokenModel model) {
			// Other parts with the same identifier keep the item, which then shows what remains.
			for (int index = 0; index < container.Count; index++) {
				// A remaining model is handed to OnSuccessTokenUpdated, which also refreshes the
				// total and tendencies, so the early return skips nothing.
				if (container[index].Identifier == model.Identifier) {
					OnSuccessTokenUpdated(container, container[index]);
					return;
				}
			}

			// When no model with the identifier remains, the item is unregistered, returned to the
			// list and unhooked from the tooltip handlers.
			SuccessToken item = FindSuccessTokenItemWithIdentifier(model.Identifier);
			if (item != null) {
				_categoryFilter.Unregister(item);
				_successTokenList.Remove(item);
				item.Entered -= OnTokenEntered;
				item.Exited -= OnTokenExited;
			}

			_totalSuccessPoints.text = _control.GetTotalSuccessPoints().ToString();
			UpdateCategoryTendencies();
		}

		//
		// Private functions
		//
		void UpdateCategoryTendencies() {
			// The control is asked once per category ID; categories are only created in
			// Initialize.
			for (int index = 0; index < _successCategoryList.Count; index++) {
				_successCategoryList[index].WithTendency(_control.GetTendencyForCategory(_successCategoryList[index].CategoryID));
			}
		}

		/// <summary>
		/// Linear scan by identifier. A null result is what callers use to choose between adding
		/// and updating.
		/// </summary>
		SuccessToken FindSuccessTokenItemWithIdentifier(string identifier) {
			for (int index = 0; index < _successTokenList.Count; index++) {
				if (_successTokenList[index].SuccessTokenIdentifier == identifier) {
					return _successTokenList[index];
				}
			}

			return null;
		}

		//
		// Callback
		//
		void OnSuccessCategoryChanged(SuccessCategoryItem oldSelection, SuccessCategoryItem newSelection) {
			// With no selection, the filter gets an empty ID array.
			if (newSelection != null) {
				_categoryFilter.SetFilter(new uint[] { newSelection.CategoryID });
			} else {
				_categoryFilter.SetFilter(new uint[0]);
			}
		}

		void OnTokenEntered(SuccessToken token) {
			_successTokenTooltip.gameObject.SetActive(true);
			// While the token is hovered, the tooltip follows its Updated event, which
			// WithProgress raises, so progress changes redraw it.
			token.Updated += _successTokenTooltip.ShowTooltipForToken;
			_successTokenTooltip.ShowTooltipForToken(token);
		}

		void OnTokenExited(SuccessToken token) {
			// Unsubscribing before hiding keeps the tooltip from being redrawn by a token it no
			// longer shows.
			token.Updated -= _successTokenTooltip.ShowTooltipForToken;
			_successTokenTooltip.gameObject.SetActive(false);
		}
	}
}
