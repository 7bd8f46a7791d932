/*
 * Hosts the blueprint designer panel and coordinates its child areas: blueprint list, creation
 * area, naming area, grid product designer, edit bar, overview and price panels, and finish
 * checklist. Change requests from these areas go out through the nested IControl interface.
 * Results come back through the public On... methods, which the controller calls when its
 * blueprint container or its selected blueprint changes. The panel switches between three layouts:
 * the list with a preview, the creation area with the list hidden, and the edit bar in grid design
 * mode. After a new blueprint is requested, the panel remembers its product type and enters edit
 * mode when a blueprint of that type is added.
 */
using System;
using engineflats;
using GalroLio.Assets;
using TMPro;
using Utilities.Localization;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

namespace GalroLio.GUI
{
    [GUIElement( Type = ElementType.Panel )]
    public class BlueprintDesigner : GUIPanel
    {
        /// <summary>
        /// Contract the controller implements. The panel and its child areas call it to send user
        /// actions and to query the current blueprint, the product types and market data.
        /// </summary>
        public interface IControl
        {
            void SetSelection( uint blueprintID );

            void OnBlueprintNameChanged( string name );
            void OnBlueprintCaseChanged( ushort caseID );
            void OnBlueprintFormFactorChanged( int formFactorIndex );
            void OnBlueprintColorChanged( int colorIndex );
            void OnBlueprintDeleted();
            void OnBlueprintAdvancePhase();
            void OnBlueprintAdded( ushort productTypeID );
            void OnBlueprintDuplicateClicked();

            // Grid Design related
            void RequestCanModuleBePlaced( System.Action<bool> answerCallback,
                uint blueprintID, ushort moduleID,
                Coordinate2 position, byte rotation );

            void PlaceModuleInGrid( uint blueprintID, ushort moduleID,
                Coordinate2 position, byte rotation );

            void RequestCanModuleBeMoved( System.Action<bool> answerCallback,
                uint blueprintID, byte moduleIndex,
                Coordinate2 position, byte rotation );

            void MoveModuleInGrid( uint blueprintID, byte moduleIndex,
                Coordinate2 position, byte rotation );

            void RemoveModule( uint blueprintID, byte moduleIndex );

            ProductTypeVisualData GetProductVisualData( string productAssetID );


            BlueprintModel GetCurrentBlueprint();
            ProductType[] GetProductTypes();
            bool DoesBlueprintWithNameExist( uint excludeBlueprintID, string name );
            ProductMarketModel GetMarketDataForProductType( ushort productTypeID );
        }

        [Header( "Blueprint Designer" )]
        [SerializeField] private ProductDesigner _productDesignArea;
        [SerializeField] private BlueprintNamingArea _blueprintNamingArea;

        [Header( "Tool Areas" )]
        [SerializeField] private BlueprintCreationArea _blueprintCreationArea;
        [SerializeField] private BlueprintList _blueprintList;
        [SerializeField] private BlueprintEditBar _editBar;

        [Header( "Info Areas" )]
        [SerializeField]
        public BlueprintProductOverview _productOverview;
        [SerializeField]
        public BlueprintPriceAndMaterials _productPriceAndMaterials;

        [Header( "UI Elements")]
        [SerializeField] FinishDesignChecklist _finishChecklist;

        private IControl _control;
        /// <summary>
        /// Product type ID of a blueprint the user has just asked to create; 0 means none is
        /// pending. OnBlueprintAdded compares each added blueprint against it.
        /// </summary>
        private ushort _expectingNewBlueprintWithType;

        /// <summary>
        /// Kept up to date by the panel focus events. DoUpdate forwards per-frame updates to the
        /// product designer only while this is true.
        /// </summary>
        private bool _focused = true;
        
        public override string GetPanelName() => Localizer.Instance["TITLE_Blueprint_Designer"];

        protected override void Close_Impl()
        {
            // With the control cleared, OnBlueprintUpdated still refreshes the list but skips the
            // detail views, because the null-conditional call yields no current blueprint.
            _control = null;
        }

