/*
 * Runs a two-step profile editor for one save slot. EditProfile activates the slot's profile,
 * shows this object over a blurred background and opens the company branding panel. Confirming
 * that panel writes the branding values into the profile, destroys the panel and opens the
 * character customizer, whose IControl callbacks write name, look and pet values as they arrive.
 * Confirming the character step tears everything down, reactivates the previously active profile
 * when one was given, saves the active profile and raises ProfileEditingDone with the edited slot
 * index.
 */
using System;
using UnityEngine;
using GalroLio.Assets;

namespace GalroLio.GUI
{
	[GUIElement(Type = ElementType.Misc)]
	public class ProfileEditor : MonoBehaviour, CharacterCustomizerPanel.IControl
	{
        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action<int> ProfileEditingDone = delegate {}; 

        [SerializeField] GUIWindow _companyCustomizerWindow;
        [SerializeField] GUIWindow _characterCustomizerWindow;

        GameAssetDB _assetDB;
        AssetCollection _assets;
        GUIElementsCollection _guiElements;
        DynamicImageGenerator _characterImageGenerator;

        /// <summary>
        /// -1 means no other profile was named when editing began, so nothing is reactivated at the
        /// end.
        /// </summary>
        int _currentSlotIndex = -1;
        int _editedSlotIndex = -1;

        CompanyBrandingPanel _companyBrandPanel;
        CharacterCustomizerPanel _characterCustomizerPanel;

