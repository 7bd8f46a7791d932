using System;
using System.Collections.Generic;
using engineflats;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// handles game time information.
    /// </summary>
    public class GameTimeManager
    {
        public const int MONTH_LENGTH_IN_DAYS = 30;
        private readonly TimeManager _timeManager;
        private readonly StateSynchronizer _stateSync;
        
        /// <summary>
        /// gets fired when day number has changed.
        /// </summary>
        public event Action<uint> DayChanged;
        
        /// <summary>
        /// Month is derived from the current day, so it changes only when a state update changes
        /// the day.
        /// </summary>
        public uint Month => DayToMonth(_day);
        public uint Day => _day;
        
        /// <summary>
        /// represents the ratio of day already passed. will be between 0.0 and 1.0
        /// </summary>
        public float DayPassed => (_timeManager.AbsoluteTime - _dayStartTime) / DayDurationSeconds;

        /// <summary>
        /// gets the current day including the fraction of it that has passed so far.
        /// </summary>
        /// <remarks>
        /// equals <c>Day</c> + <c>DayPassed</c>.
        /// </remarks>
        public float DayPrecise => _day + DayPassed; 
        
        /// <summary>
        /// gets the game's day duration in real seconds.
        /// </summary>
        public float DayDurationSeconds { get; private set; }

        /// <summary>
        /// Start of the current day in the time manager's absolute time; DayPassed is measured from
        /// here.
        /// </summary>
        private float _dayStartTime;
        private uint _day;

        public GameTimeManager(TimeManager timeManager, StateSynchronizer stateSync)
        {
            _timeManager = timeManager;
            _stateSync = stateSync;

            _stateSync.RegisterStateUpdateCallback(StateType.GameTime, GameTimeStateChanged);
            AcquireTime();
        }
        
        /// <summary>
        /// Reads the first game time state held by the synchronizer and applies it, as if it had
        /// just arrived as an update.
        /// </summary>
        private void AcquireTime()
        {
            StateGroup stateGroup = _stateSync.GetStatesOfType(StateType.GameTime);
            if (stateGroup.States != null && stateGroup.States.Count > 0)
            {
                // Only the first entry is used; the loop breaks after it.
                foreach (KeyValuePair<uint, FlatBuffers.ByteBuffer> pair in stateGroup.States)
                {
                    GameTimeStateChanged(pair.Key, pair.Value);
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces day, day length and day start together, then raises DayChanged even when the
        /// day number is the same as before.
        /// </summary>
        private void GameTimeStateChanged(uint entityID, FlatBuffers.ByteBuffer byteBuf)
        {
            GameTimeState gameTimeState = GameTimeState.GetRootAsGameTimeState(byteBuf);
            this._day = gameTimeState.Day;
            this.DayDurationSeconds = gameTimeState.SecondsPerDay;
            this._dayStartTime = gameTimeState.DayStartTime;
            
            DayChanged?.Invoke(this._day);
        }

        /// <summary>
        /// calculate the month number by day number, where <see cref="MONTH_LENGTH_IN_DAYS"/> acts as the month's
        /// length.
        /// </summary>
        public uint DayToMonth(uint day)
        {
            // Integer day over a 30-day month, floored, so days 0 to 29 are month 0 and day 30
            // starts month 1.
            return (uint)Mathf.FloorToInt((float)day / MONTH_LENGTH_IN_DAYS);
        }
        
        public uint SecondsToDay(float seconds)
        {
            // Whole days elapsed for a span of seconds; with 120 seconds per day, 250 seconds
            // gives day 2.
            return (uint)Mathf.FloorToInt(seconds / DayDurationSeconds);
        }
        
        public uint SecondsToMonth(float seconds)
        {
            return DayToMonth(SecondsToDay(seconds));
        }
    }
}
