// Stand-in for Unity's UnityEngine.SceneManagement: scenes hold root objects; loading hands the scene to the host's
// scene builder (EngineHost.SceneBuilder) and wakes what it built.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        internal SceneData Data
        {
            get { return SceneRegistry.Find(m_Handle); }
        }

        public string name
        {
            get
            {
                SceneData data = Data;
                return data == null ? null : data.m_Name;
            }
        }

        public int buildIndex
        {
            get
            {
                SceneData data = Data;
                return data == null ? -1 : data.m_BuildIndex;
            }
        }

        public bool isLoaded
        {
            get
            {
                SceneData data = Data;
                return data != null && data.m_IsLoaded;
            }
        }

        public bool IsValid()
        {
            return Data != null;
        }

        /// <summary>
        /// An invalid scene yields an empty array here, while Unity throws an ArgumentException
        /// because the scene is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            SceneData data = Data;
            List<GameObject> roots = new List<GameObject>();
            if (data != null)
            {
                foreach (Transform root in data.m_RootTransforms)
                {
                    roots.Add(root.m_GameObject);
                }
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// A build index outside EngineHost.SceneNames is still queued, under an empty name, where
        /// Unity logs an error and returns null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return SceneRegistry.QueueLoad(sceneBuildIndex, SceneRegistry.NameOf(sceneBuildIndex), mode);
        }

        /// <summary>
        /// A name not in EngineHost.SceneNames is still queued, with build index -1, and builds a
        /// scene, where Unity logs an error and returns null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return SceneRegistry.QueueLoad(Array.IndexOf(EngineHost.SceneNames, sceneName), sceneName, mode);
        }

        /// <summary>
        /// Unloading the only loaded scene is queued and carried out here, which Unity refuses.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return SceneRegistry.QueueUnload(sceneName);
        }

        public static Scene GetSceneByName(string name)
        {
            SceneData data = SceneRegistry.FindLoaded(name);
            return new Scene(data == null ? 0 : data.m_Handle);
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null)
            {
                handler(scene, mode);
            }
        }

        internal static void ClearSceneLoaded()
        {
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        internal int m_StartFrame;
        internal Action m_Run;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public float progress
        {
            get { return m_Progress; }
        }

        // While false a scene load stops at progress 0.9, and later operations wait behind it.
        public bool allowSceneActivation { get; set; } = true;
    }

    internal sealed class SceneData
    {
        internal int m_Handle;
        internal string m_Name;
        internal int m_BuildIndex;
        internal bool m_IsLoaded;
        internal readonly List<Transform> m_RootTransforms = new List<Transform>();

        internal void AddRoot(GameObject gameObject)
        {
            gameObject.m_Scene = this;
            m_RootTransforms.Add(gameObject.transform);
        }

        internal void RemoveRoot(GameObject gameObject)
        {
            m_RootTransforms.Remove(gameObject.transform);
            gameObject.m_Scene = null;
        }
    }

    // The loaded scenes and the queue of scene loads and unloads.
    internal static class SceneRegistry
    {
        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<AsyncOperation> s_Queue = new List<AsyncOperation>();
        private static int s_NextHandle;
        private static SceneData s_Active;
        private static SceneData s_Building;
        private static SceneData s_DontDestroyOnLoad;

        static SceneRegistry()
        {
            Reset();
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Queue.Clear();
            s_NextHandle = 1;
            s_Building = null;
            s_DontDestroyOnLoad = NewScene("DontDestroyOnLoad", -1);
            s_DontDestroyOnLoad.m_IsLoaded = true;
            // The scene that objects made before any load go into.
            s_Active = NewScene("", -1);
            s_Active.m_IsLoaded = true;
            s_Loaded.Add(s_Active);
        }

        private static SceneData NewScene(string name, int buildIndex)
        {
            SceneData data = new SceneData();
            data.m_Handle = s_NextHandle++;
            data.m_Name = name;
            data.m_BuildIndex = buildIndex;
            return data;
        }

        internal static SceneData DontDestroyOnLoadScene
        {
            get { return s_DontDestroyOnLoad; }
        }

        internal static SceneData SceneForNewObjects
        {
            get { return s_Building ?? s_Active; }
        }

        internal static string NameOf(int buildIndex)
        {
            string[] names = EngineHost.SceneNames;
            return buildIndex >= 0 && buildIndex < names.Length ? names[buildIndex] : "";
        }

        internal static SceneData Find(int handle)
        {
            if (handle == s_DontDestroyOnLoad.m_Handle)
            {
                return s_DontDestroyOnLoad;
            }
            foreach (SceneData data in s_Loaded)
            {
                if (data.m_Handle == handle)
                {
                    return data;
                }
            }
            return null;
        }

        internal static SceneData FindLoaded(string name)
        {
            foreach (SceneData data in s_Loaded)
            {
                if (data.m_Name == name)
                {
                    return data;
                }
            }
            return null;
        }

        internal static void MoveRoot(GameObject root, SceneData scene)
        {
            root.m_Scene.RemoveRoot(root);
            scene.AddRoot(root);
        }

        // All scenes whose objects live: the loaded ones and DontDestroyOnLoad.
        internal static IEnumerable<SceneData> LiveScenes()
        {
            foreach (SceneData data in s_Loaded.ToArray())
            {
                yield return data;
            }
            yield return s_DontDestroyOnLoad;
        }

        // Components of the given type on active objects of the live scenes, in hierarchy order.
        internal static IEnumerable<Component> ActiveComponents(Type type)
        {
            List<Component> found = new List<Component>();
            foreach (SceneData data in LiveScenes())
            {
                foreach (Transform root in data.m_RootTransforms.ToArray())
                {
                    Collect(root, type, found);
                }
            }
            return found;
        }

        private static void Collect(Transform t, Type type, List<Component> found)
        {
            GameObject gameObject = t.m_GameObject;
            if (gameObject.m_Destroyed || !gameObject.m_ActiveSelf)
            {
                return;
            }
            foreach (Component component in gameObject.m_Components)
            {
                if (!component.m_Destroyed && type.IsInstanceOfType(component))
                {
                    found.Add(component);
                }
            }
            foreach (Transform child in t.m_Children)
            {
                Collect(child, type, found);
            }
        }

        internal static AsyncOperation QueueLoad(int buildIndex, string name, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            operation.m_StartFrame = Time.s_FrameCount;
            operation.m_Run = () => Load(buildIndex, name, mode);
            s_Queue.Add(operation);
            return operation;
        }

        internal static AsyncOperation QueueUnload(string name)
        {
            SceneData data = FindLoaded(name);
            if (data == null)
            {
                Debug.LogError("Scene to unload is invalid: " + name);
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            operation.m_StartFrame = Time.s_FrameCount;
            operation.m_Run = () => Unload(data);
            s_Queue.Add(operation);
            return operation;
        }

        // Once a frame: the first queued operation reaches 0.9 on the frame after it was asked for, and is
        // carried out when its activation is allowed; the ones behind it wait.
        internal static void ProcessQueue()
        {
            while (s_Queue.Count > 0)
            {
                AsyncOperation operation = s_Queue[0];
                if (operation.m_StartFrame >= Time.s_FrameCount)
                {
                    return;
                }
                operation.m_Progress = 0.9f;
                if (!operation.allowSceneActivation)
                {
                    return;
                }
                s_Queue.RemoveAt(0);
                operation.m_Run();
                operation.m_Progress = 1f;
                operation.m_IsDone = true;
            }
        }

        // Builds the scene: with Single the other loaded scenes go first; the host's builder fills the new one,
        // then what it built wakes (Awake, OnEnable in script order) and sceneLoaded is raised.
        internal static Scene Load(int buildIndex, string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Loaded.ToArray())
                {
                    Unload(old);
                }
            }
            SceneData data = NewScene(name, buildIndex);
            s_Loaded.Add(data);
            if (mode == LoadSceneMode.Single)
            {
                s_Active = data;
            }
            Scene scene = new Scene(data.m_Handle);
            SceneData previousBuilding = s_Building;
            s_Building = data;
            Engine.Suspend();
            try
            {
                if (EngineHost.SceneBuilder != null)
                {
                    EngineHost.SceneBuilder(scene);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building = previousBuilding;
                data.m_IsLoaded = true;
                Engine.Resume();
            }
            SceneManager.RaiseSceneLoaded(scene, mode);
            return scene;
        }

        private static void Unload(SceneData data)
        {
            foreach (Transform root in data.m_RootTransforms.ToArray())
            {
                Engine.DestroyNow(root.m_GameObject);
            }
            data.m_IsLoaded = false;
            s_Loaded.Remove(data);
            if (s_Active == data)
            {
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : NewScene("", -1);
            }
        }
    }
}
