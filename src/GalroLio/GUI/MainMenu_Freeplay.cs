/*
 * Drives the freeplay page of the main menu: a start button, a load button, and a list of
 * savegames filtered to filenames that start with the freeplay prefix. Clicking a list item
 * selects it and enables loading. The load button raises OnLoad for the selected file as
 * single-player, and each item's delete button raises OnDeleteSavegame. Both events start as empty
 * delegates, so they can be raised without null checks.
 */
using DG.Tweening;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace GalroLio.GUI
{
    using Utilities;

    public class MainMenu_Freeplay : MonoBehaviour
    {
        public delegate void SaveLoadAction(string savegame, bool loadAsMultiplayer);

        public SaveLoadAction OnLoad = delegate (string a, bool b) { };
        public Action<string> OnDeleteSavegame = delegate (string a) { };

        [Header("Buttons")]
        [SerializeField]
        private GUIButton _startNewGame;
        [SerializeField]
        private GUIButton _loadGame;

        [Header("Savegames")]
        [SerializeField]
        private SavegameItem savegameItem;
        [SerializeField]
        private RectTransform savegameContent;
        private GUIList<SavegameItem> savegameList;

        private SavegameItem _selectedItem;

        public void Initialize(Action startGameCallback)
        {
            // Earlier listeners are removed first, so repeated calls do not stack callbacks.
            _startNewGame.OnClick.RemoveAllListeners();
            _startNewGame.OnClick.AddListener(() => { startGameCallback(); });

            _loadGame.OnClick.RemoveAllListeners();
            // Does nothing without a selection.
            _loadGame.OnClick.AddListener(() => { if (_selectedItem != null) OnLoad(_selectedItem.Savefilename, false); });

            // Selection is reset and loading stays disabled until an item is picked.
            _selectedItem = null;
            _loadGame.interactable = false;
        }

        public void ShowExistingSavegames(SavegameInfo[] savegames)
        {
            _selectedItem = null;

            // The list is created on the first call with pooled items and cleared on every call; a
            // null array leaves it empty.
            if (savegameList == null)
            {
                var factory = Lifetime.Pooled(savegameItem);
                savegameList = new GUIList<SavegameItem>(savegameContent, factory);
            }

            savegameList.Clear();
            if (savegames == null)
            {
                return;
            }

            foreach (SavegameInfo savegame in savegames)
            {
                if (savegame.Filename.StartsWith(SaveManager.FreeplayPrefix))
                {
                    // The shown name drops the directory, extension and prefix, then the save time
                    // is appended in a form such as Mar-05 14:30.
                    string shortfilename = Path.GetFileNameWithoutExtension(savegame.Filename).Replace(SaveManager.FreeplayPrefix, string.Empty);

                    SavegameItem newItem = savegameList.Add(false);
                    newItem.Savefilename = savegame.Filename;
                    newItem.Text.text = string.Format("{0} ({1})", shortfilename, savegame.SaveTime.ToString("MMM-dd HH:mm"));

                    // Pooled items may still carry listeners from earlier use, so these are
                    // cleared before rebinding.
                    newItem.Button.OnClick.RemoveAllListeners();
                    newItem.Button.OnClick.AddListener(() => { ItemSelected(newItem); });

                    newItem.DeleteButton.OnClick.RemoveAllListeners();
                    newItem.DeleteButton.OnClick.AddListener(() => { DeleteButton(newItem); });

                    // New items start unselected: clickable and in the theme's dark colour.
                    newItem.Button.enabled = true;
                    newItem.background.color = newItem.Button.GetTheme().Dark;
                }
            }
        }

        private void ItemSelected(SavegameItem item)
        {
            // Restores the previous selection's look and clickability; the chosen item's button is
            // disabled so it cannot be clicked again while selected.
            if (_selectedItem != null)
            {
                _selectedItem.Button.enabled = true;
                _selectedItem.background.color = _selectedItem.Button.GetTheme().Dark;
            }

            item.Button.enabled = false;
            item.background.color = item.Button.GetTheme().Selection;
            _selectedItem = item;

            _loadGame.interactable = true;
        }

        private void DeleteButton(SavegameItem item)
        {
            // Only raises the event; the list is not refreshed here.
            OnDeleteSavegame(item.Savefilename);
        }
    }
}
