using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// A labelled on/off row.
    /// </summary>
    public class SettingToggle : MonoBehaviour
    {
        [SerializeField] private TMP_Text _label;
        [SerializeField] private GUIToggle _toggle;

        public event Action<bool> ValueChanged;

        public bool IsOn
        {
            get { return _toggle.isOn; }
            set { _toggle.isOn = value; }
        }

        private void Awake()
        {
            _toggle.onValueChanged.AddListener((isOn, reason) => ValueChanged?.Invoke(isOn));
        }

        public void Initialize(string label)
        {
            _label.text = label;
        }

        /// <summary>
        /// Lays the row out now rather than at the end of the frame.
        /// </summary>
        public void UpdateLayout()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
        }
    }
}
