/*
 * Keeps the interaction state machine in step with the player's hand. While active, each hand
 * change switches into object placement when the held object has an ObjectLook state, and back to
 * general otherwise. Activate subscribes and evaluates the current hand at once, so a slot already
 * held before activation is handled too. Deactivate unsubscribes but leaves the current
 * interaction state as it is.
 */
using DarkTonic.MasterAudio;
using FlatBuffers;

namespace GalroLio
{
    public class ObjectPlacementInteractionWatcher : IState
    {
        private readonly InteractionStateManager _interaction;
        private readonly StateSynchronizer _stateSync;
        private readonly PlayerHandState _playerHand;
        public ObjectPlacementInteractionWatcher(InteractionStateManager interaction, StateSynchronizer stateSync, PlayerHandState playerHand)
        {
            _interaction = interaction;
            _stateSync = stateSync;
            _playerHand = playerHand;
        }
        
        private void EnterPlacementState()
        {
            _interaction.Change(_interaction.ObjectPlacement);
        }

        private void LeavePlacementState()
        {
            _interaction.Change(_interaction.General);
        }

        private void HandSlotChanged(PlayerHandState state)
        {
            var slot = state.Slot;

            // Change to placement mode if hand slot is an object and that object has an ObjectLook state.
            if (slot.IsObject && _stateSync.HasObjectState(slot.ObjectID, StateType.ObjectLook))
            {
                _interaction.ObjectPlacement.SetObjectID(slot.ObjectID);
                EnterPlacementState();
                return;
            }
            else if (_interaction.States.Current == _interaction.ObjectPlacement)
            {
                _interaction.ObjectPlacement.SetObjectID(0u);
                LeavePlacementState();
                return;
            }
        }

        void IState.Activate()
        {
            _playerHand.OnChange += HandSlotChanged;
            HandSlotChanged(_playerHand);
        }

        void IState.Deactivate()
        {
            _playerHand.OnChange -= HandSlotChanged;
        }

        void IState.DoUpdate()
        {
        }
    }
}
