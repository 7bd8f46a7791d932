/*
 * Interaction state for picking an object from the world. Callers configure callbacks, filters and
 * the arrow source through it, and it forwards them to a ChooseInteraction. Activation shows the
 * pipette cursor, starts choosing and enables hover highlighting. Deactivation reverses each of
 * these.
 */
using System;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// This state is active when we pick an object from the world
    /// </summary>
	public class ChooseObjectInteractionState : IInteractionState
	{
        /// <summary>
        /// Its callbacks and filters stay set between activations. Only the arrow sources are
        /// cleared by StopChoosing.
        /// </summary>
        private ChooseInteraction _interaction;
        private ChooseInteractionHighlightTracker _highlightTracker;

        public ChooseObjectInteractionState(SessionManager session)
        {
            _interaction = new ChooseInteraction(session);
            // The tracker subscribes to hover events when created, so it is built once here rather
            // than on each activation.
            _highlightTracker = new ChooseInteractionHighlightTracker(session);
        }

        public void SetAssignSourceInWorldSpace(Transform source)
        {
            _interaction.SetAssignSourceInWorldSpace(source);
        }

        public void SetAssignSourceInScreenSpace(RectTransform source)
        {
            _interaction.SetAssignSourceInScreenSpace(source);
        }

        public void SetChooseAction(ChooseInteraction.ChooseObjectAction action)
        {
            _interaction.SetChooseAction(action);
        }

        public void SetChoiceStateTypeFilter(StateType[] includedTypes, StateType[] excludedTypes)
        {
            _interaction.SetChoiceStateTypeFilter(includedTypes, excludedTypes);
        }

        public void SetChoiceFunctionFilter(EntityFunctionFilter.FilterFunction filterFunction)
        {
            _interaction.SetChoiceFilterFunction(filterFunction);
        }

        public void SetChoiceEntityFilter(UInt32[] excludedEntities)
        {
            _interaction.SetChoiceEntityFilter(excludedEntities);
        }

        public void SetCancelAction(Action action)
        {
            _interaction.SetCancelAction(action);
        }

        public void SetCancelOnInvalidChoice(bool cancelOnInvalidChoice)
        {
            _interaction.SetCancelOnInvalidChoice(cancelOnInvalidChoice);
        }
        void IState.Activate()
        {
            CursorStack.PushCursor(CursorStack.CursorType.Pipette);
            _interaction.StartChoosing();
            _highlightTracker.Activate();
        }

        void IState.Deactivate()
        {
            // Pops the pipette cursor pushed in Activate, then stops choosing, which removes the
            // receiver, the arrow and the outlines.
            CursorStack.PopCursor();
            _interaction.StopChoosing();
            _highlightTracker.Deactivate();
        }

        void IState.DoUpdate()
        {
            
        }
    }
}
