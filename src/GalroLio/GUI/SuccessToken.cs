/*
 * Renders one token item in the dossier list. Fluent With* setters fill its text, images and data,
 * and the theme colours follow from its tendency and lock state. Initialize must run before any
 * setter, because it binds the public delegate fields to their item components. WithProgress
 * raises Updated so a tooltip bound to the item can redraw. Pointer enter and exit raise Entered
 * and Exited, and category filter changes show or hide the item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GalroLio.GUI {
	public class SuccessToken : ItemComposition, IPointerEnterHandler, IPointerExitHandler, IGUIFilterable<uint> {
		/// <summary>
		/// The sign of the tendency, set by WithTendency; SetLocked reads it to choose colours and
		/// the tag icon.
		/// </summary>
		enum Mode {
			current,
			gain,
			loss
		}

		//
		// Members
		//
		public ItemTextComponent.SetText<SuccessToken> WithDescription;
		public ItemTextComponent.SetText<SuccessToken> WithCurrentSuccessPointsText;
		public ItemTextComponent.SetText<SuccessToken> WithTendencyText;
		public ItemImageComponent.SetSprite<SuccessToken> WithImage;
		public ItemImageComponent.SetSprite<SuccessToken> WithCategoryIcon;
		public ItemDataComponent<string>.SetData<SuccessToken> WithSuccessTokenIdentifier;
		public ItemDataComponent<SuccessTokenDataManifest.SuccessTokenManifest>.SetData<SuccessToken> WithTokenData;
		public ItemDataComponent<uint>.SetData<SuccessToken> WithMetricProgress;

		//
		// Inspector Members
		//
		[SerializeField] UITheme _theme = null;
		[SerializeField] Image _tokenBackground = null;
		[SerializeField] Image _headerBackground = null;
		[SerializeField] Image _successPointsIcon = null;
		[SerializeField] Sprite _successPointsSprite = null;
		[SerializeField] Sprite _successPointsSpriteColored = null;
		[SerializeField] Image _lockIcon = null;
		[SerializeField] GameObject _tagLabel = null;
		[SerializeField] Image _tagIcon = null;
		[SerializeField] Sprite _tagIconTendencyUp = null;
		[SerializeField] Sprite _tagIconTendencyDown = null;
		[SerializeField] Image _progress = null;
		[SerializeField] GameObject _progressBarObject = null;

		[Header("Item Components")]
		[SerializeField] ItemTextComponent _tagLabelText = null;
		[SerializeField] ItemImageComponent _image = null;
		[SerializeField] ItemTextComponent _successPointsText = null;
		[SerializeField] ItemTextComponent _descriptionText = null;
		[SerializeField] ItemImageComponent _categoryIcon = null;

		//
		// Members
		//
		ItemDataComponent<string> _successTokenIdentifier = new ItemDataComponent<string>();
		ItemDataComponent<SuccessTokenDataManifest.SuccessTokenManifest> _tokenData = new ItemDataComponent<SuccessTokenDataManifest.SuccessTokenManifest>();
		/// <summary>
		/// Holds the count of acquired parts that the panel passes in through WithMetricProgress.
		/// </summary>
		public ItemDataComponent<uint> _metricProgress = new ItemDataComponent<uint>();

		Mode TokenMode;

		//
		// Properties
		//
		public uint CategoryID { get; private set; }
		public string SuccessTokenIdentifier { get { return _successTokenIdentifier.Value; } }
		public SuccessTokenDataManifest.SuccessTokenManifest TokenData { get { return _tokenData.Value; } }
		public uint MetricProgress { get { return _metricProgress.Value; } }

		//
		// Events
		//
		public event Action<SuccessToken> Updated;

		//
		// Implementation
		//
		public override void Initialize() {
			ItemTextComponent.DelegateConnections<SuccessToken>(this, _descriptionText).ConnectWithTextDelegate(ref WithDescription);
			ItemTextComponent.DelegateConnections<SuccessToken>(this, _successPointsText).ConnectWithTextDelegate(ref WithCurrentSuccessPointsText);
			ItemTextComponent.DelegateConnections<SuccessToken>(this, _tagLabelText).ConnectWithTextDelegate(ref WithTendencyText);
			ItemImageComponent.DelegateConnections<SuccessToken>(this, _image).ConnectWithSpriteDelegate(ref WithImage);
			ItemImageComponent.DelegateConnections<SuccessToken>(this, _categoryIcon).ConnectWithSpriteDelegate(ref WithCategoryIcon);
			ItemDataComponent<string>.DelegateConnections<SuccessToken>(this, _successTokenIdentifier).ConnectWithValueDelegate(ref WithSuccessTokenIdentifier);
			ItemDataComponent<SuccessTokenDataManifest.SuccessTokenManifest>.DelegateConnections<SuccessToken>(this, _tokenData).ConnectWithValueDelegate(ref WithTokenData);
			ItemDataComponent<uint>.DelegateConnections<SuccessToken>(this, _metricProgress).ConnectWithValueDelegate(ref WithMetricProgress);
		}

		public SuccessToken WithCategoryID(uint categoryID) {
			CategoryID = categoryID;

			return this;
		}

		/// <summary>
		/// Example: -3 gives loss and 0 gives current. The mode is set before SetLocked because
		/// SetLocked reads it.
		/// </summary>
		public SuccessToken WithTendency(int tendency, bool locked) {
			if (tendency > 0) {
				TokenMode = Mode.gain;
			} else if (tendency < 0) {
				TokenMode = Mode.loss;
			} else {
				TokenMode = Mode.current;
			}

			// The label shows the plain signed number, for example "-3" or "5".
			WithTendencyText(tendency.ToString());
			SetLocked(locked);

			return this;
		}

		public int MinProgressValue { get; private set; }
		public int MaxProgressValue { get; private set; }

		public float Progress { get { return _progress.fillAmount; } }
		
		/// <summary>
		/// The bar appears only when the range spans more than one: 0 to 10 shows it, while 0 to 0
		/// or 0 to 1 hides it. The fill amount is set either way.
		/// </summary>
		public SuccessToken WithProgress(int minValue, int maxValue, float progress) {
			MinProgressValue = minValue;
			MaxProgressValue = maxValue;

			_progressBarObject.SetActive(maxValue - minValue > 1);
			_progress.fillAmount = progress;

			// Raised after the new values are stored, so listeners read the updated state.
			if (Updated != null) {
				Updated(this);
			}

			return this;
		}

		void SetLocked(bool locked) {
			// A locked token is dimmed whatever its tendency; only the tag and the points icon
			// below still follow the mode.
			if (locked) {
				_headerBackground.color = _theme.Black;
				_tokenBackground.color = _theme.Black;
				_image.Color = _theme.Dimmed50;

				_lockIcon.gameObject.SetActive(true);

				_successPointsIcon.color = _theme.Dimmed50;
				_successPointsText.Color = _theme.Dimmed50;
			} else {
				_lockIcon.gameObject.SetActive(false);
				_successPointsIcon.color = Color.white;
				_successPointsText.Color = Color.white;

				// The header colour marks the tendency: black for no change, success for a gain,
				// accent for a loss.
				switch (TokenMode) {
				case Mode.current:
					_headerBackground.color = _theme.Black;
					_tokenBackground.color = _theme.Bright;
					_image.Color = Color.white;
					break;
				case Mode.gain:
					_headerBackground.color = _theme.Success;
					_tokenBackground.color = _theme.Bright;
					_image.Color = Color.white;
					break;
				case Mode.loss:
					_headerBackground.color = _theme.Accent;
					_tokenBackground.color = _theme.Bright;
					_image.Color = Color.white;
					break;
				}
			}

			// Runs for locked and unlocked tokens alike. No tendency hides the tag and uses the
			// coloured points sprite, while gain and loss show the tag with an up or down icon and
			// the plain sprite.
			switch (TokenMode) {
			case Mode.current:
				_tagLabel.SetActive(false);
				_successPointsIcon.sprite = _successPointsSpriteColored;
				break;
			case Mode.gain:
				_tagLabel.SetActive(true);
				_tagLabel.GetComponent<Image>().color = _theme.Success;
				_tagIcon.sprite = _tagIconTendencyUp;
				_successPointsIcon.sprite = _successPointsSprite;
				break;
			case Mode.loss:
				_tagLabel.SetActive(true);
				_tagLabel.GetComponent<Image>().color = _theme.Accent;
				_tagIcon.sprite = _tagIconTendencyDown;
				_successPointsIcon.sprite = _successPointsSprite;
				break;
			}
		}

		public event Action<SuccessToken> Entered;
		public event Action<SuccessToken> Exited;
		bool _hover = false;

		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
			_hover = true;

			if (Entered != null) {
				Entered(this);
			}
		}

		void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
			_hover = false;

			if (Exited != null) {
				Exited(this);
			}
		}

		bool _filteredByCategory = false;

		void IGUIFilterable<uint>.OnFilterChanged(FilterMethod<uint> filterMethod) {
			if (CategoryID < 0) {
				_filteredByCategory = true;
			} else {
				// The filter method alone decides, from CategoryID, whether the item stays active.
				_filteredByCategory = filterMethod(CategoryID);
			}

			gameObject.SetActive(_filteredByCategory);

			// A hidden item raises Exited so the panel closes its tooltip and unhooks it from
			// Updated.
			if (!_filteredByCategory && Exited != null) {
				Exited(this);
			}
		}
	}
}
