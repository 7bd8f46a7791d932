/*
 * Hosts the product side of the blueprint designer: a rotatable 3D preview rendered into a
 * RawImage, plus the grid designer view for laying out modules. Initialize wires the grid designer
 * events and buttons and creates a render texture sized to the image. UpdateBlueprintModel loads
 * the product's visual data, sets the status label and picks which buttons appear. SetMode
 * switches between the empty state, the image preview, the grid preview and the grid design. The
 * EditClicked, GridEditCanceled and ModulePickedUp events pass grid and button actions on to the
 * owner.
 */
using System;
using DG.Tweening;
using engineflats;
using GalroLio.Assets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class ProductDesigner : MonoBehaviour, IDragHandler
    {
        [Header("Prefabs")]
        [SerializeField] private DynamicImageGenerator _previewGeneratorPrefab;
        [SerializeField] private GridDesigner _gridDesignerPrefab;

        [Header("Product Image")]
        [SerializeField] private RawImage _productImage;
        [SerializeField] private Transform _imageTransform;
        [SerializeField] private CanvasGroup _imageCanvasGroup;

        [Header("GUI References")]
        [SerializeField] private UITheme _theme;
        [SerializeField] private GridDesignerView _gridView;

        [SerializeField] private TextMeshProUGUI _textProductStatus;
        [SerializeField] private Image _bgProductStatus;

        [Header("Edit/View Buttons")]
        [SerializeField] private GameObject _buttonContainter;
        [SerializeField] private GUIButton _editButton;
        [SerializeField] private GUIButton _viewButton;
        [SerializeField] private GUIButton _closeViewButton;
        [SerializeField] private GameObject _blueprintNoDataInfo;
        
        private GridDesigner _gridDesigner;
        private DynamicImageGenerator _imageGenerator;
        private RenderTexture _productRt;
        private BlueprintDesigner.IControl _control;
        private ProductTypeVisualData _currentProductVisualData;

        /// <summary>
        /// The empty default handlers let Invoke run without null checks.
        /// </summary>
        public event Action EditClicked = () => { };
        public event Action GridEditCanceled = () => { };
        public event Action<ushort> ModulePickedUp = a => { };

        /// <summary>
        /// Length in seconds of the fade and slide tweens used in SetProductImageVisibility.
        /// </summary>
        private float ANIMATION_DURATION = 0.2f;
        
        public void Initialize(
            BlueprintDesigner.IControl control,
            GameDB gameDB, 
            GridDesigner designer, 
            AssetCollection assets, 
            InputHandler inputHandler, 
            MouseInput mouseInput)
        {
            _control = control;
            
            _gridDesigner = designer;
            // These handlers are removed again in OnDestroy.
            _gridDesigner.Canceled += OnGridCanceled;
            _gridDesigner.PickedUp += OnModulePickedUp;
            _gridView.Initialize (_gridDesigner, gameDB, inputHandler, mouseInput, control);
            
            _editButton.OnClick.AddListener(() =>
            {
                EditClicked.Invoke();
            });
            
            _viewButton.OnClick.AddListener(() =>
            {
                SetMode(Mode.GridPreview);
            });
            
            _closeViewButton.OnClick.AddListener(() =>
            {
                SetMode(Mode.Preview);
            });

            _imageGenerator = DynamicImageGenerator.GetGenerator (_previewGeneratorPrefab);
            
            
            // Every time the generator moves, its model matrix is published globally under
            // _InverseGridMatrix so any shader can read it.
            _imageGenerator.OnMove += () =>
            {
                Shader.SetGlobalMatrix("_InverseGridMatrix", _imageGenerator.GetModelMatrix());
            };

            // The texture takes the image rect size rounded down, with a 16-bit depth buffer.
            var renderRect = _productImage.rectTransform.rect.size;
            _productRt = new RenderTexture (Mathf.FloorToInt(renderRect.x), 
                Mathf.FloorToInt(renderRect.y), 16);

            _imageGenerator.SetRenderTexture(_productRt);
            // Starts in None mode, where only the no-data info is visible.
            SetMode(Mode.None);
        }

        public void DoUpdate()
        {
            _gridView.DoUpdate();
        }
        
        /// <summary>
        /// Each mode change first cancels any grid placement in progress. Visibility then follows
        /// the mode: None shows the no-data info, Preview shows the image and edit/view buttons,
        /// GridPreview shows the grid and close button, GridDesign shows an interactive grid, and
        /// Appearance shows only the image.
        /// </summary>
        public void SetMode (Mode mode)
        {
            _gridDesigner.Interactable = mode == Mode.GridDesign;
            _gridDesigner.Cancel(true);
            _gridView.SetVisibility(mode == Mode.GridDesign || mode == Mode.GridPreview);
            SetProductImageVisibility(mode == Mode.Appearance || mode == Mode.Preview);
            _buttonContainter.gameObject.SetActive(mode == Mode.Preview);
            _blueprintNoDataInfo.gameObject.SetActive(mode == Mode.None);
            _closeViewButton.gameObject.SetActive(mode == Mode.GridPreview);
        }

        public void CancelCurrenGridDesignMode()
        {
            _gridDesigner.Cancel(false);
        }

        public void UpdateBlueprintModel (BlueprintModel blueprint)
        {
            string[] tags = blueprint.Tags;
            
            // If the visual data is missing, an error is logged and the method returns early. The
            // previous image, status and buttons stay as they were.
            _currentProductVisualData = _control.GetProductVisualData(blueprint.Type.ProductAssetID);
            if (_currentProductVisualData == null)
            {
                UnityEngine.Debug.LogErrorFormat("[ProductDesigner.UpdateBlueprintModel]: failed to get visual data for product with asset id '{0}'!", blueprint.Type.ProductAssetID);
                return;
            }
            // The blueprint's FormFactor is used as an index into the FormFactors array.
            var productModel = _currentProductVisualData.FormFactors[blueprint.FormFactor].ModelPrefab;
            var productImage = new DynamicProductVisualizationImage (productModel, tags, blueprint.ColorVariance, _currentProductVisualData.Rotation, _currentProductVisualData.InverseScale);

            _imageGenerator.SetImage (productImage);
            _imageGenerator.SetRenderTexture(_productRt);
            _productImage.texture = _productRt;

            // Any phase other than design or production is shown as archived.
            switch (blueprint.Phase)
            {
                case BlueprintDefinitionPhase.DesignPhase:
                _textProductStatus.text = global::Utilities.Localization.Localizer.Instance ["BD_State_Draft"];
                _bgProductStatus.color = _theme.Warning;
                _textProductStatus.color = _theme.Dark;
                break;
                
                case BlueprintDefinitionPhase.ProductionPhase:
                _textProductStatus.text = global::Utilities.Localization.Localizer.Instance["BD_State_Production"];
                _bgProductStatus.color = _theme.Dark;
                _textProductStatus.color = _theme.Bright;
                _editButton.gameObject.SetActive(false);
                break;

                default:
                _textProductStatus.text = global::Utilities.Localization.Localizer.Instance["BD_State_Archived"];
                _bgProductStatus.color = _theme.Accent;
                _textProductStatus.color = _theme.Bright;
                _editButton.gameObject.SetActive(false);
                break;
            }

            // These two lines decide the final button state after the switch: edit only in the
            // design phase, view in every other phase.
            _editButton.gameObject.SetActive(blueprint.Phase == BlueprintDefinitionPhase.DesignPhase);
            _viewButton.gameObject.SetActive(blueprint.Phase != BlueprintDefinitionPhase.DesignPhase);
            _gridDesigner.SetBlueprint(blueprint);
        }

        private void OnModulePickedUp(bool pickedUp)
        {
            // Releasing a module reports ID 0, so listeners treat 0 as "nothing held".
            ModulePickedUp?.Invoke(pickedUp ? _gridDesigner.PickedModuleID : (ushort)0);
        }

        private void OnGridCanceled()
        {
            GridEditCanceled.Invoke();
        }

        /// <summary>
        /// A null module, as sent when the list selection is cleared, starts no placement.
        /// </summary>
        public void OnModuleSelected(Module module)
        {
            if (module != null)
            {
                _gridDesigner.StartPlacement(module);
            }
        }

        /// <summary>
        /// Pointer deltas are passed straight to the generator as rotation amounts. The null check
        /// covers drags that arrive before Initialize.
        /// </summary>
        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            if (_imageGenerator != null)
            {
                _imageGenerator.Rotate(eventData.delta.x, eventData.delta.y);
            }
        }
        
        /// <summary>
        /// Running tweens are killed first so rapid toggles do not fight each other. DOKill does
        /// not complete a killed tween, so a hide interrupted by a show never runs its deactivation
        /// callback. Showing activates the image at once and slides it to x = -50, while hiding
        /// slides it to x = 50.
        /// </summary>
        public void SetProductImageVisibility(bool visible)
        {
            _imageCanvasGroup.DOKill();
            _imageTransform.DOKill();
            if (visible)
            {
                _productImage.gameObject.SetActive(true);
                _imageCanvasGroup.DOFade(1f, ANIMATION_DURATION);
                _imageTransform.DOLocalMoveX(-50f, ANIMATION_DURATION);
            }
            else
            {
                _imageCanvasGroup.DOFade(0f, ANIMATION_DURATION)
                    .OnComplete(() =>
                    {
                        _productImage.gameObject.SetActive(false);
                    });
                
                _imageTransform.DOLocalMoveX(50f, ANIMATION_DURATION);
            }
            
        }
        
        /// <summary>
        /// Stops the preview rendering and removes all shapes from the grid designer.
        /// </summary>
        public void Close()
        {
            _imageGenerator.StopRendering();
            _gridDesigner.ClearAllShapes(false);
        }
        
        private void OnDestroy()
        {
            _gridDesigner.Canceled -= OnGridCanceled;
            _gridDesigner.PickedUp -= OnModulePickedUp;
        }
        
        
        public enum Mode
        {
            None,
            Preview,
            GridPreview,
            GridDesign,
            Appearance
        }
    }
}
