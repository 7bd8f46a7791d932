/*
 * Tracks the open GUI windows and lets callers open, find and close them, while driving their
 * per-frame updates. Ordinary windows are keyed by a byte ID, and interaction windows are keyed by
 * the Transform they belong to, so each target has at most one. Both kinds are instantiated under
 * one MainWindowGroup and filled with a panel prefab through SetupPanel, which also forwards the
 * panel's text-input events to TextInputStart and TextInputEnd. A SpecialPosition slot holds one
 * window at a time, and opening into a taken slot closes the window already in it. Initialize must
 * run before any other call, because it creates the dictionaries and the group, and OnSessionEnded
 * tears everything down.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Linq.Expressions;
using Utilities;
using GalroLio.Assets;
namespace GalroLio.GUI
{
    public sealed class WindowManager : SessionManager.ISessionLifetime
    {
        private GUIElementsCollection _guiElements;
        private GameAssetDB _assetDB;
        private AssetCollection _assetCollection;

        /// <summary>
        /// One interaction window per target Transform; OpenInteractionWindow checks this key
        /// before creating a new one.
        /// </summary>
        private Dictionary<Transform, InteractionWindow> _interactionWindows;
        /// <summary>
        /// Open ordinary windows by ID; ID 0 is never stored here and means "pick a new ID" in
        /// OpenWindow.
        /// </summary>
        private Dictionary<byte, GUIWindow> _windows;
        /// <summary>
        /// The window currently occupying each special slot; entries may point at windows that were
        /// destroyed since, which IsSlotTaken treats as free.
        /// </summary>
        private Dictionary<SpecialPosition, ICloseableWindow> _windowSlots;
        /// <summary>
        /// IDs handed out by ReserveWindowID that have no window yet; both ID pickers skip them.
        /// </summary>
        private List<byte> _reservedIDs;
        private Camera _mainCamera;

        public enum SpecialPosition
        {
            None,
            DockedLeft,
            Center
        }

        /// <summary>
        /// Both delegates start as empty lambdas, so FireTextInputStart and FireTextInputEnd can
        /// invoke them without a null check.
        /// </summary>
        private Action _windowInputEndCB = () => { };
        private Action _windowInputStartCB = () => { };

        public event Action TextInputStart
        {
            add
            {
                _windowInputStartCB += value;
            }
            remove
            {
                _windowInputStartCB -= value;
            }
        }

        public event Action TextInputEnd
        {
            add
            {
                _windowInputEndCB += value;
            }
            remove
            {
                _windowInputEndCB -= value;
            }
        }

        /// <summary>
        /// Highest ID handed out or opened so far; OpenWindow(0) allocates above it.
        /// </summary>
        public byte LargestWindowID
        {
            get;
            private set;
        }

        public WindowGroup MainWindowGroup
        {
            get;
            private set;
        }

        public void Initialize(GUIElementsCollection guiElements, AssetCollection assetCollection, GameAssetDB assetDB, Camera mainCamera)
        {
            _mainCamera = mainCamera;
            _guiElements = guiElements;
            _assetDB = assetDB;
            _assetCollection = assetCollection;

            _interactionWindows = new Dictionary<Transform, InteractionWindow>();
            _windows = new Dictionary<byte, GUIWindow>();
            _windowSlots = new Dictionary<SpecialPosition, ICloseableWindow>();

            _reservedIDs = new List<byte>();

            // Starting at 1 means the first OpenWindow(0) pre-increments to ID 2.
            LargestWindowID = 1;
            MainWindowGroup = MonoBehaviour.Instantiate(guiElements.Generic.Get<WindowGroup>(0), Vector3.zero, Quaternion.identity);
            MainWindowGroup.Initialize();
        }

        /// <summary>
        /// Per frame, the group updates first, then every ordinary window, then every interaction
        /// window.
        /// </summary>
        public void DoUpdate()
        {
            MainWindowGroup.DoUpdate();

            foreach (var window in _windows.Values)
            {
                window.DoUpdate();
            }

            foreach (var interactionWindow in _interactionWindows.Values)
            {
                interactionWindow.DoUpdate();
            }
        }

        public void DoLateUpdate()
        {
            foreach (var interactionWindow in _interactionWindows.Values)
            {
                interactionWindow.DoLateUpdate();
            }
        }

        /// <summary>
        /// Scans upward from 1 for the lowest ID that is neither open nor reserved. For example,
        /// with windows 1 and 2 open and 3 reserved, it returns 4. Raising LargestWindowID makes
        /// later automatic IDs land above the reserved one.
        /// </summary>
        public byte ReserveWindowID()
        {
            byte freeID = 1;
            while (_windows.ContainsKey(freeID) || _reservedIDs.Contains(freeID)) freeID++;

            _reservedIDs.Add(freeID);
            LargestWindowID = (byte)Mathf.Max(LargestWindowID, freeID);

            return freeID;
        }

        public void ReleaseWindowID(byte id)
        {
            if (_reservedIDs.Contains(id))
                _reservedIDs.Remove(id);
        }

        public bool IsIdReserved(byte id)
        {
            return _reservedIDs.Contains(id);
        }

        /// <summary>
        /// Opens a window with an automatically chosen ID and discards the already-open flag.
        /// </summary>
        public byte OpenWindow(SpecialPosition positionSlot = SpecialPosition.None)
        {
            bool temp;
            return OpenWindow(0, out temp, positionSlot);
        }

        /// <summary>
        /// An id of 0 allocates a fresh ID, and any other id opens that exact ID or, if it is
        /// already open, makes that window blink and takes focus instead. It returns 0 when 255
        /// windows are open.
        /// </summary>
        public byte OpenWindow(byte id, out bool alreadyOpen, SpecialPosition positionSlot = SpecialPosition.None)
        {
            if (_windows.Count >= 255)
            {
                alreadyOpen = false;
                Debug.LogError("[WindowManager] OpenWindow: maximum window count reached!");
                return 0;
            }

            byte localID = id;
            if (id == 0) 
            {
                // Pre-increments, so a new ID is always above every ID handed out before.
                // LargestWindowID is a byte and wraps from 255 to 0, and the loop skips 0 and IDs
                // that are open or reserved.
                do
                {
                    localID = ++LargestWindowID;
                }
                while(localID == 0 || _windows.ContainsKey(localID) || _reservedIDs.Contains(localID));
            }
            else
            {
                // An explicit ID still raises LargestWindowID, so automatic IDs continue above it.
                LargestWindowID = LargestWindowID < id ? id : LargestWindowID;
            }

            if (!_windows.ContainsKey(localID))
            {
                alreadyOpen = false;

                var window = MonoBehaviour.Instantiate(_guiElements.Generic.Get<GUIWindow>(0),
                                                              MainWindowGroup.Rect);
                window.Initialize(Camera.main, MainWindowGroup, false, true, true, true);
                window.Rect.anchoredPosition = Vector2.zero;
                // The lambda captures localID, so a close removes the dictionary entry under the
                // ID the window was stored with.
                window.WindowClosed += (w) => OnWindowClosed(w, localID);

                _windows[localID] = window;

                if (positionSlot != SpecialPosition.None)
                {
                    // The window already in the slot is closed before the new one takes the slot.
                    if (IsSlotTaken(positionSlot))
                    {
                        _windowSlots[positionSlot].Close();
                    }

                    _windowSlots[positionSlot] = window;
                }
            }
            else
            {
                alreadyOpen = true;
                // This branch is only reached with a nonzero id, where localID equals id.
                var window = _windows[id];
                window.BlinkHint();
                MainWindowGroup.FocusOnChild(window.WinGroupChild);
            }

            return localID;
        }

        public void CloseWindow(byte id)
        {
            if (_windows.TryGetValue(id, out GUIWindow win))
            {
                win.Close();
            }
        }

        /// <summary>
        /// Takes the first remaining key each pass and removes it after closing, so the loop ends
        /// even when Close does not remove the entry itself. Interaction windows are closed
        /// afterwards.
        /// </summary>
        public void CloseAllWindows()
        {
            while (_windows.Keys.Count > 0)
            {
                var id = _windows.Keys.First();
                var window = _windows[_windows.Keys.First()];

                window.Close();
                _windows.Remove(id);
            }

            CloseAllInteractionWindows();
        }

        public void CloseAllInteractionWindows()
        {
            while (_interactionWindows.Keys.Count > 0)
            {
                var key = _interactionWindows.Keys.First();
                var transform = _interactionWindows[key];

                transform.Close();
                _interactionWindows.Remove(key);
            }
        }

        public GUIWindow GetWindow(byte id)
        {
            _windows.TryGetValue(id, out GUIWindow window);
            return window;
        }

        public InteractionWindow GetInteractionWindow(Transform transform)
        {
            _interactionWindows.TryGetValue(transform, out InteractionWindow transformWindow);
            return transformWindow;
        }

        /// <summary>
        /// Returns null when no window has this ID or when its panel is not a T.
        /// </summary>
        public T GetPanel<T>(byte id) where T : GUIPanel
        {
            if (_windows.ContainsKey(id))
            {
                return _windows[id].Panel as T;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Runs when an interaction window closes, and frees its target key so the same Transform
        /// can get a new window.
        /// </summary>
        private void OnInteractionPanelClosed(InteractionWindow panel)
        {
            if (panel == null) return;

            _interactionWindows.Remove(panel.Target);

            if (panel.gameObject != null)
                MonoBehaviour.Destroy(panel.gameObject);
        }

        /// <summary>
        /// Whether the slot holds a window that is still there; a destroyed one leaves it free.
        /// </summary>
        private bool IsSlotTaken(SpecialPosition positionSlot)
        {
            return _windowSlots.TryGetValue(positionSlot, out var slotWindow) && !(slotWindow is UnityEngine.Object slotObject && slotObject == null);
        }

        private void OnWindowClosed(GUIWindow window, byte id)
        {
            _windows.Remove(id);

            if (window != null)
            {
                UnityEngine.Object.Destroy(window.gameObject);
                // Unity destroys the object only at the end of the frame, so the hover refresh is
                // scheduled for the next frame, once the window is gone.
                GenericSingletonBehaviour<ExecutionDelayer>.Instance.ExecuteNextFrame(MouseEvents.ForceNextHoverUpdate);
            }
        }

        // interaction windows

        public void OpenInteractionWindow(Transform targetTransform, SpecialPosition positionSlot = SpecialPosition.None, bool worldSpace = true)
        {
            bool alreadyOpen;
            OpenInteractionWindow(targetTransform, worldSpace, Vector3.zero, Vector2.zero, out alreadyOpen, positionSlot);
        }

        /// <summary>
        /// With dontMoveWithTargetTransform left at true, the window is placed relative to the
        /// target once and then detached from it. The offsets only apply when the prefab has a
        /// GUIWorldPos component.
        /// </summary>
        public InteractionWindow OpenInteractionWindow(Transform targetTransform, bool worldSpace, Vector3 worldOffset, Vector2 screenOffset, out bool alreadyOpen, SpecialPosition positionSlot = SpecialPosition.None, bool dontMoveWithTargetTransform = true)
        {
            if (!_interactionWindows.ContainsKey(targetTransform))
            {
                alreadyOpen = false;
                var window = MonoBehaviour.Instantiate(_guiElements.Generic.Get<InteractionWindow>(0), MainWindowGroup.Rect);
                window.WindowClosed += OnInteractionPanelClosed;

                window.Initialize(_guiElements, _assetDB, MainWindowGroup, targetTransform, _mainCamera, worldSpace);

                GUIWorldPos worldPos = window.GetComponent<GUIWorldPos>();
                if (worldPos != null)
                {
                    worldPos.WorldOffset = worldOffset;
                    worldPos.ScreenOffset = screenOffset;
                }

                if (dontMoveWithTargetTransform)
                {
                    window.DetatchWindowPositionFromTarget(MainWindowGroup.Rect);
                }

                _interactionWindows[targetTransform] = window;

                if (positionSlot != SpecialPosition.None)
                {
                    if (IsSlotTaken(positionSlot))
                    {
                        _windowSlots[positionSlot].Close();
                    }

                    _windowSlots[positionSlot] = window;
                }

                return window;
            }
            else
            {
                alreadyOpen = true;
                _interactionWindows[targetTransform].BlinkHint();

                return _interactionWindows[targetTransform];
            }
        }

        public T OpenInteractionWindowWithPanel<T>(T panelPrefab, Transform worldTarget, out bool alreadyOpen, SpecialPosition positionSlot = SpecialPosition.None) where T : GUIPanel
        {
            return OpenInteractionWindowWithPanel(panelPrefab, worldTarget, Vector3.zero, Vector2.zero, out alreadyOpen, positionSlot);
        }

        public T OpenInteractionWindowWithPanel<T>(T panelPrefab, Transform targetTransform, Vector3 worldOffset, Vector2 screenOffset, out bool alreadyOpen, SpecialPosition positionSlot = SpecialPosition.None, bool worldSpace = true) where T : GUIPanel
        {
            // A panel is created only for a new window; for one already open, the existing panel
            // is returned, or null if it is not a T.
            var window = OpenInteractionWindow(targetTransform, worldSpace, worldOffset, screenOffset, out alreadyOpen, positionSlot);

            T panelInstance;
            if (!alreadyOpen)
            {
                panelInstance = SetupPanel(panelPrefab);
                window.SetContentPanel(panelInstance);
            }
            else
            {
                panelInstance = window.Panel as T;
            }
            
            return panelInstance;
        }


        // Normal Windows

        public T OpenWindowWithPanel<T>(T panelPrefab, SpecialPosition positionSlot = SpecialPosition.None) where T : GUIPanel
        {
            byte id;
            return OpenWindowWithPanel(0, panelPrefab, out id, positionSlot);
        }

        public T OpenWindowWithPanel<T>(T panelPrefab, out byte id, SpecialPosition positionSlot = SpecialPosition.None) where T : GUIPanel
        {
            return OpenWindowWithPanel(0, panelPrefab, out id, positionSlot);
        }

        public T OpenWindowWithPanel<T>(byte id, T panelPrefab, SpecialPosition positionSlot = SpecialPosition.None) where T : GUIPanel
        {
            byte actualId;
            return OpenWindowWithPanel(id, panelPrefab, out actualId, positionSlot);
        }

        /// <summary>
        /// An id of 0 picks a new ID, which is reported through actualId. The window title comes
        /// from the new panel's GetPanelName.
        /// </summary>
        public T OpenWindowWithPanel<T>(byte id, T panelPrefab, out byte actualId, SpecialPosition positionSlot = SpecialPosition.None) where T : GUIPanel
        {
            bool alreadyOpen;
            actualId = OpenWindow(id, out alreadyOpen, positionSlot);

            var window = _windows[actualId];

            if (!alreadyOpen)
            {
                var panel = SetupPanel(panelPrefab);
                window.SetPanelAsContent(panel);
                window.SetTitle(panel.GetPanelName());

                return panel;
            }
            else
            {
                return _windows[actualId].Panel as T;
            }
        }

        /// <summary>
        /// Subscribes the new panel's text-input events to this manager's relays before
        /// initializing it with the asset database and collection.
        /// </summary>
        private T SetupPanel<T>(T panelPrefab) where T : GUIPanel
        {
            var panelInstance = MonoBehaviour.Instantiate(panelPrefab, Vector3.zero, Quaternion.identity);
            panelInstance.TextInputEnd += FireTextInputEnd;
            panelInstance.TextInputStart += FireTextInputStart;

            panelInstance.Initialize(_assetDB, _assetCollection);

            return panelInstance;
        }

        private void FireTextInputEnd()
        {
            _windowInputEndCB.Invoke();
        }

        private void FireTextInputStart()
        {
            _windowInputStartCB.Invoke();
        }

        public void InitializeSessionLifetime(SessionManager session)
        {
            session.RegisterAtSession(this);
        }

        /// <summary>
        /// Closes all windows, including interaction windows, and then destroys the group that
        /// parented them.
        /// </summary>
        public void OnSessionEnded()
        {
            CloseAllWindows();
            if (MainWindowGroup != null)
            {
                UnityEngine.Object.Destroy(MainWindowGroup.gameObject);
            }
        }
    }
}
