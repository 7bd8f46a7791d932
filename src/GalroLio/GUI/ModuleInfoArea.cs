/*
 * Shows the details of one module: title, description, icon, input materials, features and, when
 * those widgets are linked, its grid shape and a space value. Initialize must run first, because
 * it creates the two observed lists and hands them to the material and feature preview widgets.
 * After that, UpdateMaterialList and UpdateFeatureList only rewrite the contents of those lists.
 * SetModule chooses between a filled panel and a placeholder "no module selected" state.
 */
using System.Collections.Generic;
using GalroLio.Assets;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Localizer = Utilities.Localization.Localizer;

namespace GalroLio.GUI
{
    public class ModuleInfoArea : MonoBehaviour
    {
        [Header("Child Links")]
        [SerializeField] private TextMeshProUGUI ModuleTitleText;
        [SerializeField] private TextMeshProUGUI ModuleDescriptionText;
        [SerializeField] private Image           ModuleImage;
        [SerializeField] private MaterialPreviewWidget _materialList;
        [SerializeField] private FeaturePreviewWidget _featuresList;
        [SerializeField] private GameObject _infoContent;

        [Header("Additional Module Information")] 
        [SerializeField] private TMP_Text _spaceLabel;
        [SerializeField] private GridShapeWidget _shapeWidget;
        
        private ObservedList<FeatureState>        _features;
        private ObservedList<MaterialAmount>      _materials;
        private AssetCollection _assets;
        private GameDB _gameDB;

        /// <summary>
        /// Must be called before SetModule or either Update method, since those dereference
        /// _features and _materials, which stay null until here.
        /// </summary>
        public void Initialize(AssetCollection assets, GameDB gameDB)
        {
            _assets = assets;
            _gameDB = gameDB;
            _features = new ObservedList<FeatureState> (16);
            _featuresList.Activate(_features, true);
            
            _materials = new ObservedList<MaterialAmount> (16);
            _materialList.Activate(_materials, _gameDB);
        }
        
        /// <summary>
        /// A null array clears the list. Otherwise the contents are replaced with one FeatureState
        /// per value, all inside a single BeginBatchUpdate/FinishBatchUpdate pair, with null as the
        /// second constructor argument.
        /// </summary>
        public void UpdateFeatureList(FeatureValue[] features)
        {            
            if (features != null)
            {
                var batchUpdater = _features.BeginBatchUpdate();
                batchUpdater.Clear();

                for (int i = 0; i < features.Length; i++)
                {
                    batchUpdater.Add (new FeatureState
                        (features[i], null));
                }

                // Sorting by feature name makes the display order independent of the order of the
                // incoming array.
                batchUpdater.OrderBy (item => item.Feature.Name);
                batchUpdater.FinishBatchUpdate();
            }
            else
            {
                _features.Clear();
            }
        }

        /// <summary>
        /// Same replace-or-clear pattern as the feature list, but materials keep the order of the
        /// incoming array.
        /// </summary>
        public void UpdateMaterialList(MaterialAmount[] materials)
        {
            if (materials != null)
            {
                var batchUpdater = _materials.BeginBatchUpdate();

                batchUpdater.Clear();
                
                batchUpdater.AddRange(materials);

                batchUpdater.FinishBatchUpdate();
            }
            else
            {
                _materials.Clear();
            }
        }

        public void SetModule(Module module)
        {
            // A null module and a module with ID 0 are both treated as "nothing selected".
            // ModuleSelection passes null whenever a list row resolves to no module.
            bool hasValidModule = module != null && module.ID > 0;

            _infoContent.SetActive(hasValidModule);

            if (hasValidModule)
            {
                ModuleTitleText.text = module.Name;
                ModuleDescriptionText.text = module.Description;
                ModuleImage.sprite = module.Icon;
                UpdateMaterialList(module.InputMaterials);
                UpdateFeatureList(module.Features);

                if (_shapeWidget != null)
                {
                    _shapeWidget.SetShape(module.GridDimensions);
                }
            }
            else
            {
                // Only the title and icon receive placeholders here. The description text and the
                // shape widget keep whatever the previous module set, while _infoContent is
                // hidden.
                ModuleTitleText.text = Localizer.Instance["LBL_no_module_selected"];
                ModuleImage.sprite = _assets.Sprites.Find("icons_common/cross");
                UpdateMaterialList(null);
                UpdateFeatureList(null);
            }
        }

        /// <summary>
        /// Does nothing when no space label is linked in the inspector.
        /// </summary>
        public void SetSpaceInfo(int space)
        {
            if (_spaceLabel != null)
            {
                _spaceLabel.text = space.ToString();
            }
        }
    }
}