        public void Initialize(GameAssetDB gameAssetDB, AssetCollection assets, GUIElementsCollection guiElements, DynamicImageGenerator characterImageGenerator)
        {
            _assetDB = gameAssetDB;
            _assets = assets;
            _guiElements = guiElements;
            _characterImageGenerator = characterImageGenerator;

            _companyCustomizerWindow.Initialize(null, null, false, true, true, true, true, string.Empty, string.Empty);
            _characterCustomizerWindow.Initialize(null, null, false, true, true, true, true, string.Empty, string.Empty);

            // Stays hidden until EditProfile is called.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// currentSlotIndex names the profile to return to afterwards; leave it at -1 to keep the
        /// edited slot active. Example: EditProfile(2, 0) edits slot 2 and reactivates slot 0 on
        /// confirmation, while EditProfile(2) leaves slot 2 active.
        /// </summary>
        public void EditProfile(int editedSlotIndex, int currentSlotIndex = -1)
        {
            _currentSlotIndex = currentSlotIndex;
            _editedSlotIndex = editedSlotIndex;

            // Comes before the panels open, because their values are read and written through
            // ProfileHelper calls that take no slot index.
            DLLInterface.ActivateProfile(editedSlotIndex);

            gameObject.SetActive(true);
            BlurredBackground.BlurBackground(false);

            OpenCompanyBrandPanel();
        }

        void OpenCompanyBrandPanel()
        {
            _companyBrandPanel = Instantiate(_guiElements.Panels.Get<CompanyBrandingPanel>(), Vector3.zero, Quaternion.identity);
            _companyBrandPanel.Initialize(_assetDB, _assets);
            _companyBrandPanel.Confirmed += OnCompanyBrandConfirmed;

            _companyCustomizerWindow.gameObject.SetActive(true);
            _companyCustomizerWindow.SetPanelAsContent(_companyBrandPanel);
            _companyCustomizerWindow.SetTitle(_companyBrandPanel.GetPanelName());

            // A stored company name decides the case. If it exists, all seven branding values are
            // loaded, with the given defaults for any missing key; otherwise the panel starts from
            // random values.
            if (DLLInterface.HasProfileValue("companyname"))
            {
                _companyBrandPanel.SetBrand(
                    ProfileHelper.GetStringValue("companyname", "noname"),
                    ProfileHelper.GetIntValue("logoshape", 0),
                    ProfileHelper.GetIntValue("logocolor", 0),
                    ProfileHelper.GetIntValue("logobgshape", 0),
                    ProfileHelper.GetIntValue("logobgcolor", 0),
                    ProfileHelper.GetIntValue("companytextcolor", 0),
                    ProfileHelper.GetIntValue("companytextalign", 0)
                    );
            }
            else
            {
                _companyBrandPanel.RandomizeBrand();
            }
        }

        void OnCompanyBrandConfirmed()
        {
            ProfileHelper.SetValue("companyname", _companyBrandPanel.CompanyName);
            ProfileHelper.SetValue("logoshape", _companyBrandPanel.CompanyLogo);
            ProfileHelper.SetValue("logocolor", _companyBrandPanel.CompanyLogoColor);
            ProfileHelper.SetValue("logobgshape", _companyBrandPanel.CompanyLogoBGShape);
            ProfileHelper.SetValue("logobgcolor", _companyBrandPanel.CompanyLogoBGColor);
            ProfileHelper.SetValue("companytextcolor", _companyBrandPanel.CompanyTextColor);
            ProfileHelper.SetValue("companytextalign", _companyBrandPanel.CompanyTextAlignment);

            // The panel is destroyed only after its values are copied out, and a later edit
            // instantiates a new one.
            Destroy(_companyBrandPanel.gameObject);
            _companyCustomizerWindow.gameObject.SetActive(false);

            // The character step opens only from this confirmation, which fixes the order of the
            // two steps.
            OpenCharacterCustomizer();
        }

        void OpenCharacterCustomizer()
        {
            _characterCustomizerPanel = Instantiate(_guiElements.Panels.Get<CharacterCustomizerPanel>(), Vector3.zero, Quaternion.identity);
            _characterCustomizerPanel.Initialize(_assetDB, _assets);
            // Passes this editor as the panel's IControl, so the panel's changes come back through
            // the methods in the IControl region below.
            _characterCustomizerPanel.InitializeCharacterCustomizer(this, _assets, "");
            _characterCustomizerPanel.Confirmed += OnCharacterCustomizerConfirmed;

            _characterCustomizerWindow.gameObject.SetActive(true);
            _characterCustomizerWindow.SetPanelAsContent(_characterCustomizerPanel);
            _characterCustomizerWindow.SetTitle(_characterCustomizerPanel.GetPanelName());

            // Uses the same load-or-randomize choice as the branding step, keyed on the stored
            // character name.
            if (DLLInterface.HasProfileValue("charname"))
            {
                _characterCustomizerPanel.SetCharacter(
                    ProfileHelper.GetStringValue("charname", "???"),
                    ProfileHelper.GetIntValue("charbody", 0),
                    ProfileHelper.GetUshortArray("charlook"),
                    ProfileHelper.GetUshortArray("charcolors"),
                    ProfileHelper.GetStringValue("petname", "???"),
                    ProfileHelper.GetStringValue("pet", "pets/lumo"),
                    ProfileHelper.GetIntValue("petbehaviour", 0),
                    ProfileHelper.GetBoolValue("petvisible", false)
                    );
            }
            else
            {
                _characterCustomizerPanel.RandomizeCharacter();
            }
        }

        void OnCharacterCustomizerConfirmed()
        {
            _characterCustomizerPanel.Close();
            Destroy(_characterCustomizerPanel.gameObject);
            _characterCustomizerWindow.gameObject.SetActive(false);

            gameObject.SetActive(false);
            BlurredBackground.SharpenBackground(false);

            // if the editing was triggered while another profile was active, we switch back to that one
            if (_currentSlotIndex >= 0 && _currentSlotIndex != _editedSlotIndex)
            {
                DLLInterface.ActivateProfile(_currentSlotIndex);
            }

            DLLInterface.SaveActiveProfile();
            // Raised last, after the windows are hidden and the save is done, with the edited slot
            // rather than the one now active.
            ProfileEditingDone(_editedSlotIndex);
        }

        #region IControl implementation

        void CharacterCustomizerPanel.IControl.SendPlayerNameChange(string name)
        {
            ProfileHelper.SetValue("charname", name);
        }

        void CharacterCustomizerPanel.IControl.SendCharacterLook(uint characterModel, ushort[] lookParts, ushort[] colorStyles)
        {
            // Stored under the key that OpenCharacterCustomizer reads back as charbody.
            ProfileHelper.SetValue("charbody", characterModel);
            ProfileHelper.SetValue("charlook", lookParts);
            ProfileHelper.SetValue("charcolors", colorStyles);
        }

        void CharacterCustomizerPanel.IControl.SendPetState(string assetString, engineflats.PetBehaviourState behaviour, bool visible)
        {
            ProfileHelper.SetValue("pet", assetString);
            // Stored as its int value, matching the int read of petbehaviour in
            // OpenCharacterCustomizer.
            ProfileHelper.SetValue("petbehaviour", (int)behaviour);
            ProfileHelper.SetValue("petvisible", visible);
        }

        void CharacterCustomizerPanel.IControl.SendPetName(string name)
        {
            ProfileHelper.SetValue("petname", name);
        }

        #endregion
	}
}
