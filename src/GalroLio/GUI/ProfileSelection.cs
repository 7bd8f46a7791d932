/*
 * Drives the start screen. A key press hides the press-any-key prompt and shows the profile list,
 * or goes straight on when the last used profile still exists. Picking a slot activates its
 * profile: one with a company name finishes selection at once, while one without goes through the
 * profile editor first. On both slot paths the chosen slot is stored as lastprofile in PlayerPrefs
 * before OnProfileSelectionDone runs.
 */
using System;
using UnityEngine;

namespace GalroLio.GUI
{
	[GUIElement(Type = ElementType.Misc)]
	public class ProfileSelection : MonoBehaviour
	{
		[Header("UI Elements")]
		[SerializeField] GameObject _gameTitle;
		[SerializeField] GameObject _pressAnyKey;
        [SerializeField] GameObject _profileList;
		[SerializeField] ProfileSlot[] _profileSlots;

        ProfileEditor _profileEditor;
		public Action OnProfileSelectionDone = () => { };

        void Update()
        {
            // Fires once per prompt, since the check needs the prompt active and the prompt is
            // deactivated right below.
            if(Input.anyKeyDown && _pressAnyKey != null && _pressAnyKey.activeSelf)
            {
                _pressAnyKey.SetActive(false);
                _profileList.SetActive(true);

                if(PlayerPrefs.HasKey("lastprofile") && DLLInterface.HasProfile(PlayerPrefs.GetInt("lastprofile")))
                {
                    DLLInterface.ActivateProfile(PlayerPrefs.GetInt("lastprofile"));
                    OnProfileSelectionDone();
                }
            }
        }

		public void Initialize(ProfileEditor profileEditor, GameAssetDB gameAssetDB, DynamicImageGenerator characterImageGenerator)
		{
			BlurredBackground.BlurBackground(true);

            _profileEditor = profileEditor;

			for (int i = 0; i < _profileSlots.Length; i++)
			{
				var slot = _profileSlots[i];
				slot.Initialize(i, gameAssetDB, characterImageGenerator);
				slot.OnSlotSelected = OnSlotSelected;
			}
		}

        void OnSlotSelected(int slotIndex)
        {
            DLLInterface.ActivateProfile(slotIndex);

            if (DLLInterface.HasProfileValue("companyname"))
            {
                PlayerPrefs.SetInt("lastprofile", slotIndex);
                PlayerPrefs.Save();

                OnProfileSelectionDone();
                return;
            }

            gameObject.SetActive(false);

            _profileEditor.ProfileEditingDone += OnProfileEditingDone;
            _profileEditor.EditProfile(slotIndex, -1);
        }

        void OnProfileEditingDone(int slotIndex)
        {
            PlayerPrefs.SetInt("lastprofile", slotIndex);
            PlayerPrefs.Save();

            // Unsubscribed here so later editor sessions started elsewhere do not repeat this
            // selection step.
            _profileEditor.ProfileEditingDone -= OnProfileEditingDone;
            OnProfileSelectionDone();
        }
	}
}
