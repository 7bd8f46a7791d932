using System;
using GalroLio.Assets;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The tools shown while a draft is edited: the modules that can be placed on the grid and the
    /// blueprint's form factor and colour. A chosen module is handed to the product designer to
    /// place; a module it picks up is shown as chosen.
    /// </summary>
    public class BlueprintEditBar : MonoBehaviour
    {
        [SerializeField] private GUIButton _backButton = default;
        [SerializeField] private ModuleSelection _moduleSelection = default;
        [SerializeField] private BlueprintAppearanceArea _appearanceArea = default;
        [SerializeField] private ProductDesigner _productDesigner = default;

        public event Action BackClicked = () => { };
        public event Action<int> FormFactorChanged = _ => { };
        public event Action<int> ColorChanged = _ => { };

        private GameDB _gameDB;

        public void Initialize(AssetCollection assets, GameDB gameDB, BlueprintDesigner.IControl control)
        {
            _gameDB = gameDB;
            _moduleSelection.Initialize(assets, gameDB);
            _moduleSelection.ModuleSelected += _productDesigner.OnModuleSelected;
            _productDesigner.ModulePickedUp += OnModulePickedUp;

            _appearanceArea.Initialize();
            _appearanceArea.FormFactorChanged += index => FormFactorChanged(index);
            _appearanceArea.ColorChanged += index => ColorChanged(index);

            _backButton.OnClick.AddListener(() => BackClicked());
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            ResetModuleSelection();
            gameObject.SetActive(false);
        }

        public void UpdateBlueprint(BlueprintModel blueprint)
        {
            _appearanceArea.SetBlueprintModel(blueprint);
        }

        /// <summary>
        /// Offers the modules the company can make now.
        /// </summary>
        public void UpdateProductPossibilities(ProductPossibilitiesModel model)
        {
            var modules = new Module[model.Modules.Length];
            for (int i = 0; i < modules.Length; i++)
            {
                modules[i] = _gameDB.Modules.Find(model.Modules[i]);
            }
            _moduleSelection.SetListContents(modules);
        }

        public void ResetModuleSelection()
        {
            _moduleSelection.ResetSelection();
        }

        private void OnModulePickedUp(ushort moduleID)
        {
            if (moduleID > 0)
            {
                _moduleSelection.OnModulePickedUp(_gameDB.Modules.Find(moduleID));
            }
        }
    }
}
