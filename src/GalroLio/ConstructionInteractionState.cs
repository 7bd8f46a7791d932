/*
 * Top-level interaction state for construction. It owns the shared ConstructionModeData and one
 * sub-mode object per kind of work, and switches between them in a nested state machine whenever
 * the data changes. While active it also pushes a cancel receiver and routes mouse-up events to
 * it. The hover tracker is only enabled for picking-to-move and deconstruction.
 */
using UnityEngine;

namespace GalroLio
{
    public class ConstructionInteractionState : IInteractionState
	{
        public readonly StateMachine<IConstructionMode> Mode;
        public readonly ConstructBuildableMode PlaceBuildable;
        public readonly MoveBuildableMode MoveBuildable;
        public readonly ConstructWorkplaceMode PlaceWorkplace;
        public readonly ConstructConveyorMode PlaceConveyor;
        /// <summary>
        /// Shared by every sub-mode and the tracker, so a setter called by any of them reaches all
        /// listeners.
        /// </summary>
        public readonly ConstructionModeData ConstructionModeData;
        public readonly DeconstructionMode Deconstruction;
        public readonly ConstructInteractionTracker InteractionTracker;
        private readonly CancelConstructionInteraction _cancelInteraction;
        private readonly SessionManager _session;

        public ConstructionInteractionState(SessionManager session)
        {
            ConstructionModeData = new ConstructionModeData();
            Mode = new StateMachine<IConstructionMode>();
            PlaceBuildable = new ConstructBuildableMode(session, ConstructionModeData);
            MoveBuildable = new MoveBuildableMode(session, ConstructionModeData);
            PlaceConveyor = new ConstructConveyorMode(session, ConstructionModeData);
            PlaceWorkplace = new ConstructWorkplaceMode(session);
            Deconstruction=new DeconstructionMode(session, ConstructionModeData);
            this._session = session;
            InteractionTracker = new ConstructInteractionTracker(_session, ConstructionModeData);
            _cancelInteraction = new CancelConstructionInteraction(ConstructionModeData);
        }

        private void OnDataChanged()
        {
            // Reset on every change, so the tracker stays on only in the two branches below that
            // re-activate it.
            InteractionTracker.Deactivate();
            // ConstructionModeData setters leave at most one flag true, so only one branch can
            // apply.
            if (ConstructionModeData.IsPlacingBuildable)
            {
                Mode.Change(PlaceBuildable);
            }
            else if (ConstructionModeData.IsMovingEntity ||
                     ConstructionModeData.IsPickingBuildbableForMovement)
            {
                if (ConstructionModeData.IsPickingBuildbableForMovement)
                {
                    InteractionTracker.Activate();
                }
                Mode.Change(MoveBuildable);
            }
            else if (ConstructionModeData.IsPlacingWorkplace)
            {
                // For workplaces, SelectedBuildableID holds the workplace type ID passed to
                // SetWorkplaceMode.
                PlaceWorkplace.SetWorkplaceType(ConstructionModeData.SelectedBuildableID);
                Mode.Change(PlaceWorkplace);
            }
            else if (ConstructionModeData.IsPlacingConveyor)
            {
                Mode.Change(PlaceConveyor);
            }
            else if (ConstructionModeData.IsDeconstructingBuildable)
            {
                InteractionTracker.Activate();
                Mode.Change(Deconstruction);
            }
            else
            {
                // No mode flag set, for example after SetNoMode, so no sub-mode runs.
                Mode.Change(null);
            }
        }

        void IState.Activate()
        {
            ConstructionModeData.Changed += OnDataChanged;

            _session.InputHandler.PushReceiver(_cancelInteraction);
            _session.MouseInput.Events.MouseUp += _cancelInteraction.OnMouseUp;

            // Applies the data already present at activation, such as a mode set just before
            // entering this state.
            OnDataChanged();
        }

        void IState.Deactivate()
        {
            // The sub-mode is dropped first so its own Deactivate runs while the session's input
            // registrations are still in place.
            Mode.Change(null);
            _session.InputHandler.PopReceiver(_cancelInteraction);
            ConstructionModeData.Changed -= OnDataChanged;
            _session.MouseInput.Events.MouseUp -= _cancelInteraction.OnMouseUp;
        }

        void IState.DoUpdate()
        {
            Mode.DoUpdate();
            InteractionTracker.DoUpdate();
        }
    }
}
