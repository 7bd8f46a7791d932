// Stand-in for Advanced Coroutines (AdvancedCoroutines): routines stepped by a hidden manager object on the frame loop, bound to a GameObject or standalone.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AdvancedCoroutines
{
    public class Routine
    {
        internal readonly IEnumerator m_Enumerator;
        internal readonly GameObject m_Owner;
        internal readonly bool m_Standalone;
        internal Wait m_Wait;
        internal bool m_Stopped;
        internal float m_StartedAt;

        internal Routine(IEnumerator enumerator, GameObject owner, bool standalone)
        {
            m_Enumerator = enumerator;
            m_Owner = owner;
            m_Standalone = standalone;
        }
    }

    public class Wait
    {
        public enum WaitType
        {
            Seconds,
            NextFrame,
            Frames,
            FixedUpdate,
        }

        internal readonly WaitType m_Type;
        internal float m_Seconds;

        public Wait(float seconds)
        {
            m_Type = WaitType.Seconds;
            m_Seconds = seconds;
        }

        // NextFrame and Frames resume in the next frame; so does FixedUpdate, as there is no physics step between frames.
        public Wait(WaitType type)
        {
            m_Type = type;
        }
    }

    public static class CoroutineManager
    {
        private static readonly List<Routine> s_Routines = new List<Routine>();
        private static CoroutineManagerComponent s_Component;

        // Runs to its first yield now; stops when the GameObject is destroyed.
        public static Routine StartCoroutine(IEnumerator enumerator, GameObject gameObject)
        {
            return Start(new Routine(enumerator, gameObject, false));
        }

        public static Routine StartStandaloneCoroutine(IEnumerator enumerator)
        {
            return Start(new Routine(enumerator, null, true));
        }

        public static void StopCoroutine(Routine routine)
        {
            routine.m_Stopped = true;
        }

        public static void StopAllCoroutines(GameObject gameObject)
        {
            foreach (Routine routine in s_Routines)
            {
                if (!routine.m_Standalone && ReferenceEquals(routine.m_Owner, gameObject))
                {
                    routine.m_Stopped = true;
                }
            }
        }

        private static Routine Start(Routine routine)
        {
            if (s_Component == null)
            {
                GameObject host = new GameObject("[AdvancedCoroutines]");
                host.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(host);
                s_Component = host.AddComponent<CoroutineManagerComponent>();
            }
            s_Routines.Add(routine);
            routine.m_StartedAt = Time.unscaledTime;
            MoveNext(routine);
            return routine;
        }

        private static void MoveNext(Routine routine)
        {
            if (routine.m_Stopped || (!routine.m_Standalone && routine.m_Owner == null))
            {
                routine.m_Stopped = true;
                return;
            }
            if (!routine.m_Enumerator.MoveNext())
            {
                routine.m_Stopped = true;
                return;
            }
            routine.m_Wait = routine.m_Enumerator.Current as Wait;
        }

        // A routine started earlier in this frame goes on in the next one.
        internal static void Update(float deltaTime)
        {
            foreach (Routine routine in s_Routines.ToArray())
            {
                if (routine.m_Stopped || routine.m_StartedAt == Time.unscaledTime)
                {
                    continue;
                }
                Wait wait = routine.m_Wait;
                if (wait != null && wait.m_Type == Wait.WaitType.Seconds)
                {
                    wait.m_Seconds -= deltaTime;
                    if (wait.m_Seconds > 0f)
                    {
                        continue;
                    }
                }
                MoveNext(routine);
            }
            s_Routines.RemoveAll(routine => routine.m_Stopped);
        }
    }

    internal sealed class CoroutineManagerComponent : MonoBehaviour
    {
        private void Update()
        {
            CoroutineManager.Update(Time.deltaTime);
        }
    }
}
