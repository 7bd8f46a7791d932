/*
 * Drives one level marker on the campaign map. Initialize replaces whatever sits under the panel
 * anchor with a fresh info panel that shows the trophy count and the localized title.
 * UpdateLockState works out the locked state from saved progress. SetMode switches the locked and
 * unlocked child objects and sets the outline for hover and selection. UpdateLockState reapplies
 * the last mode, so the lock visuals refresh without the caller having to track the mode.
 */
using GalroLio.GUI;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio
{
    public class CampaignMap_Level : MonoBehaviour
    {
        public enum Mode
        {
            Normal,
            Over,
            Selected
        }
        public enum Type
        {
            Campaign,
            Challenge
        }

        public int LevelID;
        public string LevelNameID;
        public string UnlockedByLevel;
        public string ScriptName;
        public Type LevelType;

        private OutlinedObject[] _outlinedObjects;

        [SerializeField]
        private UITheme _theme;

        private CampaignMap_LevelInfoPanel _levelInfoPanel;

        [SerializeField]
        private CampaignMap_LevelInfoPanel _levelInfoPanelPrefab;

        [SerializeField]
        private Transform _levelInfoPanelPosition;
        
        [SerializeField]
        private Transform[] _unlockedItems;
        [SerializeField]
        private Transform[] _lockedItems;

        private Mode _currentMode;

        public bool IsUnlocked { get; private set; }

        public void Initialize(int numberOfUnlockedTrophies)
        {
            // Removes earlier panels so that calling Initialize again does not stack a second
            // panel under the anchor.
            foreach (Transform item in _levelInfoPanelPosition)
                Destroy(item.gameObject);

            _levelInfoPanel = Instantiate(_levelInfoPanelPrefab, _levelInfoPanelPosition);
            _levelInfoPanel.SetTrophies(numberOfUnlockedTrophies);
            _levelInfoPanel.SetTitle(Localizer.Instance[LevelNameID]);
        }
        
        public void UpdateLockState()
        {
            // An empty UnlockedByLevel means the level is open from the start. Otherwise the
            // profile value stored under UnlockedByLevel + "_progress" must be at least 1, so a
            // saved 0 keeps it locked and 1 or more unlocks it.
            IsUnlocked = UnlockedByLevel == string.Empty || ProfileHelper.GetIntValue(UnlockedByLevel + "_progress") >= 1;
			SetMode(_currentMode);
        }

        public void SetMode(Mode newMode)
        {
            // The lock visuals are refreshed on every mode change, so a lock state set earlier
            // shows up on the next SetMode call.
            foreach (var t in _unlockedItems)
                t.gameObject.SetActive(IsUnlocked);
            foreach (var t in _lockedItems)
                t.gameObject.SetActive(!IsUnlocked);

            // Normal hides the outline, Over shows it in the theme highlight color and Selected
            // shows it in white; the white passed for Normal goes unused because the color is only
            // written when the outline is shown.
            switch (newMode)
            {
                case Mode.Normal:
                    SetOutlineVisibility(false, _theme.White);
                    break;
                case Mode.Over:
                    SetOutlineVisibility(true, _theme.Highlight);
                    break;
                case Mode.Selected:
                    SetOutlineVisibility(true, _theme.White);
                    break;
            }

            _currentMode = newMode;
        }

        private void SetOutlineVisibility(bool showOutline, Color outlineColor)
        {
            // Outlined children are looked up on first use and cached, so ones added afterwards
            // are not picked up.
            if (_outlinedObjects == null)
            {
                _outlinedObjects = GetComponentsInChildren<OutlinedObject>();
            }
			
            if (_outlinedObjects.Length > 0)
            {
                for (int i = 0; i < _outlinedObjects.Length; i++)
                {
                    _outlinedObjects[i].enabled = showOutline;
                    // Hiding leaves the previous color in place; the color is set again on the
                    // next show.
                    if (showOutline)
                    {
                        _outlinedObjects[i].color = outlineColor;
                    }
                }
            }
        }
    }
}
