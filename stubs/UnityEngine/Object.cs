// Stand-in for Unity's engine core (UnityEngine.CoreModule): the object model (objects, components, game objects).
// Messages, frames and destruction are run by Core/Engine.cs; transforms are in Core/Transform.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public string name
        {
            get
            {
                Component component = this as Component;
                return (object)component != null && (object)component.m_GameObject != null ? component.m_GameObject.m_Name : m_Name;
            }
            set
            {
                Component component = this as Component;
                if ((object)component != null && (object)component.m_GameObject != null)
                {
                    component.m_GameObject.m_Name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        public HideFlags hideFlags { get; set; }

        // Unity's fake null: a destroyed object equals null.
        private static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = (object)a == null;
            bool bNull = (object)b == null;
            if (aNull && bNull)
            {
                return true;
            }
            if (bNull)
            {
                return a.m_Destroyed;
            }
            if (aNull)
            {
                return b.m_Destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !CompareBaseObjects(exists, null);
        }

        public override bool Equals(object other)
        {
            Object otherObject = other as Object;
            if ((object)otherObject == null && other != null)
            {
                return false;
            }
            return CompareBaseObjects(this, otherObject);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, worldPositionStays, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, true, new Pose(position, rotation));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, new Pose(position, rotation));
        }

        // Destroyed at the end of the current frame; until then the object still compares unequal to null.
        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject gameObject = target as GameObject;
            Component component = target as Component;
            if ((object)component != null)
            {
                gameObject = component.m_GameObject;
            }
            if ((object)gameObject == null || gameObject.m_Destroyed)
            {
                return;
            }
            // Any object below a root moves its whole root hierarchy here without a message,
            // whereas Unity logs a warning that this only works for root objects.
            Transform root = gameObject.transform.root;
            if ((object)root.m_GameObject.m_Scene != null)
            {
                SceneRegistry.MoveRoot(root.m_GameObject, SceneRegistry.DontDestroyOnLoadScene);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Component component in SceneRegistry.ActiveComponents(type))
            {
                return component;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component component in SceneRegistry.ActiveComponents(typeof(T)))
            {
                found.Add((T)(Object)component);
            }
            return found.ToArray();
        }
    }

    internal struct Pose
    {
        public Vector3 position;
        public Quaternion rotation;

        public Pose(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        // Awake has been called (or, for components without messages, the object has been active once).
        internal bool m_Awoken;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            m_GameObject.GetComponentsInChildren<T>(results);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        // OnEnable has been called and OnDisable not since.
        internal bool m_OnEnableCalled;
        internal bool m_Started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if ((object)m_GameObject != null && !m_Destroyed)
                {
                    Engine.Refresh(m_GameObject);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_OnEnableCalled && !m_Destroyed; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine up to its first yield now; returns null (with an error) on an inactive object, as Unity does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, routine);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // No Awake or OnEnable runs on the new instance, unlike Unity, which calls both during
            // CreateInstance.
            ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            return instance;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        // The scene of a root object; null for a prefab asset, whose components get no messages.
        internal SceneData m_Scene;
        private string m_Tag = "Untagged";

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, SceneRegistry.SceneForNewObjects, false)
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, SceneRegistry.SceneForNewObjects, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            Engine.Suspend();
            try
            {
                foreach (Type type in components)
                {
                    AddComponent(type);
                }
            }
            finally
            {
                Engine.Resume();
            }
        }

        internal GameObject(string name, SceneData scene, bool rectTransform)
        {
            this.name = name;
            Transform transform = rectTransform ? new RectTransform() : new Transform();
            transform.m_GameObject = this;
            m_Components.Add(transform);
            if (scene != null)
            {
                scene.AddRoot(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any number is kept here; Unity accepts only layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any string is stored, unlike Unity, which throws when the tag is not defined in the
            // tag list.
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed)
            {
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return transform as RectTransform ?? Transform.ReplaceWithRectTransform(transform);
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add a component of type " + componentType.FullName);
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            Engine.Refresh(this);
            return component;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
            {
                if (!component.m_Destroyed && type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (!component.m_Destroyed && component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> results = new List<T>();
            CollectComponents(results);
            return results.ToArray();
        }

        private void CollectComponents<T>(List<T> results)
        {
            foreach (Component component in m_Components)
            {
                if (!component.m_Destroyed && component is T found)
                {
                    results.Add(found);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        // Searches this object, then its children depth first.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> results = new List<T>();
            CollectInChildren(transform, results, includeInactive, true);
            return results.Count > 0 ? results[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> results = new List<T>();
            CollectInChildren(transform, results, includeInactive, false);
            return results.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            CollectInChildren(transform, results, false, false);
        }

        private static bool CollectInChildren<T>(Transform t, List<T> results, bool includeInactive, bool firstOnly)
        {
            GameObject gameObject = t.m_GameObject;
            if (gameObject.m_Destroyed || (!includeInactive && !gameObject.activeInHierarchy))
            {
                return false;
            }
            gameObject.CollectComponents(results);
            if (firstOnly && results.Count > 0)
            {
                return true;
            }
            foreach (Transform child in t.m_Children.ToArray())
            {
                if (CollectInChildren(child, results, includeInactive, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        // Searches this object, then its parents; only active objects.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; (object)t != null; t = t.m_Parent)
            {
                if (t.m_GameObject.activeInHierarchy)
                {
                    T found = t.m_GameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }
    }
}
