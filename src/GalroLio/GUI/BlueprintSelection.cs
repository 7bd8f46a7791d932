/*
 * Shows blueprints in a searchable scrolling list and raises BlueprintSelected with a blueprint ID
 * when the user picks one. Initialize must run first. It sets up the list with its item view
 * prefab, wires whichever click or selection event matches the list's mode at that moment, and
 * connects the search field to the list's string filter. Callers keep the list in step through the
 * add, update and remove methods, which find items by the ID stored in their ID data field.
 * Archived blueprints are never listed.
 */
using System;
using System.Collections.Generic;
using engineflats;
using GalroLio.Assets;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace GalroLio.GUI
{
    public class BlueprintSelection : MonoBehaviour
    {
        #region Members
        [Header("List")]

        [SerializeField] private GUILongScrollList _list;

        [SerializeField] private DefaultLongListItemView _blueprintItemViewPrefab;

        public TMP_InputField SearchField => _searchField;
        [SerializeField] private TMP_InputField _searchField;

        private AssetCollection _assets;
        #endregion

        #region Events
        /// <summary>
        /// Raised only when the picked item carries an ID.
        /// </summary>
        public event Action<uint> BlueprintSelected;
        #endregion

        #region Methods
        public void Initialize(AssetCollection assets)
        {
            _assets = assets;

            _list.Initialize<DefaultLongListItemView, DefaultLongListItemModel>(_blueprintItemViewPrefab);

            // Only one path is wired, and a mode other than ItemClick or ItemSelect raises no
            // selection event.
            if (_list.Mode == GUILongScrollList.InteractionMode.ItemClick)
            {
                _list.ItemClicked += (itemModel) =>
                {
                    if (itemModel.TryGetUInt(DataField.ID, out UInt32 blueprintID))
                    {
                        BlueprintSelected?.Invoke(blueprintID);
                    }
                };
            }
            else if (_list.Mode == GUILongScrollList.InteractionMode.ItemSelect)
            {
                // Subscribes only to selection changes made by user input.
                _list.Selection.SelectionChangedByUserInput += (oldSel, newSel) =>
                {
                    if(newSel.TryGetUInt(DataField.ID, out UInt32 blueprintID))
                    {
                        BlueprintSelected?.Invoke(blueprintID);
                    }
                };
            }

            _searchField.onValueChanged.AddListener(_list.StringFilter.SetFilter);
        }

        public void OnBlueprintAdded(BlueprintModel blueprint)
        {
            // Design-phase blueprints get the pen sub-icon, and every other non-archived phase
            // gets the production icon.
            if (blueprint.Phase != BlueprintDefinitionPhase.ArchivedPhase)
            {
                _list.Add(new DefaultLongListItemModel(1, 1, 2)
                    .WithUInt((uint)blueprint.ID, DataField.ID)
                    .WithText(blueprint.Name, DataField.Name)
                    .WithSprite(blueprint.Icon, DataField.Icon)
                    .WithSprite(blueprint.Phase == BlueprintDefinitionPhase.DesignPhase ?
                                _assets.Sprites.Find("icons_common/pen") : _assets.Sprites.Find("icons_common/production"),
                                DataField.Sub, true));
            }
        }

        public void UpdateBlueprintModel(BlueprintModel blueprint)
        {
            ILongListItemModel itemModel = GetItemModelWithID(blueprint.ID);
            if (itemModel != null)
            {
                // A blueprint that becomes archived is dropped from the list, and an update for an
                // ID not in the list is ignored rather than added.
                if (blueprint.Phase == BlueprintDefinitionPhase.ArchivedPhase)
                {
                    _list.Remove(itemModel);
                }
                else
                {
                    DefaultLongListItemModel existingModel = itemModel as DefaultLongListItemModel;
                    // The fields are rewritten on the existing item model in place.
                    existingModel.WithUInt((uint)blueprint.ID, DataField.ID)
                        .WithText(blueprint.Name, DataField.Name)
                        .WithSprite(blueprint.Icon, DataField.Icon)
                        .WithSprite(blueprint.Phase == BlueprintDefinitionPhase.DesignPhase ?
                                    _assets.Sprites.Find("icons_common/pen") : _assets.Sprites.Find("icons_common/production"),
                                    DataField.Sub, true);
                }
            }
        }

        public void RemoveBlueprint(BlueprintModel blueprint)
        {
            ILongListItemModel itemModel = GetItemModelWithID(blueprint.ID);
            if (itemModel != null)
            {
                _list.Remove(itemModel);
            }
        }

        /// <summary>
        /// Scans the list in order, comparing each item's stored ID, and returns null when none
        /// matches.
        /// </summary>
        private ILongListItemModel GetItemModelWithID(UInt32 id)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                _list[i].TryGetUInt(DataField.ID, out UInt32 bpID);
                if (bpID == id)
                {
                    return _list[i];
                }
            }
            return null;
        }

        public void SetSelectionToBlueprintID(uint id)
        {
            // Passes the found item, or null when the ID is not listed, with false as the second
            // argument.
            _list.Selection.SetSelection(GetItemModelWithID(id), false);
        }
    }
        #endregion
}
