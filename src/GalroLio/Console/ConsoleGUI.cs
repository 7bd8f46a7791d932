/*
 * Drives the in-game developer console UI: it shows and hides the command and log panels, passes
 * keys read in Update on to ConsoleLogic, and adds output lines to a scrolling list whose color
 * comes from the message type. Initialize must run before anything else. It wires up the child
 * panels, the output list and the logic, and stores the static instance that the static Output,
 * log and coroutine helpers forward to; until then those helpers do nothing. While open, the
 * console registers itself as the always-on-top input receiver and swallows every input action and
 * state. While a waited coroutine runs, a blocked state, read from the indicator object, stops
 * typed input.
 */
using GalroLio.GUI;
using GalroLio.LuaScripting;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.Console
{
    public sealed class ConsoleGUI : MonoBehaviour, IInputReceiver
    {
        /// <summary>
        /// Key that opens and closes the console; Update checks it every frame, even while input is
        /// blocked.
        /// </summary>
        public KeyCode ActivationKey;

        [SerializeField]
        private TMP_InputField _input;

        /// <summary>
        /// The active state of this object is the only record of whether input is blocked;
        /// _isBlocked reads it back.
        /// </summary>
        [SerializeField]
        private GameObject _blockedIndicator;

        [Header("Console Output Elements")]
        [SerializeField]
        private GUILongScrollList _outputList;

        [SerializeField]
        private ConsoleOutputLineView _outputLineItemPrefab;

        [SerializeField]
        private FPSCounter _fpsCounter;

        [Header("Image Display")]
        [SerializeField]
        private RawImage _imageDisplay;

        private __ConsoleLogPanel _logPanel;

        private GameObject _consolePanel;

        private GameObject _resizer;

        private ConsoleLogic _logic;

        private InputHandler _inputHandler;

        private ConsoleListOutput _consoleListOut;

        /// <summary>
        /// Set by Initialize; every static helper checks it and does nothing while it is null.
        /// </summary>
        private static ConsoleGUI _instance;

        private bool _initialized;

        /// <summary>
        /// 0 shows the command panel and any other value the log panel; the value survives closing,
        /// so reopening restores the last choice.
        /// </summary>
        private int _activePanel;

        private bool _isBlocked
        {
            get { return _blockedIndicator.activeSelf; }
        }
        public ConsoleListOutput ListOut { get { return _consoleListOut; } }

        public void Initialize(InputHandler input, LuaScriptEnvironment luaEnv)
        {
            // Repeated calls are ignored, so the first caller's input handler and Lua environment
            // stay in use.
            if (!_initialized)
            {
                _inputHandler = input;

                _consoleListOut = new ConsoleListOutput();

                // Relies on child order: child 0 is the command panel and child 2 the resizer,
                // whose active state stands for whether the console is open.
                _consolePanel = transform.GetChild(0).gameObject;

                _logPanel = GetComponentInChildren<__ConsoleLogPanel>(true);
                _logPanel.Initialize();

                _resizer = transform.GetChild(2).gameObject;

                _outputList.Initialize<ConsoleOutputLineView, ConsoleOutputLineModel>(_outputLineItemPrefab);

                // ConsoleLogic also registers this object in Lua as console, so scripts can reach
                // it under both console and consoleGUI.
                _logic = new ConsoleLogic(this, luaEnv);

                // Make the console available from lua scripts
                luaEnv["consoleGUI"] = this;

                _instance = this;
                _initialized = true;
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(ActivationKey))
            {
                ToggleConsole();
            }

            // Enter, Tab and the history keys are ignored while input is blocked or while the log
            // panel is showing instead of the command panel.
            if (!_isBlocked && _consolePanel.activeSelf)
            {
                if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                {
                    InputString(_input.text);
                }

                if (Input.GetKeyDown(KeyCode.Tab))
                {
                    TabPressed();
                }

                // History browsing needs the input field focused; Up moves to older entries and
                // Down to newer ones, as traced in ConsoleLogic.CycleCommands.
                if (_input.isFocused)
                {
                    if (Input.GetKeyDown(KeyCode.UpArrow))
                    {
                        _logic.CycleCommands(true);
                    }

                    if (Input.GetKeyDown(KeyCode.DownArrow))
                    {
                        _logic.CycleCommands(false);
                    }
                }
            }
        }

        public void ToggleConsole()
        {
            // The resizer's state decides open or closed; all three panels are switched together,
            // then ShowPanel hides whichever of the command and log panels is not the active one.
            bool toggle = !_resizer.activeSelf;
            _resizer.SetActive(toggle);
            _consolePanel.SetActive(toggle);
            _logPanel.gameObject.SetActive(toggle);
            if (!toggle)
            {
                // Closing also hides any picture shown by DisplayTexture.
                _imageDisplay.gameObject.SetActive(false);
            }

            if (_resizer.activeSelf)
            {
                ShowPanel(_activePanel);
            }

            if (_consolePanel.activeSelf)
            {
                _input.ActivateInputField();
            }

            // While open, the console is the always-on-top receiver, so other input receivers get
            // nothing until it closes.
            if (_resizer.activeSelf)
            {
                _inputHandler.SetAlwaysOnTopReceiver(this);
            }
            else
            {
                _inputHandler.ClearAlwaysOnTopReceiver();
            }
        }

        /// <summary>
        /// Index 0 shows the command panel and hides the log panel; any other index does the
        /// reverse.
        /// </summary>
        private void ShowPanel(int index)
        {
            _activePanel = index;
            _consolePanel.SetActive(_activePanel == 0);
            _logPanel.gameObject.SetActive(_activePanel != 0);
        }

        public void ToggleLog(bool toggle)
        {
            ShowPanel(toggle ? 1 : 0);
        }

        /// <summary>
        /// Any object is converted with ToString; a null object, or a call made before Initialize,
        /// is dropped.
        /// </summary>
        public static void Output(object output, ConsoleMsgType type = ConsoleMsgType.Log)
        {
            if (_instance != null && output != null)
            {
                _instance.OutputString(output.ToString(), type);
            }
        }

        /// <summary>
        /// Splits on each newline character separately and writes every piece to the log panel, not
        /// to the command output list.
        /// </summary>
        public static void StdLog(string logText)
        {
            if (_instance != null && logText != null)
            {
                var lines = logText.Split(System.Environment.NewLine.ToCharArray());
                for (int i = 0; i < lines.Length; i++)
                {
                    _instance._logPanel.WriteLine(lines[i]);
                }
            }
        }

        /// <summary>
        /// Follows the same path as StdLog, so every piece ends up in the log panel.
        /// </summary>
        public static void ConsoleLog(string logText)
        {
            if (_instance != null && logText != null)
            {
                var lines = logText.Split(System.Environment.NewLine.ToCharArray());
                for (int i = 0; i < lines.Length; i++)
                {
                    _instance._logPanel.WriteLine(lines[i]);
                }
            }
        }

        public static void ErrLog(string logText)
        {
            if (_instance != null && logText != null)
            {
                var lines = logText.Split(System.Environment.NewLine.ToCharArray());
                for (int i = 0; i < lines.Length; i++)
                {
                    _instance._logPanel.WriteLine(lines[i]);
                }
            }
        }

        public static void Clear()
        {
            if (_instance != null)
            {
                _instance.ClearScreen();
            }
        }

        /// <summary>
        /// Lets code without its own MonoBehaviour run a coroutine on the console object; nothing
        /// runs before Initialize.
        /// </summary>
        public static void StartCoroutineViaUI(IEnumerator coroutine)
        {
            if (_instance != null)
            {
                _instance.StartCoroutine(coroutine);
            }
        }

        /// <summary>
        /// Runs the coroutine with console input blocked until it finishes; see WaitForCoroutineCR.
        /// </summary>
        public static void WaitForCoroutine(IEnumerator coroutine)
        {
            if (_instance != null)
            {
                _instance.WaitForCoroutineInternal(coroutine);
            }
        }

        public void OutputString(string output, ConsoleMsgType type = ConsoleMsgType.Log)
        {
            // Null or empty text adds no line at all.
            if (output != null && output.Length > 0)
            {
                // "\r\n" comes first in the separator list so that a CRLF pair counts as one
                // break; e.g. "a\r\nb" gives two lines, not three.
                var lines = output.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                for (int i = 0; i < lines.Length; i++)
                {
                    // The message type's numeric value is used as the color index that the line
                    // view looks up in its color array.
                    uint index = (uint)type;
                    AddNewLine(index, lines[i]);
                }
            }
        }

        private void AddNewLine(uint colorIndex, string text)
        {
            _outputList.Add(new ConsoleOutputLineModel().WithColorIndex(colorIndex).WithText(text));
            // The scroll position is set to 1 after every single line that is added.
            _outputList.SetNormalizedScrollPos(1);
        }

        public void ClearScreen()
        {
            _outputList.Clear();
        }

        public void FetchCommands()
        {
            _logic.FetchCommands();
        }

        public void InputString(string input)
        {
            // The logic echoes the input, runs it and stores it in history; only then is the field
            // cleared and refocused for the next command.
            _logic.ProcessInput(input);

            _input.text = string.Empty;
            _input.ActivateInputField();
        }

        public void ExecuteBatchFile(string filePath)
        {
            // The path is relative to the folder above Application.dataPath; e.g. "cmds.txt"
            // resolves to dataPath/../cmds.txt.
            string absolutePath = string.Format("{0}/../{1}", Application.dataPath, filePath);
            if (File.Exists(absolutePath))
            {
                string[] allLines = File.ReadAllLines(absolutePath);
                // Each line goes through InputString exactly as if typed, so it is echoed,
                // executed and stored in the history buffer.
                foreach(string line in allLines)
                {
                    this.InputString(line);
                }
            }
            else
            {
                this.OutputString(string.Format("File does not exist: '{0}'", absolutePath), ConsoleMsgType.Error);
            }
        }

        public void ChangeCurrentInput(string newInputString)
        {
            _input.text = newInputString;
            // The caret move waits until the end of the frame, after the new text is in place, so
            // the caret lands after the last character.
            StartCoroutine(InputJumpToEnd());
        }

        private IEnumerator InputJumpToEnd()
        {
            yield return new WaitForEndOfFrame();
            _input.caretPosition = _input.text.Length;
        }

        public void TabPressed()
        {
            _logic.TabCommands(_input.text);
        }

        public void OnPointerDown(UnityEngine.EventSystems.BaseEventData bed)
        {
            _input.ActivateInputField();
        }

        /// <summary>
        /// The input field is hidden while blocked and refocused when unblocked; Update ignores
        /// Enter, Tab and the arrows for as long as the indicator is active.
        /// </summary>
        public void SetBlocked(bool blocked)
        {
            _blockedIndicator.SetActive(blocked);
            _input.gameObject.SetActive(!blocked);
            if (!blocked)
            {
                _input.ActivateInputField();
            }
        }

        public void ToggleFPSCounter()
        {
            _fpsCounter.gameObject.SetActive(!_fpsCounter.gameObject.activeSelf);
        }

        private void WaitForCoroutineInternal(IEnumerator coroutine)
        {
            StartCoroutine(WaitForCoroutineCR(coroutine));
        }

        /// <summary>
        /// Yielding the inner enumerator makes Unity run it to completion before input is
        /// unblocked.
        /// </summary>
        private IEnumerator WaitForCoroutineCR(IEnumerator coroutine)
        {
            SetBlocked(true);
            yield return coroutine;
            SetBlocked(false);
        }

        public void DisplayTexture(Texture2D t)
        {
            // SetNativeSize shows the texture at its own pixel size.
            _imageDisplay.gameObject.SetActive(true);
            _imageDisplay.texture = t;
            _imageDisplay.SetNativeSize();
        }

        /// <summary>
        /// Copies only the sprite's region of its texture into a new Texture2D, so the sprite alone
        /// is shown rather than the whole source texture; GetPixels needs that source texture to be
        /// readable.
        /// </summary>
        public void DisplaySprite(Sprite s)
        {
            Texture2D newText;
            Rect r = s.rect;
            {
            
                newText = new Texture2D((int)s.textureRect.width, (int)s.textureRect.height);
                Color[] pixels = s.texture.GetPixels((int)s.textureRect.x, (int)s.textureRect.y, (int)s.textureRect.width, (int)s.textureRect.height);
                newText.SetPixels(pixels);
                newText.Apply();

                DisplayTexture(newText);
            }
        }

        /// <summary>
        /// Returning true for every action keeps input from reaching receivers below the console.
        /// </summary>
        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            // Block all inputs
            return true;
        }

        void IInputReceiver.HandleStateChange(InputStateData state)
        { }

        /// <summary>
        /// Throws when the console is closed and another receiver overshadows it.
        /// </summary>
        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason)
        {
            if (!_resizer.activeSelf && reason == FocusLostReason.OverShadowed)
            {
                throw new System.Exception("ConsoleUI should always be on top.");
            }
        }
        void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
        { }

        bool IInputReceiver.BlocksState(InputState state)
        {
            // Block all states
            return true;
        }

        /// <summary>
        /// Removes the console from the input handler only if it is currently open.
        /// </summary>
        public void CleanUp()
        {
            if (_resizer.activeSelf)
            {
                _inputHandler.PopReceiver(this);
            }
        }

        /// <summary>
        /// Waits in scaled game time, since WaitForSeconds follows Time.timeScale.
        /// </summary>
        public IEnumerator Wait_CR(float durationInSeconds)
        {
            yield return new WaitForSeconds(durationInSeconds);
        }
    }
}
