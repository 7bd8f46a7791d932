using FlatBuffers;

using engineflats;


namespace GalroLio.GUI
{
    /// <summary>
    /// Controller for the time display
    /// </summary>
    public class TimeDisplayController
    {
        /// <summary>
        /// GUI element
        /// </summary>
        private readonly TimeDisplay _timeDisplay;

        /// <summary>
        /// the time manager object
        /// </summary>
        private readonly GameTimeManager _timeManager;

        /// <summary>
        /// used to control fired event "day passed" on first time
        /// </summary>
        private bool _firstDayChangeAfterCreation = true;

        public TimeDisplayController(SessionManager session, GameTimeManager timeManager, TimeDisplay timeDisplay)
        {
            // The first game-time state handed to SetDay is marked as the creation one, so its
            // day-change flash is skipped.
            _firstDayChangeAfterCreation = true;
            _timeDisplay = timeDisplay;
            _timeManager = timeManager;
            session.StateSync.RegisterStateUpdateCallback(StateType.GameTime, OnGameTimeUpdate);

            // Replays the stored game-time state so the date shows before the first update
            // arrives.
            foreach (var kv in session.StateSync.GetStatesOfType(StateType.GameTime).States)
            {
                OnGameTimeUpdate(kv.Key, kv.Value);
                break; // only one item in collection
            }
        }

        /// <summary>
        /// Called by our parent UI component to update our GUI each frame
        /// </summary>
        public void DoUpdate()
        {
            // Runs every frame so the day fill moves smoothly between server updates of the day.
            _timeDisplay.SetDayTime(_timeManager.DayPassed);
        }

        /// <summary>
        /// called when a state for the game time update was received from the server, decode it and update information
        /// </summary>
        /// <param name="index"></param>
        /// <param name="bytes"></param>
        private void OnGameTimeUpdate(uint index, ByteBuffer bytes)
        {
            GameTimeState newState = GameTimeState.GetRootAsGameTimeState(bytes);

            _timeDisplay.SetDay(newState.Day, _firstDayChangeAfterCreation);
            // Cleared after the first call, so every later day change plays the flash effect.
            _firstDayChangeAfterCreation = false;
        }

    }
}