        public void Initialize( IControl control, GridDesigner designer,
            AssetCollection assets, GameDB gameDB, InputHandler inputHandler, MouseInput mouseInput )
        {
            this._control = control;

            PanelFocused += () =>
            {
                _focused = true;
            };
            PanelDefocused += () =>
            {
                _focused = false;
            };

            _productDesignArea.Initialize( _control, gameDB, designer, _assetCollection, inputHandler, mouseInput );
            // The edit button switches to grid design mode, and a canceled grid edit clears the
            // edit bar's module selection.
            _productDesignArea.EditClicked += OnEditButtonClicked;
            _productDesignArea.GridEditCanceled += _editBar.ResetModuleSelection;


            _productOverview.Initialize();

            _productPriceAndMaterials.Initialize( gameDB );

            _blueprintList.gameObject.SetActive( true );

            _blueprintList.Initialize( _assetCollection );
            _blueprintList.OnBlueprintSelectionChanged += control.SetSelection;
            _blueprintList.OnBlueprintDeleteClicked += DeleteBlueprintButtonClicked;
            // Opening the creation area hides the list, the overview and the design preview. The
            // creation area's close callback brings them back.
            _blueprintList.OnNewBlueprintButtonClicked += () =>
            {
                _blueprintCreationArea.Activate();
                _productDesignArea.SetMode( ProductDesigner.Mode.None );
                _productOverview.gameObject.SetActive( false );
                _blueprintCreationArea.UpdateProductTypesAndFunctions( _control.GetProductTypes() );

                _blueprintList.gameObject.SetActive( false );
            };
            _blueprintList.OnDuplicateBlueprintButtonClicked += control.OnBlueprintDuplicateClicked;

            // Focusing a text field starts text input mode and leaving it ends that mode; the
            // naming area below is wired the same way.
            _blueprintList.SearchField.onSelect.AddListener( ( text ) => StartTextInput() );
            _blueprintList.SearchField.onDeselect.AddListener( ( text ) => EndTextInput() );

            PanelClosed += () => _productDesignArea.Close();


            _blueprintNamingArea.Initialize();
            _blueprintNamingArea.NameChanged += ( newName ) => _control.OnBlueprintNameChanged( newName );
            _blueprintNamingArea.EditStarted += StartTextInput;
            _blueprintNamingArea.EditEnded += EndTextInput;


            _finishChecklist.Initialize( OnSendToProductionClicked, designer, _control );


            // On create, the selection is cleared with ID 0, the type is remembered and then the
            // controller sends the request. The new blueprint arrives later through
            // OnBlueprintAdded.
            _blueprintCreationArea.Initialize( control, gameDB, ( producttype ) =>
            {
                _control.SetSelection( 0 );
                _expectingNewBlueprintWithType = producttype;
                _control.OnBlueprintAdded( producttype );
            }, ( openProductDesignArea ) =>
            {
                _blueprintList.gameObject.SetActive( true );
                _productOverview.gameObject.SetActive( true );
                // Both the create and the close button pass true, so the design area is shown
                // again in either case.
                _productDesignArea.gameObject.SetActive( openProductDesignArea );
            } );
            // Starts hidden; the new-blueprint button shows it.
            _blueprintCreationArea.Deactivate();


            _editBar.Initialize( assets, gameDB, control );

            _editBar.gameObject.SetActive( false );
            _editBar.BackClicked += OnEditModeClosed;
            _editBar.FormFactorChanged += control.OnBlueprintFormFactorChanged;
            _editBar.ColorChanged += control.OnBlueprintColorChanged;

            // Deferred one frame, so it runs after Initialize has returned and any blueprints
            // added in the meantime are already in the list.
            ExecutionDelayer.Instance.ExecuteNextFrame( _blueprintList.SelectFirstBlueprintIfNoneSelected );
        }


        public override void DoUpdate()
        {
            if ( _focused )
            {
                _productDesignArea.DoUpdate();
            }
        }


