// Stand-in only, not Unity's API: the host's handle on the engine stand-in, used by stubs/Player and the tests.
//   static void RunFrame(float deltaTime)           one frame: Time advances by deltaTime seconds (unscaled); keys
//                                                   pressed since the last frame go down; queued scene loads (Unity's
//                                                   EarlyUpdate), Start, Update, coroutines, LateUpdate, end-of-frame
//                                                   coroutines, destroys, and OnApplicationQuit (once) after
//                                                   Application.Quit.
//   static bool QuitRequested { get; }              Application.Quit was called; the player stops after that frame.
//   static Action<Scene> SceneBuilder               called by every scene load with the new, empty scene (name and
//                                                   buildIndex set); objects made during the call go into that scene
//                                                   and wake (Awake, OnEnable in script order) when it returns.
//   static string[] SceneNames                      scene names by build index (LoadSceneAsync by index or by name).
//   static Scene LoadScene(int buildIndex)          loads a scene now, replacing the loaded ones (the player's start).
//   static void PressKey(KeyCode key)               the key is down (GetKey, GetKeyDown) in the next frame and up
//                                                   (GetKeyUp) in the one after.
//   static void HoldKey(KeyCode key, bool held)     held: the key goes down in the next frame and GetKey stays true;
//                                                   let go: it goes up (GetKeyUp) in the next frame.
//   static void MovePointer(Vector3 screenPosition) the mouse moves there (Input.mousePosition, pixels from the lower
//                                                   left corner) ...
//   static void MovePointer(Vector3 screenPosition, GameObject over)
//                                                   ... over this UI object, which a GraphicRaycaster above it finds
//                                                   while the pointer stays there (the UI is not laid out) ...
//   static void PressMouseButton(int button)        ... and the button (0 left, 1 right, 2 middle) goes down and is
//   static void ReleaseMouseButton(int button[, Action then])
//                                                   held, or goes up: queued in the order asked, each frame takes the
//                                                   next move and at most one button change (then is done in the
//                                                   frame the button goes up, before Update, as the EventSystem's
//                                                   input module comes first).
//   static string DataPath                          Application.dataPath (streamingAssetsPath is DataPath/StreamingAssets).
//   static string PersistentDataPath                where PlayerPrefs keeps its file.
//   static GameObject BuildPrefab(params Type[] componentTypes)
//                                                   a prefab asset (in no scene; it gets no messages) carrying these
//                                                   components, its serialized fields filled by the prefab builder.
//   static void FillSerializedFields(GameObject gameObject)
//                                                   the prefab builder on an existing object's components (null fields).
//   static void AddPersistentCall(UnityEvent unityEvent, Object target, string methodName)
//                                                   a call the event's asset holds (as the inspector sets one): the
//                                                   target's method, called on Invoke before the runtime listeners.
//   static void Reset()                             destroys all objects and forgets all engine state (tests).
using System;
using System.IO;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static bool s_QuitSent;

        public static Action<Scene> SceneBuilder;

        public static string[] SceneNames = new string[0];

        public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Data");

        public static string PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");

        public static bool QuitRequested
        {
            get { return Application.s_QuitRequested; }
        }

        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            SceneRegistry.ProcessQueue();
            Engine.RunStarts();
            Input.SendRelease();
            Engine.SendToStarted("Update");
            Coroutines.ResumeAfterUpdate();
            Engine.RunStarts();
            Engine.SendToStarted("LateUpdate");
            Coroutines.ResumeAtEndOfFrame();
            Engine.ProcessDestroyQueue();
            if (Application.s_QuitRequested && !s_QuitSent)
            {
                s_QuitSent = true;
                Engine.SendToAll("OnApplicationQuit");
                PlayerPrefs.SaveIfLoaded();
            }
        }

        public static Scene LoadScene(int buildIndex)
        {
            return SceneRegistry.Load(buildIndex, SceneRegistry.NameOf(buildIndex), LoadSceneMode.Single);
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void HoldKey(KeyCode key, bool held)
        {
            Input.Hold(key, held);
        }

        public static void MovePointer(Vector3 screenPosition)
        {
            Input.MovePointer(screenPosition);
        }

        public static void MovePointer(Vector3 screenPosition, GameObject over)
        {
            UI.GraphicRaycaster.s_Over = over;
            UI.GraphicRaycaster.s_OverPosition = screenPosition;
            Input.MovePointer(screenPosition);
        }

        public static void PressMouseButton(int button)
        {
            Input.SetMouseButton(button, true);
        }

        public static void ReleaseMouseButton(int button, Action then = null)
        {
            Input.SetMouseButton(button, false, then);
        }

        public static GameObject BuildPrefab(params Type[] componentTypes)
        {
            return PrefabBuilder.Build(componentTypes);
        }

        public static void FillSerializedFields(GameObject gameObject)
        {
            PrefabBuilder.Fill(gameObject);
        }

        public static void AddPersistentCall(UnityEvent unityEvent, Object target, string methodName)
        {
            unityEvent.AddPersistentCall(target, methodName);
        }

        public static void Reset()
        {
            foreach (SceneData scene in SceneRegistry.LiveScenes())
            {
                foreach (Transform root in scene.m_RootTransforms.ToArray())
                {
                    Engine.DestroyNow(root.m_GameObject);
                }
            }
            SceneRegistry.Reset();
            Engine.Reset();
            Coroutines.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            SceneManager.ClearSceneLoaded();
            Application.s_QuitRequested = false;
            s_QuitSent = false;
            SceneBuilder = null;
            SceneNames = new string[0];
        }
    }
}
