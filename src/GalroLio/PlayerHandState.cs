/*
 * Publishes the hand slot with a change event that only the holder of the paired Updater can
 * raise. The private constructor forces creation through Create, which hands back the Updater, so
 * readers can subscribe and read Slot while the creator alone announces changes after mutating it.
 */
namespace GalroLio
{
    /// <summary>
    /// The InventorySlotData of the player's hand.
    /// </summary>
    public class PlayerHandState
    {
        public delegate void HandStateChange(PlayerHandState state);

        public event HandStateChange OnChange;

        public readonly InventorySlotData Slot;

        private PlayerHandState()
        {
            Slot = new InventorySlotData();
        }

        private void FireChangeEvent()
        {
            // Skipped when nobody has subscribed.
            if (OnChange != null)
            {
                OnChange(this);
            }
        }

        public struct Updater
        {
            private readonly PlayerHandState _state;

            private Updater(PlayerHandState state)
            {
                _state = state;
            }

            public void FireChangeEvent()
            {
                _state.FireChangeEvent();
            }

            public static PlayerHandState CreateHandState(out Updater updater)
            {
                var res = new PlayerHandState();
                updater = new Updater(res);
                return res;
            }
        }

        public static PlayerHandState Create(out Updater updater)
        {
            return Updater.CreateHandState(out updater);
        }
    }
}
