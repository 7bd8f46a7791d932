using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// A labelled slider row with a value text. The slider moves in whole steps: a value v sits at
    /// step v * stepsPerUnit, and the text shows step * displayFactor, so volume 0.75 with 100
    /// steps per unit and factor 1 shows "75", and UI scale 0.9 with 10 steps per unit and factor
    /// 0.1 shows "0.9". The "is changing" events follow every move; the "changed" events fire once
    /// the mouse button is up, so a drag reports its end value once.
    /// </summary>
    public class SettingSlider : MonoBehaviour
    {
        [SerializeField] private TMP_Text _label;
        [SerializeField] private TMP_Text _valueText;
        [SerializeField] private Slider _slider;

        private int _stepsPerUnit = 1;
        private float _displayFactor = 1f;
        private string _format = "F0";
        private string _suffix = string.Empty;
        private bool _changePending;

        public event Action<float> OnSettingChanged;
        public event Action<int> OnSettingChangedInt;
        public event Action<float> OnSettingIsChanging;
        public event Action<int> OnSettingIsChangingInt;

        private float SliderValue
        {
            get { return _slider.value / _stepsPerUnit; }
        }

        public int IntSliderValue
        {
            get { return Mathf.RoundToInt(SliderValue); }
        }

        public bool Interactable
        {
            set { _slider.interactable = value; }
        }

        private void Awake()
        {
            _slider.onValueChanged.AddListener(SliderMoved);
        }

        /// <summary>
        /// Sets label, range and value; may be called again to change them. A move of the slider
        /// while doing so raises the "is changing" events only.
        /// </summary>
        public void Initialize(string label, float minValue, float maxValue, int stepsPerUnit, float displayFactor, float value, string format = "F0", string suffix = "")
        {
            _label.text = label;
            _stepsPerUnit = stepsPerUnit;
            _displayFactor = displayFactor;
            _format = format;
            _suffix = suffix;

            _slider.wholeNumbers = true;
            _slider.minValue = Mathf.Round(minValue * stepsPerUnit);
            _slider.maxValue = Mathf.Round(maxValue * stepsPerUnit);
            SetSliderValue(value);
            UpdateValueText();
        }

        /// <summary>
        /// Moves the slider to the value (within its range); a move raises the "is changing" events
        /// only, since showing a value is not a change of the player's.
        /// </summary>
        public void SetSliderValue(float value)
        {
            _slider.value = Mathf.Round(value * _stepsPerUnit);
            _changePending = false;
        }

        private void Update()
        {
            if (_changePending && !Input.GetMouseButton(0))
            {
                _changePending = false;
                OnSettingChanged?.Invoke(SliderValue);
                OnSettingChangedInt?.Invoke(IntSliderValue);
            }
        }

        private void SliderMoved(float step)
        {
            UpdateValueText();
            _changePending = true;
            OnSettingIsChanging?.Invoke(SliderValue);
            OnSettingIsChangingInt?.Invoke(IntSliderValue);
        }

        private void UpdateValueText()
        {
            _valueText.text = (_slider.value * _displayFactor).ToString(_format) + _suffix;
        }
    }
}
