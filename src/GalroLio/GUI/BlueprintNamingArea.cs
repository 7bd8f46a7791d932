using System;
using engineflats;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The name field of the selected blueprint. A name can only be changed in the design phase;
    /// a finished edit with a different name is reported through NameChanged.
    /// </summary>
    public class BlueprintNamingArea : MonoBehaviour
    {
        [SerializeField] private TMP_InputField _nameInput = default;

        public event Action<string> NameChanged = _ => { };
        public event Action EditStarted = () => { };
        public event Action EditEnded = () => { };

        private string _currentName = string.Empty;

        public void Initialize()
        {
            _nameInput.onSelect.AddListener(text => EditStarted());
            _nameInput.onEndEdit.AddListener(OnEndEdit);
            Clear();
        }

        public void SetBlueprintModel(BlueprintModel model)
        {
            _currentName = model.Name;
            _nameInput.text = model.Name;
            _nameInput.interactable = model.Phase == BlueprintDefinitionPhase.DesignPhase;
        }

        public void Clear()
        {
            _currentName = string.Empty;
            _nameInput.text = string.Empty;
            _nameInput.interactable = false;
        }

        private void OnEndEdit(string text)
        {
            EditEnded();
            if (text != _currentName)
            {
                _currentName = text;
                NameChanged(text);
            }
        }
    }
}
