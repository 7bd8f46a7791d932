/*
 * Fills a blueprint info panel with a header (the product's icon, name and type name) and three
 * preview widgets for features, modules and parts. Initialize binds each widget once to one of the
 * three observed lists. Activate refills those lists from a BlueprintModel and shows the panel,
 * and clicking a part asks the stored selection setter to show that material.
 */
using System.Collections.Generic;
using GalroLio.Assets;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class InfoBrowserBlueprintArea : MonoBehaviour
    {
        [Header("Header Area")]
        [SerializeField] Image _productIcon = default;
        [SerializeField] TMP_Text _productName = default;
        [SerializeField] TMP_Text _productType = default;

        [Header("Tab Area")]
        [SerializeField] GUITabBar _tabBar = default;
        [SerializeField] FeaturePreviewWidget _featureList = default;
        [SerializeField] ModulePreviewWidget _moduleList = default;
        [SerializeField] MaterialPreviewSelectionWidget _partsList = default;

        /// <summary>
        /// Assigned only in Activate, so a part click before the first Activate finds no setter.
        /// </summary>
        private IInfoSelectionSetter _selectionSetter;

        private readonly ObservedList<FeatureState> _features = new ObservedList<FeatureState>(16);
        private readonly ObservedList<Module> _modules = new ObservedList<Module>(16);
        private readonly ObservedList<MaterialAmount> _parts = new ObservedList<MaterialAmount>(16);

        public void Initialize()
        {
            _tabBar.Initialize();
            _featureList.Activate(_features, false);
            _moduleList.Activate(_modules);
            _partsList.Activate(_parts);
            _partsList.MaterialClicked += SetMaterialSelection;
        }

        private void SetMaterialSelection(MaterialAmount amount)
        {
            _selectionSetter.ShowRelatedItem(InfoItemIdentifier.MakeMaterial(amount.Material.ID));
        }

        /// <summary>
        /// A null blueprint leaves the lists and header texts as the previous call left them, but
        /// the panel is still shown.
        /// </summary>
        public void Activate(IInfoSelectionSetter selection, BlueprintModel blueprint)
        {
            _selectionSetter = selection;
            if (blueprint != null)
            {
                // The lists are cleared and refilled through the object BeginBatchUpdate returns
                // rather than replaced, so the widgets keep the instances bound in Initialize.
                var partList = _parts.BeginBatchUpdate();
                partList.Clear();
                partList.AddRange(blueprint.Parts);
                partList.FinishBatchUpdate();

                var featureList = _features.BeginBatchUpdate();
                featureList.Clear();
                featureList.AddRange(blueprint.Features);
                featureList.FinishBatchUpdate();

                var moduleList = _modules.BeginBatchUpdate();
                moduleList.Clear();
                // Each blueprint entry wraps a Module and only that Module is copied, so two
                // entries holding the same Module give two items.
                for (int i = 0; i < blueprint.Modules.Length; i++)
                {
                    moduleList.Add(blueprint.Modules[i].Module);
                }
                moduleList.FinishBatchUpdate();

                _productIcon.sprite = blueprint.Icon;
                _productName.text = blueprint.Name;
                _productType.text = blueprint.Type.Name;
            }
            gameObject.SetActive(true);
            // Called only after the panel is active and the parts list has been refilled.
            _partsList.UpdateScrollRect();
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
