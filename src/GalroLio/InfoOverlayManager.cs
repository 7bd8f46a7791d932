/*
 * Keeps one InfoRepresentation component per entity, added lazily to the entity's GameObject when
 * a logistics, workplace, assembly or crafter state for it arrives; each representation spawns its
 * own floating overlay widget. Logistics and workplace updates drive the problem icon, and only a
 * workplace with an assigned employee is checked for missing crafter connections. Assembly and
 * crafter states drive the crafter-setting icon and tooltip. Initialize must run before any other
 * method because it creates the dictionary. Deleting an entity's logistics state destroys its
 * component, and the component's OnDestroy recycles the widget.
 */
using System;
using System.Collections.Generic;
using engineflats;
using GalroLio.Assets;
using GalroLio.GUI;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio
{public class InfoOverlayManager
    {
        /// <summary>
        /// entity id to its representation; entries are added only by GetOrCreateRepresentation and
        /// removed only when the logistics state is deleted.
        /// </summary>
        private Dictionary<uint, InfoRepresentation> _infoRepresentations;
        private StateSynchronizer _stateSync;
        private SessionManager _session;

        public InfoOverlayManager()
        {

        }

        public void Initialize(SessionManager session)
        {
            this._stateSync = session.StateSync;
            this._stateSync.RegisterStateUpdateCallback(StateType.LogisticsStateType, OnLogisticsStateUpdate);
            this._stateSync.RegisterStateDeletedCallback(StateType.LogisticsStateType, OnLogisticsStateDeleted);
            // both workplace kinds share one handler because the problem icon depends on the
            // logistics state together with whichever workplace state holds the employee.
            this._stateSync.RegisterStateUpdateCallback(StateType.ProductionWorkplaceStateType, OnWorkplaceStateUpdate);
            this._stateSync.RegisterStateUpdateCallback(StateType.ResearchWorkplaceStateType, OnWorkplaceStateUpdate);
            // created callbacks receive only the id, so the created handlers read the buffer
            // themselves before reusing the update handlers.
            this._stateSync.RegisterStateCreatedCallback(StateType.Assembly, OnAssemblyStateCreated);
            this._stateSync.RegisterStateCreatedCallback(StateType.Crafter, OnCrafterStateCreated);
            this._stateSync.RegisterStateUpdateCallback(StateType.Assembly, OnAssemblyStateUpdate);
            this._stateSync.RegisterStateUpdateCallback(StateType.Crafter, OnCrafterStateUpdate);

            this._infoRepresentations = new Dictionary<uint, InfoRepresentation>();
            _session = session;
        }

        /// <summary>
        /// forwards the late update to every representation, which passes it on to its display
        /// widget.
        /// </summary>
        public void DoLateUpdate()
        {
            foreach (var rep in _infoRepresentations.Values)
            {
                rep.DoLateUpdate();
            }
        }

        /// <summary>
        /// keeps every widget active but turns it transparent and non-interactable, unlike Hide and
        /// Show, which deactivate the widget's GameObject.
        /// </summary>
        public void SetVisibilityOfAllInfoOverlays(bool visible)
        {
            foreach (var rep in _infoRepresentations)
            {
                rep.Value.SetVisibility(visible);
            }
        }

        /// <summary>
        /// ids without a representation are ignored; no representation is created here.
        /// </summary>
        public void HideInfoOverlayForEntity(uint entityId)
        {
            if (_infoRepresentations.ContainsKey(entityId))
            {
                _infoRepresentations[entityId].Hide();
            }
        }
        
        public void ShowInfoOverlayForEntity(uint entityId)
        {
            if (_infoRepresentations.ContainsKey(entityId))
            {
                _infoRepresentations[entityId].Show();
            }
        }

        #region Event handlers

        #region Problem indicators

        /// <summary>
        /// a workplace change can change the assigned employee, so the problem icon is recomputed
        /// by rerunning the logistics handler with the entity's current logistics buffer; entities
        /// without logistics state are skipped.
        /// </summary>
        private void OnWorkplaceStateUpdate(uint entityId, FlatBuffers.ByteBuffer stateBuf)
        {
            FlatBuffers.ByteBuffer logisticsBuf;
            if (_session.StateSync.TryGetStateOfObject(entityId, StateType.LogisticsStateType, out logisticsBuf))
            {
                OnLogisticsStateUpdate(entityId, logisticsBuf);
            }
        }
        private void OnLogisticsStateUpdate(uint entityId, FlatBuffers.ByteBuffer stateBuf)
        {
            // entities that are neither production nor research workplaces get no problem overlay.
            if (!_session.StateSync.HasObjectState(entityId, StateType.ProductionWorkplaceStateType)
                && !_session.StateSync.HasObjectState(entityId, StateType.ResearchWorkplaceStateType))
            {
                return;
            }
            
            bool hasEmployee = false;

            FlatBuffers.ByteBuffer prodWorkplaceBuf;
            if (_session.StateSync.TryGetStateOfObject(entityId, StateType.ProductionWorkplaceStateType, out prodWorkplaceBuf))
            {
                var prodWorkplace = engineflats.ProductionWorkplace.GetRootAsProductionWorkplace(prodWorkplaceBuf);
                // an AssignedEmployee of 0 is treated as no employee.
                hasEmployee = prodWorkplace.AssignedEmployee != 0;
            }
            // the research workplace is only consulted when the production workplace gave no
            // employee; the same out variable is reused for its buffer.
            if (!hasEmployee && _session.StateSync.TryGetStateOfObject(entityId, StateType.ResearchWorkplaceStateType, out prodWorkplaceBuf))
            {
                var resWorkplace = engineflats.ResearchWorkplace.GetRootAsResearchWorkplace(prodWorkplaceBuf);
                hasEmployee = resWorkplace.AssignedEmployee != 0;
            }
            
            // This returns null when the entity object is not known; then there is nothing to
            // show.
            var infoRep = GetOrCreateRepresentation(entityId);
            if (infoRep == null) return;
            if (hasEmployee)
            {
                // the logistics model is only built when someone is assigned; otherwise the
                // problem icon is simply cleared below.
                var model = LogisticsModelBuilder.CreateLogisticsModel(entityId, stateBuf, _session);
                if (model.HasMissingCrafterConnections)
                {
                    // clicking the warning opens the logistics mode panel of the main game.
                    infoRep.ShowProblem(InfoRepresentation.Problem.MissingConnections, _session.GameState.MainGame.OpenLogisticsModePanel);
                }
                else
                {
                    infoRep.ShowProblem(InfoRepresentation.Problem.None, null);
                }
            }
            else
            {
                infoRep.ShowProblem(InfoRepresentation.Problem.None, null);
            }
        }

        private void OnLogisticsStateDeleted(uint entityId)
        {
            if (_infoRepresentations.ContainsKey(entityId))
            {
                // destroying the component runs InfoRepresentation.OnDestroy, which recycles the
                // widget; the dictionary entry is then removed so a later state recreates it.
                UnityEngine.Object.Destroy(_infoRepresentations[entityId]);
                _infoRepresentations.Remove(entityId);
            }
        }
        
        #endregion
        
        #region Crafter infos

        private void OnAssemblyStateCreated(uint entityId)
        {
            // the buffer is fetched now but handled one frame later through ExecutionDelayer; the
            // lambda captures this buffer, so the deferred update uses the state as it was at
            // creation.
            var asmBuf = _session.StateSync.GetStateOfObject(entityId, StateType.Assembly);
            GenericSingletonBehaviour<ExecutionDelayer>.Instance.ExecuteNextFrame(() =>
            {
                OnAssemblyStateUpdate(entityId, asmBuf);
                
            });
        }

        private void OnAssemblyStateUpdate(uint entityId, FlatBuffers.ByteBuffer stateBuf)
        {
            var infoRep = GetOrCreateRepresentation(entityId);
            if (infoRep == null) return;
            
            var assembly = AssemblyState.GetRootAsAssemblyState(stateBuf);
            // a blueprint id of 0 means none is set, and the crafter-setting icon is cleared.
            if (assembly.CurrentBlueprint > 0)
            {
                var blueprint = BlueprintModelBuilder.CreateBlueprintModel(assembly.CurrentBlueprint, _session);
                infoRep.ShowCurrentCrafterSetting(blueprint);
            }
            else
            {
                infoRep.HideCurrentCrafterSetting();
            }
        }
        
        private void OnCrafterStateCreated(uint entityId)
        {
            var crafterBuf = _session.StateSync.GetStateOfObject(entityId, StateType.Crafter);
            GenericSingletonBehaviour<ExecutionDelayer>.Instance.ExecuteNextFrame(() =>
            {
                OnCrafterStateUpdate(entityId, crafterBuf);
                
            });
        }

        private void OnCrafterStateUpdate(uint entityId, FlatBuffers.ByteBuffer stateBuf)
        {
            var infoRep = GetOrCreateRepresentation(entityId);
            if (infoRep == null) return;
            
            var crafter = CrafterState.GetRootAsCrafterState(stateBuf);
            
            // a module id of 0, or one missing from GameDB.Modules, clears the crafter-setting
            // icon.
            if (crafter.SelectedModule > 0 && _session.GameDB.Modules.TryGet(crafter.SelectedModule, out var module))
            {
                infoRep.ShowCurrentCrafterSetting(module);
            }
            else
            {
                infoRep.HideCurrentCrafterSetting();
            }
        }

        #endregion
        
        #endregion

        #region Utility
        
        /// <summary>
        /// gets the info representation script of a specific entity id. if none is found,
        /// searches the entity and spawns a new infoOverlayDisplay tied to the entity.
        /// </summary>
        private InfoRepresentation GetOrCreateRepresentation(uint entityId)
        {
            // on a miss the entity object is looked up, and the new component is stored before
            // Initialize so later calls reuse it.
            if (!_infoRepresentations.ContainsKey(entityId))
            {
                var entity = _session.IDManager.GetObject(entityId);
                // nothing is cached on a miss, so a later update retries once the entity object
                // exists.
                if (entity == null) return null;

                _infoRepresentations[entityId] = entity.AddComponent<InfoRepresentation>();
                // the widget is spawned under the bubbles layer and follows the entity through the
                // main camera.
                _infoRepresentations[entityId].Initialize(_session.BubblesLayer.transform, _session.MainCamera.MainCamera, _session.GUIElements, _session.AssetCollection);
            }
            
            return _infoRepresentations[entityId];
        }
        
        #endregion
    }

    /// <summary>
    /// Component on an entity that owns one spawned InfoOverlayDisplay, sets its problem and
    /// crafter-setting icons and tooltips through the widget's chained With* calls, and recycles
    /// the widget when destroyed.
    /// </summary>
    public class InfoRepresentation : MonoBehaviour
    {
        /// <summary>
        /// whether the object that this info representation is tied to has a problem and how that problem should
        /// be handled by the info overlay ui.
        /// </summary>
        public enum Problem
        {
            None,
            MissingConnections
        }
        
        private InfoOverlayDisplay _infoDisplay;

        private Sprite _missingConnectionsIcon;

        private Action _onProblemClicked;

        public void Initialize(Transform parentCanvas, Camera mainCamera, GUIElementsCollection guiElements, AssetCollection assetCollection)
        {
            // the widget prefab is the InfoOverlayDisplay at index 0 of the GUI widget collection;
            // it is spawned under the given canvas and tied to this entity's transform.
            var infoDisplayPrefab = guiElements.Widgets.Get<InfoOverlayDisplay>(0);
            _infoDisplay = infoDisplayPrefab.Spawn(parentCanvas);
            _infoDisplay.Initialize(transform, mainCamera);

            // looked up once and reused for every MissingConnections display.
            this._missingConnectionsIcon = assetCollection.Sprites.Find("icons_common/warning_red");
        }

        public void DoLateUpdate()
        {
            _infoDisplay.DoLateUpdate();
        }

        public void ShowCurrentCrafterSetting(GalroLio.Assets.Module module)
        {
            // a null module falls back to clearing the setting, the same as the blueprint
            // overload.
            if (module != null)
            {
                _infoDisplay
                    .WithCrafterSettingIcon(module.Icon)
                    .WithCrafterSettingTooltip(module.Name);
            }
            else
            {
                HideCurrentCrafterSetting();
            }
        }
        
        public void ShowCurrentCrafterSetting(BlueprintModel blueprint)
        {
            if (blueprint != null)
            {
                _infoDisplay
                    .WithCrafterSettingIcon(blueprint.Icon)
                    .WithCrafterSettingTooltip(blueprint.Name);
            }
            else
            {
                HideCurrentCrafterSetting();
            }
        }

        public void HideCurrentCrafterSetting()
        {
            // a null icon and an empty tooltip together mean no crafter setting.
            _infoDisplay.WithCrafterSettingIcon(null).WithCrafterSettingTooltip(String.Empty);
        }

        public void ShowProblem(Problem problem, Action onClick)
        {
            // stored in a field, so the widget's click lambda calls whatever callback the latest
            // ShowProblem set; Problem.None stores the null it receives.
            _onProblemClicked = onClick;
            
            switch (problem)
            {
                case Problem.None:
                    _infoDisplay
                        .WithProblemIcon(null)
                        .WithProblemClickCallback(null)
                        .WithProblemTooltip(String.Empty);
                    break;
                case Problem.MissingConnections:
                    _infoDisplay
                        .WithProblemIcon(_missingConnectionsIcon)
                        .WithProblemClickCallback(() =>
                        {
                            // read at click time, not at the time the lambda was created.
                            _onProblemClicked?.Invoke();
                        })
                        .WithProblemTooltip("<color=#f63>missing logistics connections!</color>\nclick to enter logistics mode.");
                    break;
            }
        }

        public void SetVisibility(bool visible)
        {
            // zero alpha and no interaction hide the widget while its GameObject stays active and
            // keeps receiving late updates.
            _infoDisplay.Alpha = visible ? 1f : 0f;
            _infoDisplay.Interactable = visible;
        }

        public void Hide()
        {
            _infoDisplay.gameObject.SetActive(false);
        }
        
        public void Show()
        {
            _infoDisplay.gameObject.SetActive(true);
        }

        private void OnDestroy()
        {
            // the null check covers a component that is destroyed before Initialize spawned a
            // widget.
            if (_infoDisplay != null)
            {
                _infoDisplay.Recycle();
            }
        }
    }
}
