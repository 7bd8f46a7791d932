/*
 * The panel runs in one mode at a time: Initialize sets the mode and resets the button, then
 * ShowExistingSavegames fills the pooled list with items whose clicks go to ItemSelected and whose
 * delete buttons raise OnDeleteSavegame. ItemSelected keeps one highlighted item in _selectedItem,
 * and SaveLoadClicked turns that item or the typed name into a savegame name for OnSaveLoad.
 * Initialize should run before each listing, as the list and mode it reads are set there.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
namespace GalroLio.GUI
{
    using Utilities;

    /// <summary>
    /// Load or save-as panel of a free-play session: lists the free-play savegames; loading takes
    /// the selected one, saving the typed name, to which the free-play prefix is added so that the
    /// free-play lists show it.
    /// </summary>
    public class ChooseSaveLoadFile : MonoBehaviour
    {
        /// <summary>
        /// The savegame name passed on carries the free-play prefix; every call in this panel
        /// passes false for asMultiplayer.
        /// </summary>
        public delegate void SaveLoadAction(string savegame, bool asMultiplayer);

        public enum SaveLoad
        {
            Load,
            Save
        }

        /// <summary>
        /// The empty default delegates let both events be raised with no listener attached.
        /// </summary>
        public SaveLoadAction OnSaveLoad = delegate (string a, bool b) { };
        public Action<string> OnDeleteSavegame = delegate (string a) { };

        [SerializeField]
        private TextMeshProUGUI _title;
        [SerializeField]
        private GUIButton _saveLoadButton;
        [SerializeField]
        private TMP_InputField _filename;

        [Header("Savegames")]
        [SerializeField]
        private SavegameItem savegameItem;
        [SerializeField]
        private RectTransform savegameContent;
        /// <summary>
        /// Created on the first listing and reused afterwards, so its pooled items keep handlers
        /// from earlier listings.
        /// </summary>
        private GUIList<SavegameItem> savegameList;

        private SaveLoad _mode;
        private SavegameItem _selectedItem;

        public void Initialize(string buttonLabel, string title, SaveLoad mode)
        {
            _mode = mode;
            _title.text = title;
            _saveLoadButton.SetButtonLabel(buttonLabel);

            // Clearing first keeps repeated Initialize calls from adding a second handler that
            // would fire twice per click.
            _saveLoadButton.OnClick.RemoveAllListeners();
            _saveLoadButton.OnClick.AddListener(SaveLoadClicked);

            // A name is typed only to save; loading takes a listed savegame.
            _filename.onValueChanged.RemoveAllListeners();
            _filename.text = string.Empty;
            _filename.gameObject.SetActive(mode == SaveLoad.Save);
            // Only a name that is not blank after trimming enables the button, so "   " leaves it
            // disabled.
            _filename.onValueChanged.AddListener(name => { _saveLoadButton.interactable = name.Trim().Length > 0; });

            _selectedItem = null;
            _saveLoadButton.interactable = false;
        }

        public void ShowExistingSavegames(SavegameInfo[] savegames)
        {
            _selectedItem = null;
            // In save mode a typed name stays usable after relisting, so the button keeps its
            // state.
            if (_mode == SaveLoad.Load)
            {
                _saveLoadButton.interactable = false;
            }

            if (savegameList == null)
            {
                savegameList = new GUIList<SavegameItem>(savegameContent, Lifetime.Pooled(savegameItem));
            }

            savegameList.Clear();
            if (savegames == null)
            {
                return;
            }

            foreach (SavegameInfo savegame in savegames)
            {
                // As in MainMenu_Freeplay: only free-play savegames, shown without prefix and
                // extension, with their save time.
                if (savegame.Filename.StartsWith(SaveManager.FreeplayPrefix))
                {
                    SavegameItem newItem = savegameList.Add(false);
                    newItem.Savefilename = savegame.Filename;
                    newItem.Text.text = string.Format("{0} ({1})", ShortName(savegame.Filename), savegame.SaveTime.ToString("MMM-dd HH:mm"));

                    // Pooled items may still hold handlers for an earlier savegame; without
                    // removal one click would act on both.
                    newItem.Button.OnClick.RemoveAllListeners();
                    newItem.Button.OnClick.AddListener(() => { ItemSelected(newItem); });

                    newItem.DeleteButton.OnClick.RemoveAllListeners();
                    newItem.DeleteButton.OnClick.AddListener(() => { OnDeleteSavegame(newItem.Savefilename); });

                    newItem.Button.enabled = true;
                    newItem.background.color = newItem.Button.GetTheme().Dark;
                }
            }
        }

        private static string ShortName(string filename)
        {
            // The directory and extension go first, then the prefix wherever it appears, so the
            // prefix followed by "Factory.sav" gives "Factory".
            return Path.GetFileNameWithoutExtension(filename).Replace(SaveManager.FreeplayPrefix, string.Empty);
        }

        /// <summary>
        /// Loading selects the savegame; saving takes its name, to overwrite it.
        /// </summary>
        private void ItemSelected(SavegameItem item)
        {
            // The previous item becomes clickable again with the unselected colour.
            if (_selectedItem != null)
            {
                _selectedItem.Button.enabled = true;
                _selectedItem.background.color = _selectedItem.Button.GetTheme().Dark;
            }

            // A disabled button stops a second click on the selected item.
            item.Button.enabled = false;
            item.background.color = item.Button.GetTheme().Selection;
            _selectedItem = item;

            if (_mode == SaveLoad.Save)
            {
                // Setting the text raises onValueChanged, which enables the button for a non-blank
                // name.
                _filename.text = ShortName(item.Savefilename);
            }
            else
            {
                _saveLoadButton.interactable = true;
            }
        }

        private void SaveLoadClicked()
        {
            if (_mode == SaveLoad.Load)
            {
                // Load mode with nothing selected does nothing.
                if (_selectedItem != null)
                {
                    OnSaveLoad(_selectedItem.Savefilename, false);
                }
            }
            else
            {
                // The selected savegame's name unchanged overwrites that very file.
                string name = _filename.text.Trim();
                if (_selectedItem != null && name == ShortName(_selectedItem.Savefilename))
                {
                    // The stored filename is passed as it is, extension included, instead of being
                    // rebuilt from the typed name.
                    OnSaveLoad(_selectedItem.Savefilename, false);
                }
                else if (name.Length > 0)
                {
                    // A new name is the prefix plus the trimmed text, with no extension added
                    // here.
                    OnSaveLoad(SaveManager.FreeplayPrefix + name, false);
                }
            }
        }
    }
}
