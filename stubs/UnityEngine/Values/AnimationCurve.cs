// Stand-in for Unity's engine core (UnityEngine.CoreModule): AnimationCurve with Hermite interpolation between keys.
using System;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1,
    }

    [Serializable]
    public struct Keyframe
    {
        /// <summary>
        /// Unity's Keyframe also carries tangents and weights; this one has only time and value, so
        /// every segment eases with zero slope at both keys.
        /// </summary>
        public float time;
        public float value;
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        // Kept sorted by time, as Unity keeps them.
        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set
            {
                m_Keys = (Keyframe[])value.Clone();
                Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public WrapMode postWrapMode { get; set; }

        // No key gives 0; one key its value. Before the first key it clamps; after the last postWrapMode applies (Loop and
        // PingPong repeat, the rest clamp).
        public float Evaluate(float time)
        {
            Keyframe[] keys = m_Keys;
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (keys.Length == 1)
            {
                return keys[0].value;
            }

            float start = keys[0].time;
            float end = keys[keys.Length - 1].time;
            if (time < start)
            {
                time = start;
            }
            else if (time > end)
            {
                time = Wrap(time, start, end, postWrapMode);
            }

            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe from = keys[i];
                Keyframe to = keys[i + 1];
                if (time <= to.time)
                {
                    return Hermite(from, to, time);
                }
            }
            return keys[keys.Length - 1].value;
        }

        private static float Wrap(float time, float start, float end, WrapMode mode)
        {
            float length = end - start;
            if (length <= 0f)
            {
                return start;
            }
            if (mode == WrapMode.Loop)
            {
                return start + (time - start) % length;
            }
            if (mode == WrapMode.PingPong)
            {
                float offset = (time - start) % (2f * length);
                return start + (offset > length ? 2f * length - offset : offset);
            }
            return end;
        }

        // Hermite interpolation with flat tangents.
        private static float Hermite(Keyframe from, Keyframe to, float time)
        {
            float span = to.time - from.time;
            if (span <= 0f)
            {
                return to.value;
            }
            float t = (time - from.time) / span;
            return from.value + (to.value - from.value) * t * t * (3f - 2f * t);
        }
    }
}
