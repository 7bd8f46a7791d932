/*
 * Shows the held item's sprite as a pickup tooltip while this state is active and hides it
 * otherwise. It stays subscribed to hand changes from construction onward, and _isActive decides
 * what each change does.
 */
using UnityEngine;

namespace GalroLio
{
    public class PlayerHandSlotDisplay : IState
    {
        private readonly PlayerHandState _handState;
        private readonly SessionManager _session;
        private bool _isActive;

        public PlayerHandSlotDisplay(SessionManager session, PlayerHandState handState)
        {
            _session = session;
            _handState = handState;
            
            _handState.OnChange += HandStateChanged;
        }

        private void HandStateChanged(PlayerHandState state)
        {
            UpdateFromState(state);
        }

        private void UpdateFromState(PlayerHandState state)
        {
            if (_isActive && !state.Slot.IsEmpty)
            {
                Sprite icon;

                icon = InventorySlotHelper.GetSprite(state.Slot, _session);

                _session.Tooltips.ShowPickupSprite(icon);
            }
            else
            {
                _session.Tooltips.HidePickupSprite();
            }
        }

        void IState.Activate()
        {
            _isActive = true;
            // Refreshing on activation shows an item that was already held before the state became
            // active.
            UpdateFromState(_handState);
        }

        void IState.Deactivate()
        {
            _session.Tooltips.HidePickupSprite();
            
            _isActive = false;
        }

        void IState.DoUpdate()
        {
        }
    }
}
