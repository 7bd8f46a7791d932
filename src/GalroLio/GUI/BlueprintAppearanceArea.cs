/*
 * Builds two pooled, selectable lists, one of form factors and one of colours, for a blueprint's
 * product type from its visual asset data, and reports user picks through FormFactorChanged and
 * ColorChanged. Initialize must run before SetBlueprintModel, because it creates the lists and
 * selections that SetBlueprintModel uses. Each entry's CustomID is its index in the asset array,
 * so the value passed to the callbacks and the model's FormFactor or ColorVariance refer to the
 * same positions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;
using GalroLio.Utilities;
using GalroLio.Assets;

namespace GalroLio.GUI
{
    public class BlueprintAppearanceArea : MonoBehaviour
    {
        [SerializeField] private ProductModelAssets _productAssets;
        [SerializeField] private RectTransform _formFactorContent;
        [SerializeField] private RectTransform _colorContent;
        [SerializeField] private DefaultListItem _formFactorItemPrefab;
        [SerializeField] private DefaultListItem _colorItemPrefab;

        /// <summary>
        /// No-op defaults let these be invoked without a null check; listeners replace them or add
        /// to them.
        /// </summary>
        public Action<int> FormFactorChanged = _ => { };
        public Action<int> ColorChanged = _ => { };

        private GUIList<DefaultListItem> _formFactorList;
        private GUIList<DefaultListItem> _colorList;
        private GUISelection<DefaultListItem> _formFactorSelection;
        private GUISelection<DefaultListItem> _colorSelection;

        public void Initialize()
        {
            _formFactorList = new GUIList<DefaultListItem>(
                _formFactorContent,
                Lifetime.Pooled(_formFactorItemPrefab, item => item.Initialize())
            );
            _colorList = new GUIList<DefaultListItem>(
                _colorContent,
                Lifetime.Pooled(_colorItemPrefab, item => item.Initialize())
            );

            _formFactorSelection = new GUISelection<DefaultListItem>();
            // Forwards the CustomID of the newly selected entry, which is its index in the
            // FormFactors array.
            _formFactorSelection.SelectionChangedByUserInput += (oldSelection, newSelection) => {
                FormFactorChanged(newSelection.CustomID);
            };
            _colorSelection = new GUISelection<DefaultListItem>();
            _colorSelection.SelectionChangedByUserInput += (oldSelection, newSelection) => {
                ColorChanged(newSelection.CustomID);
            };
        }

        public void SetBlueprintModel(BlueprintModel model)
        {
            // The lists are cleared first so that setting another model replaces the old entries
            // instead of adding to them.
            Clear();

            ProductTypeVisualData assetData = _productAssets.Find(model.Type.ProductAssetID);
            // If no visual data exists for the product type, both lists stay empty.
            if (assetData != null)
            {
                for (int i = 0; i < assetData.FormFactors.Length; i++)
                {
                    var entry = assetData.FormFactors[i];
                    AddFormFactorEntry(i, entry.Name_LocaID, entry.Icon);
                }
                for (int i = 0; i < assetData.ProductColors.Length; i++)
                {
                    var entry = assetData.ProductColors[i];
                    AddColorEntry(i, entry.Name_LocaID, entry.PaletteColors);
                }
            }

            // The model's form factor and colour values are used directly as list indices, which
            // works because entry i was built from asset index i.
            _formFactorSelection.SetSelection(_formFactorList[model.FormFactor]);
            _colorSelection.SetSelection(_colorList[model.ColorVariance]);
        }

        private void Clear()
        {
            // Each selection unregisters its items before the list is cleared, so it no longer
            // tracks entries that go back to the pool.
            _formFactorSelection.UnregisterAllInList(_formFactorList);
            _formFactorList.Clear();
            _colorSelection.UnregisterAllInList(_colorList);
            _colorList.Clear();
        }

        private void AddFormFactorEntry(int index, string textLocaID, Sprite icon)
        {
            var entry = _formFactorList.Add();
            // The text is localized when the entry is built, so a language change shows up only
            // when the model is set again.
            entry.WithCustomID(index).WithIcon(icon).WithText(Localizer.Instance[textLocaID]);
            _formFactorSelection.Register(entry);
        }

        private void AddColorEntry(int index, string textLocaID, Color[] colors)
        {
            var entry = _colorList.Add();
            entry.WithCustomID(index).WithPalette(colors).WithText(Localizer.Instance[textLocaID]);
            _colorSelection.Register(entry);
        }
    }
}
