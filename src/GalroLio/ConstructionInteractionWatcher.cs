/*
 * Keeps the interaction state machine in step with ConstructionModeData. On every data change, any
 * active construction flag switches to the Construction state. Clearing all flags returns to
 * General, but only when Construction is the current state.
 */
using UnityEngine;

namespace GalroLio
{
    public class ConstructionInteractionWatcher : IState
    {
        private readonly InteractionStateManager _interactions;

        public ConstructionInteractionWatcher(InteractionStateManager interactions)
        {
            _interactions = interactions;
        }

        private void CheckConstructionMode()
        {
            var constructData = _interactions.Construction.ConstructionModeData;
            if (constructData.IsPlacingBuildable ||
                constructData.IsPlacingWorkplace ||
                constructData.IsPlacingConveyor ||
                constructData.IsMovingEntity ||
                constructData.IsDeconstructingBuildable ||
                constructData.IsPickingBuildbableForMovement)
            {
                _interactions.Change(_interactions.Construction);
            }
            else if (_interactions.States.Current == _interactions.Construction)
            {
                _interactions.Change(_interactions.General);
            }
        }

        void IState.Activate()
        {
            _interactions.Construction.ConstructionModeData.Changed += CheckConstructionMode;
        }

        void IState.Deactivate()
        {
            _interactions.Construction.ConstructionModeData.Changed -= CheckConstructionMode;
        }

        void IState.DoUpdate()
        {
            
        }
    }
}
