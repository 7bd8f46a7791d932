using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// A labelled row choosing one item of a list, stepped through with a previous and a next
    /// button. Each item has a text and a value; SetSelection and SelectionChanged use the value.
    /// </summary>
    public class SettingSelection : MonoBehaviour
    {
        [SerializeField] private TMP_Text _label;
        [SerializeField] private TMP_Text _selectedText;
        [SerializeField] private LayoutElement _selectedTextLayout;
        [SerializeField] private Button _previousButton;
        [SerializeField] private Button _nextButton;

        private readonly List<string> _texts = new List<string>();
        private readonly List<int> _values = new List<int>();
        private int _selectedIndex;

        public event Action<int> SelectionChanged;

        private void Awake()
        {
            _previousButton.onClick.AddListener(() => Select(_selectedIndex - 1));
            _nextButton.onClick.AddListener(() => Select(_selectedIndex + 1));
        }

        /// <param name="label">Row label.</param>
        /// <param name="width">Width of the field showing the selected item.</param>
        public void Initialize(string label, int width)
        {
            _label.text = label;
            _selectedTextLayout.preferredWidth = width;
        }

        public void AddItem(string text, int value)
        {
            _texts.Add(text);
            _values.Add(value);
            ShowSelection(_selectedIndex);
        }

        public void Clear()
        {
            _texts.Clear();
            _values.Clear();
            _selectedIndex = 0;
            _selectedText.text = string.Empty;
        }

        /// <summary>
        /// Shows the item with this value without raising SelectionChanged.
        /// </summary>
        public void SetSelection(int value)
        {
            int index = _values.IndexOf(value);
            if (index >= 0)
            {
                ShowSelection(index);
            }
        }

        private void Select(int index)
        {
            if (index < 0 || index >= _values.Count || index == _selectedIndex)
            {
                return;
            }

            ShowSelection(index);
            SelectionChanged?.Invoke(_values[index]);
        }

        private void ShowSelection(int index)
        {
            _selectedIndex = index;
            _selectedText.text = _texts[index];
            _previousButton.interactable = index > 0;
            _nextButton.interactable = index < _texts.Count - 1;
        }
    }
}
