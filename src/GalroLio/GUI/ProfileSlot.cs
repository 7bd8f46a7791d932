/*
 * One profile slot tile that shows either an empty new-profile state or the saved profile's
 * company name, brand logo and character image, and reports clicks by slot index. UpdateSlotData
 * activates the slot's profile to read its values, which leaves that profile active afterwards.
 * Pointer enter and exit switch between highlight and default theme colors, and disabling the tile
 * restores the defaults.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
	public class ProfileSlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
        [SerializeField] UITheme _theme;
		[SerializeField] Image _background;
		[SerializeField] Image _background2;

        [Header("Empty State")]
		[SerializeField] GameObject _newProfileIndicator;
		[SerializeField] GameObject _profileFields;
		[SerializeField] TMP_Text _newLabel;

		[Header("Fields")]
		[SerializeField] CompanyBrandDisplay _companyBrand;
		[SerializeField] TMP_Text _companyName;
		[SerializeField] TMP_Text _characterName;
		[SerializeField] Image _characterImage;

        [Header("Buttons")]
        [SerializeField] GUIButton _deleteButton;

        int _slotIndex = -1;
        GameAssetDB _assetDB;
        DynamicImageGenerator _characterImageGenerator;

		/// <summary>
		/// These start as empty handlers, so the tile can raise them before any owner assigns a
		/// callback.
		/// </summary>
		public Action<int> OnSlotSelected = (int a) => { };
		public Action<int> OnSlotEditPressed = (int a) => { };

        public bool ProfileExists { get; private set; }

        /// <summary>
        /// Passes straight through to the delete button; ProfileList uses it to block the button on
        /// the current slot.
        /// </summary>
        public bool DeleteButtonInteractable
        {
            get { return _deleteButton.interactable; }
            set { _deleteButton.interactable = value; }
        }

		public void Initialize(int slotIndex, GameAssetDB assetDB, DynamicImageGenerator characterImageGenerator)
		{
			_slotIndex = slotIndex;
			_assetDB = assetDB;
			_characterImageGenerator = characterImageGenerator;

            if(_deleteButton != null)
			    _deleteButton.OnClick.AddListener(() => OnSlotEditPressed(_slotIndex));

            UpdateSlotData();
		}

        /// <summary>
        /// Points the tile at another slot and refreshes it at once.
        /// </summary>
        public void ChangeSlotIndex(int newIndex)
        {
            _slotIndex = newIndex;
            UpdateSlotData();
        }

        public void UpdateSlotData()
        {
            ProfileExists = DLLInterface.HasProfile(_slotIndex);

			// Exactly one of the two groups is visible: the new-profile indicator for an empty
			// slot, the profile fields otherwise.
			_newProfileIndicator.SetActive(!ProfileExists);
			_profileFields.SetActive(ProfileExists);

            if(ProfileExists)
            {
                // Runs before the ProfileHelper reads below, which take no slot index.
                DLLInterface.ActivateProfile(_slotIndex);

                var companyName = ProfileHelper.GetStringValue("companyname", "noname");
                var characterName = ProfileHelper.GetStringValue("charname", "Jon Doe");

                _companyName.text = companyName;
                _characterName.text = characterName;

                // The brand is built only when its display exists and is active, so a hidden
                // display skips the asset lookups.
                bool displayCompany = _companyBrand != null && _companyBrand.isActiveAndEnabled;
                if(displayCompany)
                {
                    var logoIndex = ProfileHelper.GetIntValue("logoshape", 0);
                    var logoColorIndex = ProfileHelper.GetIntValue("logocolor", 0);
                    var shapeIndex = ProfileHelper.GetIntValue("logobgshape", 0);
                    // These values must be valid positions in BrandLogos and BrandColors. Unlike
                    // the other three, a missing background color falls back to 1.
                    var shapeColorIndex = ProfileHelper.GetIntValue("logobgcolor", 1);

                    var logo = _assetDB.BrandingAssets.BrandLogos[logoIndex];
                    var logoColor = _assetDB.BrandingAssets.BrandColors[logoColorIndex];
                    var shapeColor = _assetDB.BrandingAssets.BrandColors[shapeColorIndex];

                    _companyBrand.SetCompanyBrand(logo, logoColor, null, shapeColor);
                }

                bool displayCharacter = _characterImage != null && _characterImage.gameObject.activeInHierarchy;
                if(displayCharacter)
                {
                    // The first configured pose supplies the animation state and time for the
                    // preview.
                    var previewAnimation = _assetDB.DynamicImageSettings.Poses[0];

                    var characterColors = ProfileHelper.GetUshortArray("charcolors");
                    // Colors are read by position (0 skin, 1 hair, 2 clothing palette), so at
                    // least three are needed. With fewer, the method returns and the character
                    // image keeps its previous sprite.
                    if(characterColors.Length < 3)
                    {
                        return;
                    }

                    DynamicCharacterImage characterData = new DynamicCharacterImage
                    {
                        AssetDB = _assetDB,
                        Model = (byte)ProfileHelper.GetIntValue("charbody"),
                        SkinColor = characterColors[0],
                        HairColor = characterColors[1],
                        ClothingPalette = characterColors[2],
                        LookPartIds = ProfileHelper.GetUshortArray("charlook"),
                        BackgroundPrefab = null,
                        AnimationName = previewAnimation.AnimationState,
                        AnimationTime = previewAnimation.AnimationTime
                    };

                    _characterImage.sprite = _characterImageGenerator.GetImage(characterData);
                }
            }
        }

		#region Event Listeners

		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
		{
			if (_background2 != null)
				_background2.color = _theme.Highlight;
			_background.color = _theme.Highlight;
			_newLabel.color = _theme.Highlight;
			_companyName.color = _theme.White;
			_characterName.color = _theme.White;
		}

		void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
		{
            SetDefaultColors();
		}

        void SetDefaultColors()
        {
            if (_background2 != null)
                _background2.color = _theme.Bright;
            _background.color = _theme.Bright;
            _newLabel.color = _theme.Bright;
            _companyName.color = _theme.Dark;
            _characterName.color = _theme.Dark;
        }

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
		{
			OnSlotSelected(_slotIndex);
		}

        /// <summary>
        /// Resets the colors when the tile is disabled, so it does not come back highlighted when
        /// enabled again.
        /// </summary>
        void OnDisable() 
        {
            SetDefaultColors();
        }
		#endregion
	}
}
