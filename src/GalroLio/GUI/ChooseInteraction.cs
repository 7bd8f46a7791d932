/*
 * Lets the player pick one entity in the world for a caller. StartChoosing pushes this receiver,
 * subscribes to mouse-up, shows an assignment arrow from an optional source and outlines every
 * entity that passes either filter. A left click on an interactable that passes a filter runs the
 * choose callback with its object ID. A right click, Cancel, or an invalid click when so
 * configured runs the cancel callback instead. Either outcome returns the interaction state to
 * General and removes the outlines. StopChoosing undoes StartChoosing and clears the arrow
 * sources.
 */
using System;
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

namespace GalroLio.GUI
{
    public class ChooseInteraction: IInputReceiver
    {
        public delegate void ChooseObjectAction(uint objectId);
        /// <summary>
        /// Assigned with = in SetChooseAction, so only the last action set is kept.
        /// </summary>
        private event ChooseObjectAction _objectChosen;
        private event Action _choiceCanceled;
        private SessionManager _session;
        private bool _choosing;
        /// <summary>
        /// An entity is accepted if this filter or the function filter passes it.
        /// </summary>
        private StateTypeFilter _stateTypeFilter;
        private EntityFunctionFilter _functionFilter;
        private bool _cancelOnInvalidChoice;

        /// <summary>
        /// Kept so the outlines are removed with the same colour they were pushed with.
        /// </summary>
        private Color _selectableOutlineColor;
        private UnityEngine.Transform _worldAssignSource;
        private UnityEngine.RectTransform _screenAssignSource;

        public ChooseInteraction(SessionManager session)
        {
            _session = session;
            _stateTypeFilter = new StateTypeFilter(session);
            _functionFilter = new EntityFunctionFilter();
        }

        private void OnMouseUp(MouseState state)
        {
            // A right click cancels. The left-click check below cannot then also fire.
            if (state.ClickButton == MouseButton.Right)
            {
                CancelChoice();
            }

            if (state.ClickButton == MouseButton.Left && state.ClickOnWorldObject)
            {
                var interactable = state.ClickObject.GetComponentInParent<InteractableTilesStateRepresentation>();
                if(interactable != null)
                {
                    UInt32 objectId = interactable.ObjectID;

                    if (interactable != null)
                    {
                        // With a click on an entity that passes neither filter, nothing happens
                        // unless cancel-on-invalid is set.
                        if (_stateTypeFilter.CheckFilterForEntity(objectId) ||
                            _functionFilter.CheckFilterForEntity(objectId))
                        {

                            ChooseObject(objectId);
                        }
                        else
                        {
                            if (_cancelOnInvalidChoice)
                            {
                                CancelChoice();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the arrow at once if choosing is already under way. Otherwise StartChoosing shows
        /// it later.
        /// </summary>
        public void SetAssignSourceInWorldSpace(UnityEngine.Transform source)
        {
            _worldAssignSource = source;
            if (_choosing && _worldAssignSource != null)
            {
                _session.Tooltips.ShowAssignArrowWorld(_worldAssignSource);
            }
        }

        public void SetAssignSourceInScreenSpace(UnityEngine.RectTransform source)
        {
            _screenAssignSource = source;
            if (_choosing && _screenAssignSource != null)
            {
                _session.Tooltips.ShowAssignArrowScreen(_screenAssignSource);
            }
        }

        private void ChooseObject(uint objectId)
        {
            // Returns to the General interaction state first, then runs the callback. The caller's
            // handler therefore runs with General already set.
            var interactionManager = _session.GameState.MainGame.InteractionState;
            interactionManager.Change(interactionManager.General);
            _objectChosen?.Invoke(objectId);
            StopOutliningSelectables();
            
        }

        private void CancelChoice()
        {
            var interactionManager = _session.GameState.MainGame.InteractionState;
            interactionManager.Change(interactionManager.General);
            _choiceCanceled?.Invoke(); 
            StopOutliningSelectables();
        }

        public void SetChoiceStateTypeFilter(StateType[] includedStates, StateType[] excludedStates)
        {
            // The excluded-entity list is reset to empty whenever the type filter is set.
            _stateTypeFilter.SetFilter(includedStates, excludedStates, new UInt32[0]);
        }
        
        public void SetChoiceFilterFunction(EntityFunctionFilter.FilterFunction filter)
        {
            // Clears the state-type filter so an earlier type filter cannot also accept entities
            // beside the function.
            _stateTypeFilter.ClearFilter();
            _functionFilter.SetFilter(filter);
        }

        public void SetChoiceEntityFilter(UInt32[] excludedEntities)
        {
            // The function filter is cleared, and the exclusions are added to the state-type
            // filter while its type lists stay as they were.
            _functionFilter.ClearFilter();

            _stateTypeFilter.SetExcludedEntities(excludedEntities);
        }

        public void SetCancelOnInvalidChoice(bool cancelOnInvalidChoice)
        {
            _cancelOnInvalidChoice = cancelOnInvalidChoice;
        }

        private void StartOutliningSelectables(Color col)
        {
            _selectableOutlineColor = col;
            
            // Both filters get outlines so every entity that can be chosen is marked.
            _session.ObjLookManager.PushFilteredOutlines(_stateTypeFilter, _selectableOutlineColor);
            _session.ObjLookManager.PushFilteredOutlines(_functionFilter, _selectableOutlineColor);
        }

        private void StopOutliningSelectables()
        { 
            _session.ObjLookManager.RemoveFilteredOutlines(_functionFilter, _selectableOutlineColor);
            _session.ObjLookManager.RemoveFilteredOutlines(_stateTypeFilter, _selectableOutlineColor);
        }

        public void SetChooseAction(ChooseObjectAction action)
        {
            _objectChosen = action;
        }

        public void SetCancelAction(Action action)
        {
            _choiceCanceled = action;
        }

        public void StartChoosing()
        {
            // Guards against a second push of the receiver and a second mouse-up subscription.
            if (_choosing)
                return;
            if (_worldAssignSource != null)
            {
                _session.Tooltips.ShowAssignArrowWorld( _worldAssignSource);
            }

            if (_screenAssignSource != null)
            {
                _session.Tooltips.ShowAssignArrowScreen(_screenAssignSource);
            }
            _session.InputHandler.PushReceiver(this);
            _session.MouseInput.Events.MouseUp += OnMouseUp;
            _choosing = true;
            // Selectable entities are always outlined in cyan.
            StartOutliningSelectables(Color.cyan);
        }

        public void StopChoosing()
        {
            if (!_choosing)
                return;

            _session.Tooltips.HideAssignArrow();
            // The sources are cleared, so each new choice needs them set again before or during
            // choosing.
            _worldAssignSource = null;
            _screenAssignSource = null;
            
            _session.InputHandler.PopReceiver(this);
            _session.MouseInput.Events.MouseUp -= OnMouseUp;
            _choosing = false;
            StopOutliningSelectables();
        }

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            if (action == InputAction.Cancel)
	        {
                CancelChoice();
                return true;
	        }

            return false;
        }

        void IInputReceiver.HandleStateChange(InputStateData state)
        {
        }

        void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
        {
        }

        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason)
        {
        }

        bool IInputReceiver.BlocksState(InputState state) => false;
    }
}
