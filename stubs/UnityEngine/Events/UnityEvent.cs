// Stand-in for UnityEngine.Events: events whose runtime listeners are called in the order they were added, after the
// calls the asset holds (UnityEvent).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        protected void AddDelegate(Delegate listener)
        {
            if (listener != null)
            {
                _listeners.Add(listener);
            }
        }

        /// <summary>
        /// Removes only the first matching entry, so a listener added twice stays registered once;
        /// Unity's RemoveListener removes every matching call.
        /// </summary>
        protected void RemoveDelegate(Delegate listener)
        {
            _listeners.Remove(listener);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        protected Delegate[] Snapshot()
        {
            return _listeners.ToArray();
        }
    }

    // A call that an asset holds for an event: a method without parameters of an object; Instantiate points the target
    // at the clone's own object.
    [Serializable]
    internal sealed class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
        }

        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        /// <summary>
        /// Every call runs even when its target is a destroyed object, unlike Unity, which skips
        /// calls whose target object has been destroyed.
        /// </summary>
        public void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls)
            {
                ((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), call.m_Target, call.m_MethodName))();
            }
            foreach (Delegate listener in Snapshot())
            {
                ((UnityAction)listener)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate listener in Snapshot())
            {
                ((UnityAction<T0>)listener)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            AddDelegate(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate listener in Snapshot())
            {
                ((UnityAction<T0, T1>)listener)(arg0, arg1);
            }
        }
    }
}
