/*
 * Lists the case modules that the current blueprint's product type allows, limited to those in the
 * available-module set. Each row shows the free space, which is the type's grid fields minus the
 * fields that case blocks. Either update method rebuilds the whole list, and nothing is listed
 * until both a blueprint and the available modules are set, in either order. A user's pick goes to
 * the control's OnBlueprintCaseChanged and refreshes the module info area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GalroLio.Assets;
using GalroLio.Utilities;

namespace GalroLio.GUI
{
    public class BlueprintCaseSelection : MonoBehaviour
    {
        [SerializeField] private ModuleInfoArea _moduleInfoArea;
        [SerializeField] private RectTransform _listContent;
        [SerializeField] private BlueprintCaseSelectionItem _caseSelectionItemPrefab;

        private GUIList<BlueprintCaseSelectionItem> _list;
        private GUISelection<BlueprintCaseSelectionItem> _selection;

        private BlueprintModel _currentBlueprint;
        private Module[] _availableModules;
        private BlueprintDesigner.IControl _control;

        public void Initialize(BlueprintDesigner.IControl control, AssetCollection assets, GameDB gameDB)
        {
            _control = control;

            _list = new GUIList<BlueprintCaseSelectionItem>(
                _listContent,
                Lifetime.Pooled(_caseSelectionItemPrefab, item => item.Initialize())
            );

            _selection = new GUISelection<BlueprintCaseSelectionItem>();
            _selection.SelectionChangedByUserInput += OnSelectionChanged;

            _moduleInfoArea.Initialize(assets, gameDB);
            // The info area starts empty until a case is selected.
            _moduleInfoArea.SetModule(null);
        }

        public void UpdateAvailableModules(Module[] availableModules)
        {
            _availableModules = availableModules;
            // Rebuilds with the stored blueprint so the list reflects the new module set; a null
            // blueprint just leaves the list empty.
            UpdateBlueprintModel(_currentBlueprint);
		}

		public void UpdateBlueprintModel(BlueprintModel model)
        {
			_currentBlueprint = model;

			_selection.UnregisterAllInList(_list);
			_list.Clear();
			// The list has already been emptied, so a missing blueprint or module set leaves no
			// rows.
			if (_currentBlueprint == null || _availableModules == null)
				return;

			foreach (KeyValuePair<ushort, ProductTypeCase> pair in _currentBlueprint.Type.Cases)
			{
				// Cases whose module is not among the available modules are skipped.
				var module = GetModuleWithId(pair.Key);
				if (module != null)
				{
					// For example, a type with 12 grid fields and a case that blocks 3 of them
					// shows 9.
					int availableSpace = _currentBlueprint.Type.GridFields.Length - pair.Value.BlockingFields.Length;

					var item = _list.Add();
					item.WithImage(module.Icon)
						.WithLabel(module.Name)
						.WithCaseID(module.ID)
						.WithSpaceLabel(availableSpace.ToString())
						.WithTooltip(module.Name);
					_selection.Register(item);
					// The blueprint's current case is preselected, and the info area is shown for
					// it.
					if (model.CaseModule.CaseModule.ID == module.ID)
					{
                        _selection.SetSelection(item);
                        UpdateModuleInfoArea(module);
                    }
                }
            }
		}

        /// <summary>
        /// A linear search by ID that returns null when the module is not available.
        /// </summary>
        private Module GetModuleWithId(ushort moduleID)
        {
            for (int i = 0; i < _availableModules.Length; i++)
            {
                if (_availableModules[i].ID == moduleID)
                    return _availableModules[i];
            }

            return null;
        }

        private void OnSelectionChanged(BlueprintCaseSelectionItem oldSelection, BlueprintCaseSelectionItem newSelection)
        {
			if (newSelection != null)
            {
				_control.OnBlueprintCaseChanged(newSelection.CaseID);
				Module selectedModule = GetModuleWithId(newSelection.CaseID);
				UpdateModuleInfoArea(selectedModule);
			}
		}

		private void UpdateModuleInfoArea(Module module)
		{
			if (_currentBlueprint != null)
			{
				_moduleInfoArea.SetModule(module);
				// Cases is indexed by module ID, the same key matched in the loop above, so module
				// must be non-null whenever a blueprint is set.
				_moduleInfoArea.SetSpaceInfo(_currentBlueprint.Type.GridFields.Length - _currentBlueprint.Type.Cases[module.ID].BlockingFields.Length);
			}
			else
			{
				_moduleInfoArea.SetModule(null);
			}
		}
	}
}
