// Stand-in for Unity's player: sets the paths, registers the backend stand-in, loads scene 0, runs frames until
// Application.Quit and takes the lines of standard input as the keyboard and the mouse.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PlayerStandIn
{
    public static class Player
    {
        private const float FrameTime = 1f / 60f;

        private static readonly ConcurrentQueue<string> s_Lines = new ConcurrentQueue<string>();

        // The UI object the pointer is over, and the one a drag's button went down on while it is held, and that button.
        private static GameObject s_Over;
        private static GameObject s_Pressed;
        private static PointerEventData.InputButton s_PressedButton;

        public static int Main()
        {
            string root = FindRepositoryRoot();
            if (root == null)
            {
                Console.Error.WriteLine("Player: no folder holding Assembly-CSharp.csproj above " + AppContext.BaseDirectory + " or " + Directory.GetCurrentDirectory());
                return 1;
            }
            EngineHost.DataPath = Path.Combine(root, "game", "Data");
            EngineHost.PersistentDataPath = Path.Combine(root, "game", "UserData");
            BackendStandIn.Backend.Register(Path.Combine(EngineHost.PersistentDataPath, "backend"));
            Scenes.Install();

            Thread keyboard = new Thread(ReadKeyboard);
            keyboard.IsBackground = true;
            keyboard.Start();

            EngineHost.LoadScene(0);
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan frameLength = TimeSpan.FromSeconds(FrameTime);
            TimeSpan next = TimeSpan.Zero;
            bool typedLastFrame = false;
            while (!EngineHost.QuitRequested)
            {
                // A line every other frame, so that Return goes up between two lines.
                typedLastFrame = !typedLastFrame && TypeLine();
                EngineHost.RunFrame(FrameTime);
                next += frameLength;
                TimeSpan wait = next - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
                else
                {
                    next = clock.Elapsed;
                }
            }
            return 0;
        }

        // The folder holding Assembly-CSharp.csproj, above the executable or else above the current folder.
        private static string FindRepositoryRoot()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
                {
                    if (File.Exists(Path.Combine(folder.FullName, "Assembly-CSharp.csproj")))
                    {
                        return folder.FullName;
                    }
                }
            }
            return null;
        }

        private static void ReadKeyboard()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                s_Lines.Enqueue(line);
            }
        }

        // The next line: "<Key>" presses that key (a KeyCode name, for the keys a line can't type: Escape, F1, ...),
        // "<Key down>" holds it down until "<Key up>";
        // ">path" clicks the active object whose hierarchy path ends with path, as the pointer would; "?" lists
        // what can be clicked; "@x,z" moves the mouse over the world point (x, 0, z) (see Point). Any other line goes
        // into the focused input field, if one is, and Return is pressed for one frame.
        private static bool TypeLine()
        {
            string line;
            if (!s_Lines.TryDequeue(out line))
            {
                return false;
            }
            // As in Unity, a script's exception is logged and the player goes on with the next frame.
            try
            {
                Type(line);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            return true;
        }

        public static void Type(string line)
        {
            KeyCode key;
            string[] keyWords = line.Length > 2 && line.StartsWith("<") && line.EndsWith(">") ? line.Substring(1, line.Length - 2).Split(' ') : new string[0];
            if (keyWords.Length > 0 && Enum.TryParse(keyWords[0], true, out key))
            {
                if (keyWords.Length == 1)
                {
                    EngineHost.PressKey(key);
                    return;
                }
                if (keyWords.Length == 2 && (keyWords[1] == "down" || keyWords[1] == "up"))
                {
                    EngineHost.HoldKey(key, keyWords[1] == "down");
                    return;
                }
            }
            if (line.StartsWith(">"))
            {
                Click(line.Substring(1).Trim());
                return;
            }
            if (line.StartsWith("@"))
            {
                Point(line.Substring(1).Trim());
                return;
            }
            if (line == "?")
            {
                List<string> paths = Clickables().ConvertAll(clickable => PathOf(clickable.transform));
                for (int i = 0; i < paths.Count; i++)
                {
                    // Objects of the same path are told apart by their place in the hierarchy.
                    int same = paths.FindAll(path => path == paths[i]).Count;
                    Console.WriteLine("Player: >" + paths[i] + (same > 1 ? "#" + (paths.GetRange(0, i + 1).FindAll(path => path == paths[i]).Count) : ""));
                }
                return;
            }
            EventSystem eventSystem = EventSystem.current;
            GameObject selected = eventSystem == null ? null : eventSystem.currentSelectedGameObject;
            TMP_InputField field = selected == null ? null : selected.GetComponent<TMP_InputField>();
            if (field != null && field.isFocused)
            {
                field.text = line;
            }
            EngineHost.PressKey(KeyCode.Return);
        }

        // "path[#n] [x,y] [press|move|release] [right|middle]": the first or the n-th object whose path ends with path (an
        // object that takes no click, such as the product designer's grid, where no clickable one has that path). The
        // mouse moves over it, to the point x,y of its rect (fractions of its width and height from the lower left
        // corner; its centre if not given), and there clicks or drags (with the left button unless named).
        private static void Click(string path)
        {
            string[] words = { "left", "right", "middle", "press", "move", "release" };
            int space = path.LastIndexOf(' ');
            int word = space < 0 ? -1 : Array.IndexOf(words, path.Substring(space + 1));
            int button = 0;
            if (word >= 0)
            {
                path = path.Substring(0, space);
                space = path.LastIndexOf(' ');
            }
            if (word >= 0 && word < 3)
            {
                // A button, after a drag's action or alone.
                button = word;
                word = space < 0 ? -1 : Array.IndexOf(words, path.Substring(space + 1));
                if (word >= 3)
                {
                    path = path.Substring(0, space);
                    space = path.LastIndexOf(' ');
                }
            }
            string[] point = space < 0 ? new string[0] : path.Substring(space + 1).Split(',');
            float x;
            float y;
            if (point.Length == 2 && float.TryParse(point[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(point[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                path = path.Substring(0, space);
            }
            else
            {
                x = 0.5f;
                y = 0.5f;
            }
            int hash = path.LastIndexOf('#');
            int nth;
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out nth))
            {
                path = path.Substring(0, hash);
            }
            else
            {
                nth = 1;
            }
            GameObject target = Find(Clickables().ConvertAll(clickable => clickable.gameObject), path, nth)
                ?? Find(new List<RectTransform>(UnityEngine.Object.FindObjectsOfType<RectTransform>()).ConvertAll(rect => rect.gameObject), path, nth);
            if (target == null)
            {
                Console.WriteLine("Player: nothing to click at " + path + " (\"?\" lists what can be clicked)");
                if (word == 5)
                {
                    // A button goes up wherever the pointer is: the drag pressed ends there, with no drop.
                    Drag(null, "release", new PointerEventData(EventSystem.current) { position = Input.mousePosition, button = (PointerEventData.InputButton)button });
                }
                return;
            }
            // On an overlay canvas a world point is a screen point; the GraphicRaycaster above the object finds it there.
            RectTransform rectTransform = target.transform as RectTransform;
            Rect rect = rectTransform == null ? default(Rect) : rectTransform.rect;
            Vector3 screen = rectTransform == null ? Input.mousePosition : rectTransform.TransformPoint(new Vector3(rect.xMin + rect.width * x, rect.yMin + rect.height * y, 0f));
            screen.z = 0f;
            EngineHost.MovePointer(screen, target);
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            pointer.position = screen;
            pointer.button = (PointerEventData.InputButton)button;
            if (word >= 3)
            {
                Console.WriteLine("Player: " + words[word] + (button > 0 ? " " + words[button] : "") + " " + PathOf(target.transform));
                Drag(target, words[word], pointer);
                return;
            }
            // As the input module: the press selects what can be selected there (an input field gets focus), the
            // release clicks, in its frame, after the press's frame has seen the UI there.
            Console.WriteLine("Player: click " + (button > 0 ? words[button] + " " : "") + PathOf(target.transform));
            EngineHost.PressMouseButton((int)pointer.button);
            EngineHost.ReleaseMouseButton((int)pointer.button, () => Send<IPointerClickHandler>(target, handler => handler.OnPointerClick(pointer)));
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(target.GetComponent<ISelectHandler>() != null ? target : null);
            }
        }

        private static GameObject Find(List<GameObject> objects, string path, int nth)
        {
            foreach (GameObject candidate in objects)
            {
                string candidatePath = PathOf(candidate.transform);
                if ((candidatePath == path || candidatePath.EndsWith("/" + path)) && --nth == 0)
                {
                    return candidate;
                }
            }
            return null;
        }

        // A button dragging over the UI, as the input module sends it: the pointer leaves what it was over and enters
        // the target (and their parents up to the one they share); a press of the pointer's button goes down on the
        // target and begins to drag it; while pressed a move drags; a release goes up, drops on the target (none where
        // the path matched nothing) and ends the drag where it went down, with the pressed button.
        private static void Drag(GameObject target, string action, PointerEventData pointer)
        {
            if (s_Pressed != null && action != "press")
            {
                pointer.button = s_PressedButton;
            }
            if (target != null && target != s_Over)
            {
                for (Transform left = s_Over == null ? null : s_Over.transform; left != null && !target.transform.IsChildOf(left); left = left.parent)
                {
                    Send<IPointerExitHandler>(left.gameObject, handler => handler.OnPointerExit(pointer));
                }
                for (Transform entered = target.transform; entered != null && (s_Over == null || !s_Over.transform.IsChildOf(entered)); entered = entered.parent)
                {
                    Send<IPointerEnterHandler>(entered.gameObject, handler => handler.OnPointerEnter(pointer));
                }
                s_Over = target;
            }
            if (action == "press")
            {
                EngineHost.PressMouseButton((int)pointer.button);
                s_Pressed = target;
                s_PressedButton = pointer.button;
                Send<IPointerDownHandler>(target, handler => handler.OnPointerDown(pointer));
                Send<IBeginDragHandler>(target, handler => handler.OnBeginDrag(pointer));
            }
            else if (s_Pressed != null)
            {
                Send<IDragHandler>(s_Pressed, handler => handler.OnDrag(pointer));
            }
            if (action == "release")
            {
                EngineHost.ReleaseMouseButton((int)pointer.button);
                if (s_Pressed != null)
                {
                    Send<IPointerUpHandler>(s_Pressed, handler => handler.OnPointerUp(pointer));
                    if (target != null)
                    {
                        Send<IDropHandler>(target, handler => handler.OnDrop(pointer));
                    }
                    Send<IEndDragHandler>(s_Pressed, handler => handler.OnEndDrag(pointer));
                    s_Pressed = null;
                }
            }
        }

        private static void Send<T>(GameObject target, Action<T> send)
        {
            foreach (T handler in target.GetComponents<T>())
            {
                // As in Unity, a disabled behaviour gets no event.
                if (handler is Behaviour && !((Behaviour)(object)handler).isActiveAndEnabled)
                {
                    continue;
                }
                try
                {
                    send(handler);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        // "x,z [click|press|release] [left|right|middle]": the mouse moves to where the camera in use shows the world
        // point (x, 0, z), and there clicks (the button goes down, and up in the next frame), presses (goes down and
        // is held) or releases the button (left unless named).
        private static void Point(string spec)
        {
            string[] words = spec.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string[] coordinates = words.Length > 0 ? words[0].Split(',') : new string[0];
            string action = words.Length > 1 ? words[1] : null;
            int button = words.Length > 2 ? Array.IndexOf(new[] { "left", "right", "middle" }, words[2]) : 0;
            float x = 0f;
            float z = 0f;
            if (coordinates.Length != 2 || words.Length > 3 || button < 0 || (action != null && action != "click" && action != "press" && action != "release")
                || !float.TryParse(coordinates[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                || !float.TryParse(coordinates[1], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
            {
                Console.WriteLine("Player: \"@x,z\" moves the mouse over the world point (x, 0, z); then \"click\", \"press\" or \"release\" the left button, or add \"right\" or \"middle\"");
                return;
            }
            string point = "(" + x.ToString(CultureInfo.InvariantCulture) + ", 0, " + z.ToString(CultureInfo.InvariantCulture) + ")";
            Camera camera = CameraInUse();
            Vector3 screen = camera == null ? Vector3.zero : camera.WorldToScreenPoint(new Vector3(x, 0f, z));
            if (camera == null || screen.z <= 0f || screen.x < 0f || screen.x >= Screen.width || screen.y < 0f || screen.y >= Screen.height)
            {
                Console.WriteLine("Player: " + point + " is not on the screen");
                return;
            }
            screen.z = 0f;
            EngineHost.MovePointer(screen);
            if (action == "click" || action == "press")
            {
                EngineHost.PressMouseButton(button);
            }
            if (action == "click" || action == "release")
            {
                EngineHost.ReleaseMouseButton(button);
            }
            RaycastHit hit;
            string over = Physics.Raycast(camera.ScreenPointToRay(screen), out hit) ? ", over " + PathOf(hit.transform) : "";
            Console.WriteLine("Player: mouse " + (action ?? "at") + (words.Length > 2 ? " " + words[2] : "") + " " + point + over);
        }

        // The enabled camera whose physics raycaster the event system asks (the game's or the campaign map's), else
        // the main camera.
        private static Camera CameraInUse()
        {
            foreach (PhysicsRaycaster raycaster in UnityEngine.Object.FindObjectsOfType<PhysicsRaycaster>())
            {
                Camera camera = raycaster.GetComponent<Camera>();
                if (raycaster.isActiveAndEnabled && camera != null && camera.isActiveAndEnabled)
                {
                    return camera;
                }
            }
            return Camera.main;
        }

        // The active and enabled behaviours that take a pointer click or can be selected, one per object.
        private static List<MonoBehaviour> Clickables()
        {
            List<MonoBehaviour> clickables = new List<MonoBehaviour>();
            List<GameObject> seen = new List<GameObject>();
            foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                if ((behaviour is IPointerClickHandler || behaviour is ISelectHandler) && behaviour.isActiveAndEnabled && !seen.Contains(behaviour.gameObject))
                {
                    seen.Add(behaviour.gameObject);
                    clickables.Add(behaviour);
                }
            }
            return clickables;
        }

        private static string PathOf(Transform transform)
        {
            return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }
    }
}
