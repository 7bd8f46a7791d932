using DarkTonic.MasterAudio;

namespace GalroLio
{
    public class PlayerHandSlotSounds : IState
    {
        private readonly PlayerHandState _handState;
        private bool _isActive;
        
        public PlayerHandSlotSounds(PlayerHandState handState)
        {
            _handState = handState;
            _handState.OnChange += HandStateChanged;
        }

        private void HandStateChanged(PlayerHandState state)
        {
            // Inventory bar call states -- each new state triggers everything here, only play when active (ex: moving around the map, crafting does not play these sounds)
            if (_isActive)
            {
                if (state.Slot.IsEmpty)
                {
                    MasterAudio.PlaySoundAndForget("UI_Items_Drop");
                }
                else
                {
                    MasterAudio.PlaySoundAndForget("UI_Items_Drag");
                }
            }
        }

        void IState.Activate()
        {
            _isActive = true;
        }

        void IState.Deactivate()
        {
            _isActive = false;
        }

        void IState.DoUpdate()
        {
        }
    }
}
