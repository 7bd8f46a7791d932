/*
 * Shows one material in the info browser, with a header holding its name, icon and a subtitle. A
 * recipe widget lists the material's inputs when a module produces it, and a used-for widget lists
 * the outputs of available modules that consume it. Initialize binds both widgets once. A click in
 * either widget asks the setter from the last Activate to show the clicked material.
 */
using GalroLio.Assets;
using GalroLio.Utilities;
using Utilities.Localization;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
    public class InfoBrowserMaterialArea : MonoBehaviour
    {
        [SerializeField] InfoBrowserHeader _header = default;

        [SerializeField] MaterialPreviewSelectionWidget _recipePreview = default;
        [SerializeField] MaterialPreviewSelectionWidget _usedFor = default;

        private IInfoSelectionSetter _selectionSetter;
        private readonly ObservedList<MaterialAmount> _inputMaterials = new ObservedList<MaterialAmount>(16);
        private readonly ObservedList<MaterialAmount> _usedForMaterials = new ObservedList<MaterialAmount>(16);

        public void Initialize()
        {
            _recipePreview.MaterialClicked += SetMaterialSelection;
            _recipePreview.Activate(_inputMaterials);
            _usedFor.MaterialClicked += SetMaterialSelection;
            _usedFor.Activate(_usedForMaterials);
        }

        private void SetMaterialSelection(MaterialAmount amount)
        {
            _selectionSetter.ShowRelatedItem(InfoItemIdentifier.MakeMaterial(amount.Material.ID));
        }

        public void Activate(IInfoSelectionSetter selection, InfoBrowserPanel.IControl control, ushort materialID)
        {
            _selectionSetter = selection;
            gameObject.SetActive(true);

            var db = control.GetGameDB();
            var material = db.Materials.Find(materialID);
            string subtitle;
            // A material with a MaterialModules entry is labelled a module and its recipe is
            // shown. Any other material is labelled a crafting material and the recipe widget is
            // hidden, with its list left as before.
            if (db.MaterialModules.TryGet(materialID, out var module))
            {
                subtitle = Localizer.Instance["G_module"];
                _recipePreview.gameObject.SetActive(true);
                _inputMaterials.Set(module.InputMaterials);
                _recipePreview.UpdateScrollRect();
            }
            else
            {
                subtitle = Localizer.Instance["LBL_CraftingMaterial"];
                _recipePreview.gameObject.SetActive(false);
            }

            _usedForMaterials.Set(GetRecipesUsing(control.AvailableModules, materialID));
            _usedFor.UpdateScrollRect();

            _header.Activate(material.Name, subtitle, material.Icon);
        }

        /// <summary>
        /// Yields the output material at amount 1 for each matching input, so a module listing the
        /// input twice appears twice. With modules A (inputs X, Y) and B (input Z), asking for X
        /// yields only A's output.
        /// </summary>
        private IEnumerable<MaterialAmount> GetRecipesUsing(IEnumerable<Module> modules, ushort inputMaterialID)
        {
            foreach(var mod in modules)
            {
                for(int i = 0; i < mod.InputMaterials.Length; i++)
                {
                    if(mod.InputMaterials[i].Material.ID == inputMaterialID)
                    {
                        yield return new MaterialAmount(mod.Material, 1);
                    }
                }
            }
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
