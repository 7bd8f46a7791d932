/*
 * Implements the designer panel's control interface. It keeps the player's blueprints and the
 * current selection, turns panel actions into messages and requests sent through the session, and
 * feeds incoming state back into the panel. Blueprint state is rebuilt into models and added,
 * updated or removed in a model container whose events call the panel. The selection is an
 * observed value whose changes call OnSelectedBlueprintChanged. Placement checks and phase
 * advances expect answers, so they are tracked by request ID and resolved in answer handlers, and
 * the game can be paused while the panel is open according to a global setting.
 */
using engineflats;
using FlatBuffers;
using GalroLio.Assets;
using GalroLio.GUI;
using GalroLio.Utilities;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public class BlueprintDesignerController : BlueprintDesigner.IControl
    {
        private BlueprintDesigner _panel;
        private SessionManager _session;
        private uint _companyID;
        
        
        /// <summary>
        /// Pause state at construction. The automatic pause and the unpause on close happen only
        /// when the game was running, so a game the player had paused stays paused.
        /// </summary>
        private bool _wasPausedBefore;

        private ModelContainer<BlueprintModel> _blueprints;
        private ObservedValue<BlueprintModel> _selectedBlueprint;

        /// <summary>
        /// Set just before a new-blueprint message goes out. The next non-archived blueprint added
        /// from state is auto-selected, and the flag is cleared.
        /// </summary>
        private bool _newBlueprintMessageSent;

        // callbacks for canPlaceModuleMessages
        System.Collections.Generic.Dictionary<ushort, System.Action<bool>> _answerCallbacks = new System.Collections.Generic.Dictionary<ushort, System.Action<bool>>();

        public BlueprintDesignerController( BlueprintDesigner panel, uint companyID,
            SessionManager session )
        {
            this._panel = panel;
            this._session = session;
            this._companyID = companyID;

            this._blueprints = new ModelContainer<BlueprintModel>();
            // Container events go straight to the panel, so every add, remove and update reaches
            // the blueprint list.
            this._blueprints.ModelAdded += this._panel.OnBlueprintAdded;
            this._blueprints.ModelRemoved += this._panel.OnBlueprintRemoved;
            this._blueprints.ModelUpdated += this._panel.OnBlueprintUpdated;

            this._selectedBlueprint = new ObservedValue<BlueprintModel>( null );
            this._selectedBlueprint.ValueChanged += this._panel.OnSelectedBlueprintChanged;

            _panel.Initialize( this, session.GridDesigner, session.AssetCollection,
                session.GameDB, session.InputHandler, session.MouseInput );
            _panel.PanelClosed += OnPanelClosed;


            // Blueprint definition updates and blueprint request updates share one handler, which
            // rebuilds the model from the session either way.
            PanelStateWatcher.WatchUpdates( panel, session.StateSync, OnBlueprintStateUpdate, StateType.BlueprintDefinition );
            PanelStateWatcher.WatchUpdates(panel, session.StateSync, OnBlueprintStateUpdate, StateType.BlueprintRequestsStateType);
            PanelStateWatcher.WatchDeletions( panel, session.StateSync, OnBlueprintStateRemoved, StateType.BlueprintDefinition );

            PanelStateWatcher.WatchUpdates( panel, session.StateSync,
                OnProductionPossibilitiesUpdated, StateType.ProductionPossibilitiesStateType );

            // Selects the first blueprint only if the container already holds models at this
            // point.
            if ( _blueprints.Count > 0 )
            {
                _selectedBlueprint.Set( _blueprints[0] );
            }

            _wasPausedBefore = _session.TimeManager.IsPaused;
            if ( GlobalSettings.AutoPauseDesign.Value && !_wasPausedBefore )
            {
                _session.MsgSender.SendPauseMessage( true );
            }
        }

        private void OnPanelClosed()
        {
            // Uses the same condition as the pause in the constructor, reading the setting again
            // at close.
            if ( GlobalSettings.AutoPauseDesign.Value && !_wasPausedBefore )
            {
                _session.MsgSender.SendPauseMessage( false );
            }
        }


        private void OnBlueprintStateUpdate( uint blueprintID, ByteBuffer blueprintStateBuf )
        {
            // The model is rebuilt from session state by ID; the passed buffer is not read.
            BlueprintModel model = BlueprintModelBuilder.CreateBlueprintModel( blueprintID, _session );
            if ( model == null )
            {
                Debug.LogError( "[BlueprintDesignerConstroller.OnBlueprintStateUpdate]: blueprint model could not be created. Skipping update." );
                return;
            }


            // Blueprints of other companies are dropped; the check compares the owner against the
            // player's company from the session data.
            if ( model.OwnerCompnayID != _session.PlayerData.Value.CompanyID )
            {
                return;
            }

            // Four outcomes: a known blueprint that is now archived is removed, a known one in any
            // other phase is updated, an unknown one that is not archived is added, and an unknown
            // archived one is ignored.
            if ( _blueprints.ContainsModelWithID( blueprintID ) )
            {
                // blueprint exists
                if ( model.Phase == BlueprintDefinitionPhase.ArchivedPhase )
                {
                    // remove the existing model since the new one has been archived
                    var oldIndex = _blueprints.FindIndexByID( blueprintID );
                    // The index was taken before removal, so SelectNextAfterRemove can pick the
                    // blueprint that moves into that slot.
                    _blueprints.RemoveModelByID( model.ID );

                    SelectNextAfterRemove(model.ID, oldIndex);

                }
                else
                {
                    _blueprints.UpdateModel( model );
                    if ( _selectedBlueprint.Value != null && _selectedBlueprint.Value.ID == blueprintID )
                    {
                        // Keeps the selection pointing at the newest model instance, which
                        // GetCurrentBlueprint returns.
                        _selectedBlueprint.SetSecretly( model );
                    }
                }
            }
            else
            {
                // it doesn't exist
                if ( model.Phase != BlueprintDefinitionPhase.ArchivedPhase )
                {
                    // AddModel raises ModelAdded first, so the panel may already enter edit mode
                    // for an expected type before this selection fires OnSelectedBlueprintChanged.
                    // With the edit bar active, that change keeps grid design mode.
                    _blueprints.AddModel( model );

                    // autoselect newly created blueprint
                    if ( _newBlueprintMessageSent )
                    {
                        _selectedBlueprint.Set( model );
                        _newBlueprintMessageSent = false;
                    }
                }
            }
        }


        private void OnBlueprintStateRemoved( uint blueprintID )
        {
            // The index is read before removal. For an unknown ID it is negative, and the
            // selection is left as it is.
            int oldIndex = _blueprints.FindIndexByID( blueprintID );
            _blueprints.RemoveModelByID( blueprintID );
            SelectNextAfterRemove(blueprintID, oldIndex);
        }


        private void OnProductionPossibilitiesUpdated( uint companyID, ByteBuffer buffer )
        {
            // Only updates for this controller's company reach the panel.
            if ( companyID == this._companyID )
            {
                var model = ProductPossibilitiesModelBuilder.CreateProductPossibilitiesModel( companyID, _session.StateSync );
                _panel.OnProductionPossibilitiesUpdated( model );
            }
        }


        private void SelectNextAfterRemove( uint removedID, int removedIndex )
        {
            // Nothing changes unless the removed blueprint was the selected one and was found.
            // Example: with five blueprints and index 2 selected, removing it leaves four and the
            // new index 2 (formerly 3) is chosen. Removing index 4 leaves four, and since 4 >= 4
            // the new last one at index 3 is chosen. Removing the only blueprint selects null.
            bool removingSelected = _selectedBlueprint.Value != null && _selectedBlueprint.Value.ID == removedID;

            if ( removingSelected && removedIndex >= 0 )
            {
                if ( _blueprints.Count > 0 )
                {
                    if ( removedIndex >= _blueprints.Count )
                    {
                        _selectedBlueprint.Set( _blueprints[ _blueprints.Count - 1 ] );
                    }
                    else
                    {
                        _selectedBlueprint.Set( _blueprints[ removedIndex ] );
                    }
                }
                else
                {
                    _selectedBlueprint.Set( null );
                }
            }
        }

        ProductType[] BlueprintDesigner.IControl.GetProductTypes()
        {
            // Reads the company's production possibilities flatbuffer from state sync. The result
            // keeps the order of the possible type IDs in that state, minus the types without
            // market data.
            ByteBuffer productionPossibilitiesStatebuffer = _session.StateSync
                .GetStateOfObject( _companyID, StateType.ProductionPossibilitiesStateType );
            ProductionPossibilitiesState productionPossibilitiesState =
                ProductionPossibilitiesState.GetRootAsProductionPossibilitiesState( productionPossibilitiesStatebuffer );

            var productTypes = new System.Collections.Generic.List<ProductType>();
            for ( int i = 0; i < productionPossibilitiesState.PossibleProductTypesLength; i++ )
            {
                ushort productTypeID = productionPossibilitiesState.PossibleProductTypes( i );
                var marketData = BlueprintModelBuilder.GetMarketModelForProductType( _session, productTypeID );

                // for now we are skipping everything that doesn't have market data
                // since this means that it's not in our market inventory
                // and should not be show to the player
                if ( marketData == null )
                    continue;

                productTypes.Add( _session.GameDB.ProductTypes[ productTypeID ] );
            }

            return productTypes.ToArray();
        }

        void BlueprintDesigner.IControl.SetSelection( uint blueprintID )
        {
            // Any ID not in the container clears the selection.
            var index = _blueprints.FindIndexByID( blueprintID );

            if ( index >= 0 )
            {
                _selectedBlueprint.Set( _blueprints[index] );
            }
            else
            {
                _selectedBlueprint.Set( null );
            }
        }


        void BlueprintDesigner.IControl.OnBlueprintDeleted()
        {
            if ( _selectedBlueprint.Value != null )
            {
                _session.MsgSender.SendRemoveBlueprintMessage( _selectedBlueprint.Value.ID );
            }
        }


        void BlueprintDesigner.IControl.OnBlueprintNameChanged( string name )
        {
            if ( _selectedBlueprint.Value != null )
            {
                // The settings message carries both name and case, so the current case ID is sent
                // again unchanged with the new name.
                _session.MsgSender.SendSetBlueprintSettingsMessage( _selectedBlueprint.Value.ID, name, _selectedBlueprint.Value.CaseModule.CaseModule.ID);
            }
        }


        void BlueprintDesigner.IControl.OnBlueprintCaseChanged( ushort caseID )
        {
            if ( _selectedBlueprint.Value != null )
            {
                // Likewise, the current name is sent again unchanged with the new case.
                _session.MsgSender.SendSetBlueprintSettingsMessage( _selectedBlueprint.Value.ID, _selectedBlueprint.Value.Name, caseID );
            }
        }

        void BlueprintDesigner.IControl.OnBlueprintFormFactorChanged(int formFactorIndex)
        {
            if (_selectedBlueprint.Value != null)
            {
                // The look message carries form factor and color together, so the value not being
                // changed is taken from the selected model.
                _session.MsgSender.SendChangeBlueprintLookMessage(_selectedBlueprint.Value.ID, formFactorIndex, _selectedBlueprint.Value.ColorVariance);
            }
        }


        void BlueprintDesigner.IControl.OnBlueprintColorChanged(int colorIndex)
        {
            if (_selectedBlueprint.Value != null)
            {
                _session.MsgSender.SendChangeBlueprintLookMessage(_selectedBlueprint.Value.ID, _selectedBlueprint.Value.FormFactor, colorIndex);
            }
        }

        void BlueprintDesigner.IControl.OnBlueprintAdded( ushort productTypeID )
        {
            // The flag is set before sending, so the blueprint that arrives from state afterwards
            // is auto-selected.
            _newBlueprintMessageSent = true;
            _session.MsgSender.SendNewBlueprintMessage( productTypeID );
        }


        void BlueprintDesigner.IControl.OnBlueprintDuplicateClicked()
        {
            if ( _selectedBlueprint.Value != null )
            {
                _session.MsgSender.SendDuplicateBlueprintMessage( _selectedBlueprint.Value.ID );
            }
        }

        void BlueprintDesigner.IControl.RequestCanModuleBePlaced( System.Action<bool> answerCallback,
            uint blueprintID, ushort moduleID,
            Coordinate2 position, byte rotation )
        {
            // check whether the module can be placed considering collision with other modules and all
            var requestID = _session.MsgSender.Requests.SendCanModuleBePlacedInBlueprintGrid(
                canModuleBeChangedAnswer, blueprintID, moduleID, position, rotation);
            // The answer handler finds the caller's callback by this request ID; placement and
            // move checks share one dictionary and one handler.
            _answerCallbacks[requestID] = answerCallback;
        }

        private void canModuleBeChangedAnswer( ushort requestID, byte[] content, int offset )
        {
            // Answers with unknown request IDs are ignored. Each callback is invoked once, with
            // true when the byte at offset is nonzero, and then removed.
            if (_answerCallbacks.ContainsKey( requestID ))
            {
                byte answer = content[offset];
                _answerCallbacks[requestID].Invoke( answer > 0 );
                _answerCallbacks.Remove( requestID );
            }
        }

        void BlueprintDesigner.IControl.PlaceModuleInGrid( uint blueprintID, ushort moduleID,
            Coordinate2 position, byte rotation )
        {
            // No callback is kept for this message.
            _session.MsgSender.SendPlaceModuleInBlueprintGrid( blueprintID, moduleID,
                position, rotation );
        }

        void BlueprintDesigner.IControl.RequestCanModuleBeMoved( System.Action<bool> answerCallback,
            uint blueprintID, byte moduleIndex,
            Coordinate2 position, byte rotation)
        {
            // check whether the module can be moved considering collision with other modules and all
            var requestID = _session.MsgSender.Requests.SendCanModuleBeMovedInBlueprintGrid(
                canModuleBeChangedAnswer, blueprintID, moduleIndex, position, rotation );
            _answerCallbacks[requestID] = answerCallback;
        }

        void BlueprintDesigner.IControl.MoveModuleInGrid( uint blueprintID, byte moduleIndex,
            Coordinate2 position, byte rotation )
        {
            _session.MsgSender.SendMoveBlueprintGridModule( blueprintID, moduleIndex,
                position, rotation );
        }

        void BlueprintDesigner.IControl.RemoveModule( uint blueprintID, byte moduleIndex )
        {
            _session.MsgSender.SendReMoveBlueprintGridModule( blueprintID, moduleIndex);
        }

        void BlueprintDesigner.IControl.OnBlueprintAdvancePhase()
        {
            if ( _selectedBlueprint.Value != null )
            {
                // Only the latest request ID is stored, so answers to earlier advance requests are
                // ignored.
                advanceBlueprintRequestID = _session.MsgSender.Requests.SendAdvanceBlueprintRequest( advanceBlueprintPhaseAnswer, _selectedBlueprint.Value.ID );
            }
        }

 
        private void advanceBlueprintPhaseAnswer( ushort requestID, byte[] content, int offset )
        {
            if ( requestID == advanceBlueprintRequestID )
            {
                // Answer code 0 means success and leaves edit mode. Codes 1 to 6 map to specific
                // errors, any other value to a generic one, and all errors go to
                // SetAdvancePhaseError.
                switch ( content[offset] )
                {
                    case 0:
                        _panel.ProductAdvanced();
                        break;

                    case 1:
                        _panel.SetAdvancePhaseError( Localizer.Instance["BD_Fail_Mandatory_Features"] );
                        break;

                    case 2:
                        _panel.SetAdvancePhaseError( Localizer.Instance["BD_Fail_Already_In_Last_Phase"] );
                        break;

                    case 3:
                        _panel.SetAdvancePhaseError( Localizer.Instance["BD_Fail_Name"] );
                        break;

                    case 4:
                        _panel.SetAdvancePhaseError( Localizer.Instance["BD_Fail_Function_Requirements"] );
                        break;

                    case 5:
                        _panel.SetAdvancePhaseError( Localizer.Instance["BD_Fail_Module_Requirements"] );
                        break;

                    case 6:
                        _panel.SetAdvancePhaseError( "grid configuration is not valid" );
                        break;

                    default:
                        _panel.SetAdvancePhaseError(Localizer.Instance["BD_Fail_Unknown"] );
                        break;
                }
            }
        }


        BlueprintModel BlueprintDesigner.IControl.GetCurrentBlueprint()
        {
            return _selectedBlueprint.Value;
        }


        ProductTypeVisualData BlueprintDesigner.IControl.GetProductVisualData( string productAssetID )
        {
            return _session.AssetDB.ProductModelAssets.Find( productAssetID );
        }


        bool BlueprintDesigner.IControl.DoesBlueprintWithNameExist( uint excludeBlueprintID, string name )
        {
            // Linear scan with exact, case-sensitive string comparison; skipping the excluded ID
            // lets a blueprint keep its own name. Example: with blueprint 3 named "A" and
            // blueprint 5 named "B", (3, "A") returns false and (5, "A") returns true.
            for ( int i = 0; i < _blueprints.Count; i++ )
            {
                if ( _blueprints[ i ].ID == excludeBlueprintID )
                {
                    continue;
                }

                if ( _blueprints[ i ].Name == name )
                {
                    return true;
                }
            }

            return false;
        }

        ProductMarketModel BlueprintDesigner.IControl.GetMarketDataForProductType( ushort productTypeID )
        {
            // Same market lookup that GetProductTypes uses to filter product types.
            return BlueprintModelBuilder.GetMarketModelForProductType( _session, productTypeID );
        }
        /// <summary>
        /// ID of the latest advance-phase request; advanceBlueprintPhaseAnswer acts only on answers
        /// carrying this ID.
        /// </summary>
        private ushort advanceBlueprintRequestID = 65535;
    }
}
