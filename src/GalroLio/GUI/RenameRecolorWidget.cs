/*
 * Edits an entity's name and color: it watches the entity's name state, and its color state if it
 * has one, and shows whatever arrives. Edits are not applied locally but passed to the rename and
 * recolor callbacks, and the widget reflects the result when the watched state next updates. Focus
 * changes in the name field are reported to the panel so it can start and end text input.
 */
using System;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    public class RenameRecolorWidget : MonoBehaviour
    {
        [SerializeField]
        private UITheme _theme;

        [SerializeField]
        private GUIInputField _nameInputField;
        [SerializeField]
        private GUIButtonColoring _colorButton;
        
        private Action<string> _renameCallback;
        private Action<byte> _recolorCallback;

        private GUIPanel _panel;
        private InitializationFlag _initFlag;
        private byte _currentColorID;

        public void Initialize(GUIPanel panel, uint entityID, SessionManager session, Action<string> renameCallback, Action<byte> recolorCallback)
        {
            // The flag is set only at the end, so a second call returns here without adding
            // listeners again.
            if(_initFlag)
            {
                return; 
            }

            _panel = panel;
            _renameCallback = renameCallback;
            _recolorCallback = recolorCallback;
            // Hidden until SetColor first runs, so entities without color state never show the
            // button.
            _colorButton.gameObject.SetActive(false);

            // Deselect and submit both send the current text to the rename callback.
            _nameInputField.onDeselect.AddListener(SubmitRenaming);
            _nameInputField.onSelect.AddListener(StartRenaming);
            _nameInputField.onSubmit.AddListener(SubmitRenaming);
            _nameInputField.onEndEdit.AddListener((string text) => 
            {
                _panel.EndTextInput();
            });

            PanelStateWatcher.WatchUpdates(_panel, entityID, session.StateSync, OnNameUpdated, StateType.Name);
            if(session.StateSync.HasObjectState(entityID, StateType.ColorStateType))
            {
                PanelStateWatcher.WatchUpdates(_panel, entityID, session.StateSync, OnColorUpdated, StateType.ColorStateType);
                _colorButton.OnColorChanged.AddListener(SubmitRecoloring);
            }

            _initFlag.Set();
        }

        private void OnNameUpdated(uint entity, FlatBuffers.ByteBuffer nameStateBuf)
        {
            // The buffer holds a FlatBuffers NameState; its name is localized before display.
            engineflats.NameState state = engineflats.NameState.GetRootAsNameState(nameStateBuf);
            SetName(state.Name);
        }

        private void OnColorUpdated(uint entity, FlatBuffers.ByteBuffer colorStateBuf)
        {
            engineflats.ColorState state = engineflats.ColorState.GetRootAsColorState(colorStateBuf);
            SetColor(state.Color);
        }

        public void SetName(string currentName)
        {
            _nameInputField.text = currentName.LocalizeAndParse();
        }

        public void SetColor(byte currentColorID)
        {
            _currentColorID = currentColorID;
            _colorButton.gameObject.SetActive(true);
            _colorButton.SetColor(_theme.GetBuildableColorFromID(currentColorID));
        }

        private void StartRenaming(string currentName)
        {
            _panel.StartTextInput();
            // The caret is moved one frame later through ExecutionDelayer rather than now.
            ExecutionDelayer.Instance.ExecuteNextFrame(SetCaretToEnd);
        }

        private void SetCaretToEnd()
        {
            _nameInputField.MoveTextEnd(false);
        }

        private void SubmitRenaming(string name)
        {
            _renameCallback(name);
        }

        private void SubmitRecoloring()
        {
            // Cycles to the next theme color and wraps, so with 4 colors ID 3 gives 0;
            // _currentColorID keeps its value until the new color state arrives through
            // OnColorUpdated.
            byte colorID = (byte)((_currentColorID+1) % _theme.BuildableColors.Length);
            _recolorCallback(colorID);
        }
    }
}
