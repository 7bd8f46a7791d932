// Stand-in for Unity's coroutines: IEnumerator stepping with yield null, WaitForSeconds (scaled time),
// WaitForEndOfFrame, nested IEnumerators, Coroutines, AsyncOperations and CustomYieldInstructions (WWW).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each started coroutine in one list until it ends, throws or is stopped; the host's
    /// frame calls ResumeAfterUpdate and then ResumeAtEndOfFrame, and each coroutine whose wait is
    /// over is stepped through its stack of nested enumerators until it yields its next wait.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Waits while keepWaiting is true; it is stepped as a nested IEnumerator, as in Unity.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        // What it waits for: null (the next frame), WaitForSeconds, WaitForEndOfFrame, Coroutine or AsyncOperation.
        internal object m_Wait;
        internal float m_ResumeTime;
        internal int m_YieldFrame;
        internal bool m_EndOfFramePhase;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static bool s_InEndOfFrame;

        internal static void Reset()
        {
            s_Running.Clear();
            s_InEndOfFrame = false;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine();
            coroutine.m_Owner = owner;
            coroutine.m_Routine = routine;
            coroutine.m_Stack.Push(routine);
            s_Running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine coroutine)
        {
            if (coroutine != null && ReferenceEquals(coroutine.m_Owner, owner))
            {
                Finish(coroutine);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine coroutine in s_Running.ToArray())
            {
                if (ReferenceEquals(coroutine.m_Owner, owner) && coroutine.m_Routine == routine)
                {
                    Finish(coroutine);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_Running.ToArray())
            {
                if (ReferenceEquals(coroutine.m_Owner, owner))
                {
                    Finish(coroutine);
                }
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.m_Done = true;
            coroutine.m_Stack.Clear();
            s_Running.Remove(coroutine);
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Step(Coroutine coroutine)
        {
            while (!coroutine.m_Done)
            {
                if (coroutine.m_Stack.Count == 0)
                {
                    Finish(coroutine);
                    return;
                }
                IEnumerator top = coroutine.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    Finish(coroutine);
                    return;
                }
                if (coroutine.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    coroutine.m_Stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    coroutine.m_Stack.Push(nested);
                    continue;
                }
                Coroutine other = yielded as Coroutine;
                if (other != null && other.m_Done)
                {
                    continue;
                }
                AsyncOperation operation = yielded as AsyncOperation;
                if (operation != null && operation.isDone)
                {
                    continue;
                }
                WaitForSeconds seconds = yielded as WaitForSeconds;
                if (seconds != null)
                {
                    coroutine.m_ResumeTime = Time.time + seconds.m_Seconds;
                }
                coroutine.m_Wait = yielded;
                coroutine.m_YieldFrame = Time.s_FrameCount;
                coroutine.m_EndOfFramePhase = s_InEndOfFrame;
                return;
            }
        }

        private static bool Ready(Coroutine coroutine)
        {
            object wait = coroutine.m_Wait;
            if (wait is WaitForEndOfFrame)
            {
                return false;
            }
            if (coroutine.m_YieldFrame >= Time.s_FrameCount)
            {
                return false;
            }
            WaitForSeconds seconds = wait as WaitForSeconds;
            if (seconds != null)
            {
                return Time.time >= coroutine.m_ResumeTime;
            }
            Coroutine other = wait as Coroutine;
            if (other != null)
            {
                return other.m_Done;
            }
            AsyncOperation operation = wait as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            return true;
        }

        // After Update: resumes the coroutines whose wait is over.
        internal static void ResumeAfterUpdate()
        {
            foreach (Coroutine coroutine in s_Running.ToArray())
            {
                if (!coroutine.m_Done && Ready(coroutine))
                {
                    coroutine.m_Wait = null;
                    Step(coroutine);
                }
            }
        }

        // At the end of the frame: resumes the coroutines that wait for it.
        internal static void ResumeAtEndOfFrame()
        {
            s_InEndOfFrame = true;
            try
            {
                foreach (Coroutine coroutine in s_Running.ToArray())
                {
                    if (!coroutine.m_Done && coroutine.m_Wait is WaitForEndOfFrame
                        && !(coroutine.m_EndOfFramePhase && coroutine.m_YieldFrame == Time.s_FrameCount))
                    {
                        coroutine.m_Wait = null;
                        Step(coroutine);
                    }
                }
            }
            finally
            {
                s_InEndOfFrame = false;
            }
        }
    }
}
