/*
 * Owns the player's hand state and feeds it from synchronized state. Once the player data is
 * available, it hands Backend.States.ProcessSingle a callback for the player's PlayerHandState.
 * Each buffer passed to that callback is decoded into the slot, and the change event is then
 * raised through the private updater.
 */
using FlatBuffers;

namespace GalroLio
{
    public class PlayerHandStateWatcher
    {
        public readonly PlayerHandState Hand;

        private readonly StateSynchronizer _stateSync;
        private readonly PlayerHandState.Updater _updater;
        
        public PlayerHandStateWatcher(StateSynchronizer stateSync, Utilities.Future<PlayerData> playerData)
        {
            Hand = PlayerHandState.Create(out _updater);
            _stateSync = stateSync;
            playerData.WhenAvailable(InstallUpdateCallback);
        }

        private void InstallUpdateCallback(PlayerData player)
        {
            Backend.States.ProcessSingle(_stateSync, StateType.PlayerHandState, player.ID, UpdateHandState);
        }

        private void UpdateHandState(uint entity, ByteBuffer buffer)
        {
            var state = engineflats.PlayerHandState.GetRootAsPlayerHandState(buffer);
            var slot = state.Slot.Value;
            Hand.Slot.FromFlat(slot);
            _updater.FireChangeEvent();
        }
    }
}
