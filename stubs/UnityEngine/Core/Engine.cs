// Stand-in for Unity's player loop: calls the messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy, OnApplicationQuit) by reflection in Unity's order, [ScriptOrder(n)] first, and
// destroys objects at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        // Behaviours with messages that have woken and are not destroyed, in the order they woke.
        private static readonly List<MonoBehaviour> s_Live = new List<MonoBehaviour>();
        private static MonoBehaviour[] s_Sorted;
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static int s_SuspendCount;
        private static readonly List<GameObject> s_Pending = new List<GameObject>();
        private static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static void Reset()
        {
            s_Live.Clear();
            s_Sorted = null;
            s_DestroyQueue.Clear();
            s_SuspendCount = 0;
            s_Pending.Clear();
        }

        // The int of a [ScriptOrder(n)] attribute (a class of the game, found by name), else 0; the EventSystem at
        // -1000, where a new Unity project's script execution order puts it.
        internal static int OrderOf(Type type)
        {
            int order;
            if (s_Order.TryGetValue(type, out order))
            {
                return order;
            }
            order = type == typeof(EventSystems.EventSystem) ? -1000 : 0;
            foreach (object attribute in type.GetCustomAttributes(true))
            {
                Type attributeType = attribute.GetType();
                if (attributeType.Name == "ScriptOrder")
                {
                    FieldInfo field = attributeType.GetField("order");
                    if (field != null)
                    {
                        order = Convert.ToInt32(field.GetValue(attribute));
                    }
                    break;
                }
            }
            s_Order[type] = order;
            return order;
        }

        // The most derived method of that name and signature, public or not, declared below MonoBehaviour.
        private static MethodInfo FindMessage(Type type, string name, Type[] parameters)
        {
            Dictionary<string, MethodInfo> messages;
            if (!s_Messages.TryGetValue(type, out messages))
            {
                messages = new Dictionary<string, MethodInfo>();
                s_Messages[type] = messages;
            }
            MethodInfo method;
            if (messages.TryGetValue(name, out method))
            {
                return method;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (method != null)
                {
                    break;
                }
            }
            messages[name] = method;
            return method;
        }

        // Calls the message if the behaviour has it; an exception is logged, as Unity does, and the caller goes on.
        internal static object Send(Component component, string name, params object[] arguments)
        {
            if (!(component is MonoBehaviour))
            {
                return null;
            }
            Type[] parameters = arguments.Length == 0 ? Type.EmptyTypes : new[] { arguments[0].GetType() };
            MethodInfo method = FindMessage(component.GetType(), name, parameters);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(component, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Suspend()
        {
            s_SuspendCount++;
        }

        internal static void Resume()
        {
            s_SuspendCount--;
            if (s_SuspendCount == 0 && s_Pending.Count > 0)
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject gameObject in s_Pending)
                {
                    GameObject root = gameObject.transform.root.m_GameObject;
                    if (!roots.Contains(root))
                    {
                        roots.Add(root);
                    }
                }
                s_Pending.Clear();
                Refresh(roots.ToArray());
            }
        }

        internal static void Refresh(GameObject gameObject)
        {
            if (s_SuspendCount > 0)
            {
                s_Pending.Add(gameObject);
                return;
            }
            Refresh(new[] { gameObject });
        }

        private static bool IsLive(GameObject gameObject)
        {
            return !gameObject.m_Destroyed && gameObject.activeInHierarchy && gameObject.transform.root.m_GameObject.m_Scene != null;
        }

        // Brings the behaviours of these objects and their children in line with whether they are active:
        // OnDisable where they went inactive, then Awake and OnEnable (in script order) where they became active.
        private static void Refresh(GameObject[] gameObjects)
        {
            List<Behaviour> toDisable = new List<Behaviour>();
            List<Component> toEnable = new List<Component>();
            HashSet<GameObject> seen = new HashSet<GameObject>();
            foreach (GameObject gameObject in gameObjects)
            {
                if (!gameObject.m_Destroyed)
                {
                    Collect(gameObject.transform, seen, toDisable, toEnable);
                }
            }
            foreach (Behaviour behaviour in toDisable)
            {
                if (behaviour.m_OnEnableCalled && !(IsLive(behaviour.m_GameObject) && behaviour.m_Enabled))
                {
                    behaviour.m_OnEnableCalled = false;
                    MonoBehaviour mono = behaviour as MonoBehaviour;
                    if ((object)mono != null && !IsLive(behaviour.m_GameObject))
                    {
                        Coroutines.StopAll(mono);
                    }
                    Send(behaviour, "OnDisable");
                }
            }
            if (toEnable.Count == 0)
            {
                return;
            }
            List<KeyValuePair<int, Component>> ordered = new List<KeyValuePair<int, Component>>();
            foreach (Component component in toEnable)
            {
                ordered.Add(new KeyValuePair<int, Component>(OrderOf(component.GetType()), component));
            }
            // Stable: equal orders keep hierarchy order.
            Component[] sorted = new Component[ordered.Count];
            int index = 0;
            foreach (KeyValuePair<int, Component> pair in StableSort(ordered))
            {
                sorted[index++] = pair.Value;
            }
            foreach (Component component in sorted)
            {
                if (component.m_Destroyed || !IsLive(component.m_GameObject))
                {
                    continue;
                }
                if (!component.m_Awoken)
                {
                    component.m_Awoken = true;
                    MonoBehaviour mono = component as MonoBehaviour;
                    if ((object)mono != null)
                    {
                        s_Live.Add(mono);
                        s_Sorted = null;
                    }
                    Send(component, "Awake");
                }
                Behaviour behaviour = component as Behaviour;
                if ((object)behaviour != null && behaviour.m_Enabled && !behaviour.m_OnEnableCalled && !behaviour.m_Destroyed && IsLive(behaviour.m_GameObject))
                {
                    behaviour.m_OnEnableCalled = true;
                    Send(behaviour, "OnEnable");
                }
            }
        }

        private static IEnumerable<KeyValuePair<int, Component>> StableSort(List<KeyValuePair<int, Component>> items)
        {
            return System.Linq.Enumerable.OrderBy(items, pair => pair.Key);
        }

        private static void Collect(Transform transform, HashSet<GameObject> seen, List<Behaviour> toDisable, List<Component> toEnable)
        {
            GameObject gameObject = transform.m_GameObject;
            if (!seen.Add(gameObject))
            {
                return;
            }
            bool live = IsLive(gameObject);
            foreach (Component component in gameObject.m_Components)
            {
                if (component.m_Destroyed)
                {
                    continue;
                }
                Behaviour behaviour = component as Behaviour;
                if ((object)behaviour != null && behaviour.m_OnEnableCalled && !(live && behaviour.m_Enabled))
                {
                    toDisable.Add(behaviour);
                }
                if (live && (!component.m_Awoken || ((object)behaviour != null && behaviour.m_Enabled && !behaviour.m_OnEnableCalled)))
                {
                    toEnable.Add(component);
                }
            }
            foreach (Transform child in transform.m_Children.ToArray())
            {
                Collect(child, seen, toDisable, toEnable);
            }
        }

        // The live behaviours, [ScriptOrder] first, then in the order they woke.
        private static MonoBehaviour[] Sorted()
        {
            // Behaviours of equal order always run here in the order they woke, while Unity leaves
            // the order among scripts of equal execution order undefined.
            if (s_Sorted == null)
            {
                s_Live.RemoveAll(b => b.m_Destroyed);
                s_Sorted = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(s_Live, b => OrderOf(b.GetType())));
            }
            return s_Sorted;
        }

        // Start, once, for each enabled behaviour before its first Update; again for ones woken by a Start.
        internal static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour behaviour in Sorted())
                {
                    if (behaviour.m_Started || !behaviour.m_OnEnableCalled || behaviour.m_Destroyed)
                    {
                        continue;
                    }
                    behaviour.m_Started = true;
                    any = true;
                    IEnumerator routine = Send(behaviour, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        Coroutines.Start(behaviour, routine);
                    }
                }
            }
        }

        internal static void SendToStarted(string message)
        {
            foreach (MonoBehaviour behaviour in Sorted())
            {
                if (behaviour.m_Started && behaviour.m_OnEnableCalled && !behaviour.m_Destroyed)
                {
                    Send(behaviour, message);
                }
            }
        }

        internal static void SendToAll(string message, params object[] arguments)
        {
            foreach (MonoBehaviour behaviour in Sorted())
            {
                if (!behaviour.m_Destroyed && IsLive(behaviour.m_GameObject))
                {
                    Send(behaviour, message, arguments);
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed || obj.m_DestroyQueued)
            {
                return;
            }
            obj.m_DestroyQueued = true;
            s_DestroyQueue.Add(obj);
        }

        internal static void ProcessDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] queue = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in queue)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
            {
                return;
            }
            GameObject gameObject = obj as GameObject;
            Component component = obj as Component;
            if ((object)gameObject != null)
            {
                DestroyGameObject(gameObject);
            }
            else if ((object)component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + component.name + "'. Destroy the GameObject instead.");
                    return;
                }
                DisableAndDestroy(component);
                component.m_GameObject.m_Components.Remove(component);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject gameObject)
        {
            List<GameObject> all = new List<GameObject>();
            CollectTree(gameObject.transform, all);
            foreach (GameObject each in all)
            {
                foreach (Component component in each.m_Components.ToArray())
                {
                    Behaviour behaviour = component as Behaviour;
                    if ((object)behaviour != null && behaviour.m_OnEnableCalled && !behaviour.m_Destroyed)
                    {
                        behaviour.m_OnEnableCalled = false;
                        Send(behaviour, "OnDisable");
                    }
                }
            }
            foreach (GameObject each in all)
            {
                foreach (Component component in each.m_Components.ToArray())
                {
                    DisableAndDestroy(component);
                }
                each.m_Destroyed = true;
            }
            Transform transform = gameObject.transform;
            if ((object)transform.m_Parent != null)
            {
                transform.m_Parent.m_Children.Remove(transform);
            }
            else if (gameObject.m_Scene != null)
            {
                gameObject.m_Scene.RemoveRoot(gameObject);
            }
        }

        private static void CollectTree(Transform transform, List<GameObject> all)
        {
            all.Add(transform.m_GameObject);
            foreach (Transform child in transform.m_Children.ToArray())
            {
                CollectTree(child, all);
            }
        }

        private static void DisableAndDestroy(Component component)
        {
            if (component.m_Destroyed)
            {
                return;
            }
            Behaviour behaviour = component as Behaviour;
            if ((object)behaviour != null && behaviour.m_OnEnableCalled)
            {
                behaviour.m_OnEnableCalled = false;
                Send(behaviour, "OnDisable");
            }
            MonoBehaviour mono = component as MonoBehaviour;
            if ((object)mono != null)
            {
                Coroutines.StopAll(mono);
            }
            if (component.m_Awoken)
            {
                Send(component, "OnDestroy");
            }
            component.m_Destroyed = true;
            if ((object)mono != null)
            {
                s_Sorted = null;
            }
        }
    }
}
