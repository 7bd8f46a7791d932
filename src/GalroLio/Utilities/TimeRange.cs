/*
 * Describes a time span that starts at StartTime and lasts Duration, with both ends inclusive for
 * IsInRange. Outside that span, only one of the strict below and above checks holds. The elapsed
 * and remaining helpers clamp into [0, Duration]. For start 2 and duration 3, t=4 gives 2 passed
 * and 1 remaining, and t=10 gives 3 and 0.
 */
using UnityEngine;

namespace GalroLio.Utilities
{
    public struct TimeRange
    {
        public readonly float StartTime;
        public readonly float Duration;

        public TimeRange(float startTime, float duration)
        {
            StartTime = startTime;
            Duration = duration;
        }

        public float EndTime => StartTime + Duration;

        public bool IsInRange(float t)
        {
            return t >= StartTime && t <= EndTime;
        }

        public bool IsBelowRange(float t)
        {
            return t < StartTime;
        }

        public bool IsAboveRange(float t)
        {
            return t > EndTime;
        }

        public float TimeRemaining(float t)
        {
            return Mathf.Clamp(EndTime - t, 0, Duration);
        }

        public float TimePassed(float t)
        {
            return Mathf.Clamp(t - StartTime, 0, Duration);
        }
    }
}
