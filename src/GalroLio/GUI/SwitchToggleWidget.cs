/*
 * Drives a two-state switch on the sibling GUIToggle. Each value change slides the knob to one of
 * two mirrored x positions, dims the inactive label, then raises ValueChanged. Either Initialize
 * overload must be called before use: it hooks the toggle, records the knob positions and labels,
 * and applies the current or given value at once.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// General widget for dual purpose switch toggles, with switch animations.
    /// Requires GUIToggle component
    /// </summary>
    [RequireComponent(typeof(GUIToggle))]
    public class SwitchToggleWidget : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _knob;
        [SerializeField]
        private RectTransform _background;
        [SerializeField]
        private float _switchTime;
        [SerializeField]
        private TextMeshProUGUI _labelLeft;
        [SerializeField]
        private TextMeshProUGUI _labelRight;

        private GUIToggle _toggle;
        private float _onXPos;
        private float _offXPos;

        public event Action<bool> ValueChanged;

        public bool IsOn
        {
            get { return _toggle.isOn;}
        }

        /// <summary>
        /// Uses reason Other, so the knob jumps without animation.
        /// </summary>
        public void Set(bool value)
        {
            _toggle.Set(value, GUIToggle.ToggleReason.Other);
        }

        public void Initialize(string leftLabel, string rightLabel)
        {
            InitializeInternal(leftLabel, rightLabel);
            // Applied directly with reason Other, so the knob and labels match the starting value
            // without animation.
            OnValueChanged(_toggle.isOn, GUIToggle.ToggleReason.Other);
        }

        public void Initialize(string leftLabel, string rightLabel, bool pDefaultValue)
        {
            InitializeInternal(leftLabel, rightLabel);
            _toggle.isOn = pDefaultValue;
            OnValueChanged(pDefaultValue, GUIToggle.ToggleReason.Other);
        }


        private void InitializeInternal(string leftLabel, string rightLabel)
        {
            _toggle = GetComponent<GUIToggle>();
            _toggle.onValueChanged.AddListener(OnValueChanged);

            // The knob's design-time x is the off position and its mirror across the center the on
            // position, so -30 off gives 30 on.
            _offXPos = _knob.localPosition.x;
            _onXPos = -_knob.localPosition.x;

            // An empty label is hidden, and hidden labels are skipped when alphas are set below.
            if(leftLabel == string.Empty)
            {
                _labelLeft.gameObject.SetActive(false);
            }
            else
            {
                _labelLeft.gameObject.SetActive(true);
                _labelLeft.text = leftLabel;
            }

            if(rightLabel == string.Empty)
            {
                _labelRight.gameObject.SetActive(false);
            }
            else
            {
                _labelRight.gameObject.SetActive(true);
                _labelRight.text = rightLabel;
            }
        }

        private void OnValueChanged(bool value, GUIToggle.ToggleReason reason)
        {
            // Stops any running slide so the new one doesn't fight it.
            _knob.DOKill();
            if(value)
            {
                // Only a button click animates over _switchTime; other reasons pass a duration of
                // 0 and the knob snaps.
                _knob.DOLocalMoveX(_onXPos, reason != GUIToggle.ToggleReason.ButtonClick ? 0 : _switchTime).SetEase(Ease.OutCubic);
                if(_labelLeft.isActiveAndEnabled)
                {
                    // With both labels, on gives left 0.5 and right 1 and off the reverse; with a
                    // single label it is 1 when on and 0.5 when off.
                    _labelLeft.alpha = !_labelRight.isActiveAndEnabled ? 1f : 0.5f;
                }
                if(_labelRight.isActiveAndEnabled)
                {
                    _labelRight.alpha = 1f;
                }
            }
            else
            {
                _knob.DOLocalMoveX(_offXPos, reason != GUIToggle.ToggleReason.ButtonClick ? 0 : _switchTime).SetEase(Ease.OutCubic);
                if(_labelLeft.isActiveAndEnabled)
                {
                    _labelLeft.alpha = !_labelRight.isActiveAndEnabled ? 0.5f : 1f;
                }
                if(_labelRight.isActiveAndEnabled)
                {
                    _labelRight.alpha = 0.5f;
                }
            }
            ValueChanged?.Invoke(value);
        }
    }
}