        public void OnSelectedBlueprintChanged( BlueprintModel blueprint )
        {
            _productOverview.gameObject.SetActive( blueprint != null );

            if ( blueprint != null )
            {
                _blueprintList.SelectBlueprint( blueprint.ID );

                // While the edit bar is open, grid design mode is kept; a selection change
                // switches to preview only outside edit mode.
                if ( !_editBar.gameObject.activeSelf )
                {
                    _productDesignArea.SetMode( ProductDesigner.Mode.Preview );
                }

                _blueprintNamingArea.SetBlueprintModel( blueprint );
                _productOverview.SetBlueprintModel( blueprint );
                _productPriceAndMaterials.SetBlueprintModel( blueprint );
                _productDesignArea.UpdateBlueprintModel( blueprint );
                _editBar.UpdateBlueprint( blueprint );
                _blueprintList.UpdateButtonStates( blueprint );


                _finishChecklist.BlueprintModelUpdated(blueprint);
            }
            else
            {
                // 0 stands for no selection here, matching the SetSelection(0) call made before a
                // new blueprint is requested.
                _blueprintList.SelectBlueprint( 0 );
                _productDesignArea.SetMode( ProductDesigner.Mode.None );
                _blueprintNamingArea.Clear();
                _productOverview.Clear();
                _productPriceAndMaterials.Clear();
            }
        }


        private void OnEditModeClosed()
        {
            _productDesignArea.SetMode( ProductDesigner.Mode.Preview );
            _editBar.Deactivate();
            _blueprintList.gameObject.SetActive( true );
        }

        private void OnSendToProductionClicked()
        {
            _control.OnBlueprintAdvancePhase();
        }

        public void OnBlueprintAdded( ModelContainer<BlueprintModel> container, BlueprintModel model )
        {
            _blueprintList.OnBlueprintAdded( model );

            // Matches by product type ID only. Example: the user creates type 12, so the field
            // holds 12. The first added blueprint of type 12 resets it to 0 and opens edit mode,
            // and later additions of that type leave the mode as it is.
            if ( _expectingNewBlueprintWithType == model.Type.ID )
            {
                _expectingNewBlueprintWithType = 0;
                OnEditButtonClicked();
            }
        }
        public void OnBlueprintRemoved( ModelContainer<BlueprintModel> container, BlueprintModel model )
        {
            _blueprintList.RemoveBlueprint( model );
        }
        public void OnBlueprintUpdated( ModelContainer<BlueprintModel> container, BlueprintModel model )
        {
            _blueprintList.UpdateBlueprintModel( model );

            // Only the selected blueprint drives the detail views; updates to other blueprints
            // just refresh their list entry.
            BlueprintModel current = _control?.GetCurrentBlueprint();
            if ( current == null || current.ID != model.ID )
            {
                return;
            }

            _blueprintNamingArea.SetBlueprintModel( model );
            _productOverview.SetBlueprintModel( model );
            _productDesignArea.UpdateBlueprintModel( model );
            _productPriceAndMaterials.SetBlueprintModel( model );
            _blueprintList.UpdateButtonStates( model );


            _finishChecklist.BlueprintModelUpdated(model);
        }


        private void DeleteBlueprintButtonClicked()
        {
            BlueprintModel model = _control.GetCurrentBlueprint();

            if ( model != null )
            {
                // The delete button acts by phase: design-phase blueprints are removed, production
                // ones are advanced to the next phase. Other phases do nothing.
                if ( model.Phase == BlueprintDefinitionPhase.DesignPhase )
                {
                    _control.OnBlueprintDeleted();
                }
                else if ( model.Phase == BlueprintDefinitionPhase.ProductionPhase )
                {
                    _control.OnBlueprintAdvancePhase();
                }
            }
        }


        /// <summary>
        /// Edit mode hides the list so the edit bar takes its place; OnEditModeClosed reverses
        /// these steps.
        /// </summary>
        private void OnEditButtonClicked()
        {
            _blueprintList.gameObject.SetActive( false );
            _editBar.Activate();
            _productDesignArea.SetMode( ProductDesigner.Mode.GridDesign );
        }


        /// <summary>
        /// Called after a successful phase advance; leaves edit mode and returns to preview.
        /// </summary>
        public void ProductAdvanced()
        {
            OnEditModeClosed();
        }

        /// <summary>
        /// The message is only written to the Unity log; the panel shows nothing.
        /// </summary>
        public void SetAdvancePhaseError( string errormsg )
        {
            Debug.Log($"err msg {errormsg}");
        }


        /// <summary>
        /// New production possibilities can change which product types are offered, so the creation
        /// list is rebuilt from the controller's current list.
        /// </summary>
        public void OnProductionPossibilitiesUpdated( ProductPossibilitiesModel model )
        {
            _blueprintCreationArea.UpdateProductTypesAndFunctions( _control.GetProductTypes() );
            _editBar.UpdateProductPossibilities( model );
        }
    }
}
