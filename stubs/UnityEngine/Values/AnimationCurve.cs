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
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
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

        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        // No key gives 0; one key its value. Outside the keys the wrap modes apply (Loop and PingPong repeat, the rest clamp).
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
                time = Wrap(time, start, end, preWrapMode);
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
                float offset = (time - start) % length;
                return start + (offset < 0f ? offset + length : offset);
            }
            if (mode == WrapMode.PingPong)
            {
                float offset = (time - start) % (2f * length);
                if (offset < 0f)
                {
                    offset += 2f * length;
                }
                return start + (offset > length ? 2f * length - offset : offset);
            }
            return time < start ? start : end;
        }

        private static float Hermite(Keyframe from, Keyframe to, float time)
        {
            float span = to.time - from.time;
            if (span <= 0f)
            {
                return to.value;
            }
            if (float.IsInfinity(from.outTangent) || float.IsInfinity(to.inTangent))
            {
                return from.value;
            }
            float t = (time - from.time) / span;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * from.value + h10 * span * from.outTangent + h01 * to.value + h11 * span * to.inTangent;
        }
    }
}
