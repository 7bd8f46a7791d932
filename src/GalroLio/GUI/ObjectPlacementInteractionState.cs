/*
 * Wraps a PlacementInteraction as an interaction state. SetObjectID stores which object to place,
 * Activate starts placing it, and Deactivate clears the id to 0 and stops placing, so SetObjectID
 * must come before each Activate.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    public class ObjectPlacementInteractionState : IInteractionState
    {
        private uint _currentlyPlacingObjectID;
        private readonly PlacementInteraction _placementInteraction;

        public ObjectPlacementInteractionState(SessionManager session)
        {
            _placementInteraction = new PlacementInteraction(session);
        }

        internal void SetObjectID(uint objectID)
        {
            _currentlyPlacingObjectID = objectID;
        }

        void IState.Activate()
        {
            _placementInteraction.StartPlacing(_currentlyPlacingObjectID);
        }

        void IState.Deactivate()
        {
            _currentlyPlacingObjectID = 0;
            _placementInteraction.StopPlacing();
        }

        void IState.DoUpdate()
        {
        }
    }
}
