/*
 * Shows an integer in a text field with plus and minus buttons and keeps it in an observed value
 * whose changes rewrite the text and raise ValueChanged. Initialize, guarded to run once, wires
 * the buttons and the field; the rest of the widget relies on the observed value it creates.
 * Button clicks first raise the clicked events with a step mode read from the held modifier keys,
 * and change the value themselves only when _changeValueImmediately is set. Typed input is parsed
 * when editing ends, and the SetQuantityWithoutCallback overloads write the value and text
 * directly.
 */
using System;
using DarkTonic.MasterAudio;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class QuantityWidget : MonoBehaviour
    {
        [SerializeField]
        private int _minValue = 1;
        [SerializeField]
        private int _initialValue;
        [SerializeField]
        private TMP_InputField _quantityField;
        [SerializeField]
        private Button _fieldOverlayButton;
        [SerializeField]
        private Button _increaseButton;
        [SerializeField]
        private Button _decreaseButton;
        [SerializeField]
        private bool _changeValueImmediately;
        [SerializeField]
        private bool _textfieldEditable = true;

        [Header("Formating")]
        [SerializeField]
        private bool _contentIsCurrency;
        [SerializeField]
        private bool _showSign;
        [SerializeField]
        private string _suffix;

        private ObservedValue<int> _selectedQuantity;
        private InitializationFlag _initFlag;

        /// <summary>
        /// These four start with empty handlers so they can be invoked without null checks;
        /// ValueIncremented, ValueDecremented and ValueChanged may be null and are checked before
        /// use.
        /// </summary>
        public event Action TextEditStarted = () => { };
        public event Action TextEditEnded = () => { };
        public event Action ValueIncremented;
        public event Action ValueDecremented;
        public event Action<DeltaMode> ValueIncrementClicked = _ => { };
        public event Action<DeltaMode> ValueDecrementClicked = _ => { };
        public event Action<int> ValueChanged;

        public enum DeltaMode
        {
            Normal,
            Tens,
            Fifties
        }

        public int Value
        {
            // Reads 0 and ignores writes until Initialize has created the observed value.
            get { return null == _selectedQuantity ? 0 : _selectedQuantity.Value; }
            set { _selectedQuantity?.Set(value); }
        }

        public void Initialize()
        {
            if (_initFlag)
            {
                return;
            }

            _initFlag.Set();

            _selectedQuantity = new ObservedValue<int>(_initialValue);
            _selectedQuantity.ValueChanged += (value) =>
            {
                // With _showSign only positive values get "+", so 5 with suffix "x" shows "+5x"
                // and 0 shows "0x"; currency formatting uses neither sign nor suffix.
                _quantityField.text = _contentIsCurrency ? value.ToMonetaryString() : string.Format("{0}{1}{2}", (_showSign && value > 0 ? "+" : string.Empty), value.ToString(), _suffix);
                ValueChanged?.Invoke(value);
            };
            _quantityField.text = _contentIsCurrency ? _selectedQuantity.Value.ToMonetaryString() : string.Format("{0}{1}{2}", (_showSign && _selectedQuantity.Value > 0 ? "+" : string.Empty), _selectedQuantity.Value.ToString(), _suffix);

            _increaseButton.onClick.AddListener(IncreaseQuantity);
            _decreaseButton.onClick.AddListener(DecreaseQuantity);

            _quantityField.interactable = _textfieldEditable;
            _quantityField.onSelect.AddListener((string text) =>
            {
                // On focus the text is replaced by the bare number so the user edits digits
                // without sign, suffix or currency formatting.
                _quantityField.text = _selectedQuantity.Value.ToString();
                TextEditStarted();
            });
            _quantityField.onEndEdit.AddListener((string text) =>
            {
                TextEditEnded();
            });
            // Added after the TextEditEnded listener, so listeners hear that editing ended before
            // the parsed value is applied.
            _quantityField.onEndEdit.AddListener(InputQuantity);
            _fieldOverlayButton.onClick.AddListener(_quantityField.ActivateInputField);
        }

        /// <summary>
        /// Clears only these three events; the text-edit and click events keep their handlers.
        /// </summary>
        public void RemoveAllValueChangedListeners()
        {
            ValueChanged = null;
            ValueIncremented = null;
            ValueDecremented = null;
        }

        private void DecreaseQuantity()
        {
            DeltaMode mode = DeltaMode.Normal;
            // Alt is checked after Control, so holding both gives Fifties.
            if(Input.GetKey(KeyCode.LeftControl) ||
                Input.GetKey(KeyCode.RightControl)) 
            {
                mode = DeltaMode.Tens;
            }

            if(Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
            {
                mode = DeltaMode.Fifties;
            }

            // Raised on every click, whatever the mode, even when the widget itself leaves the
            // value unchanged.
            ValueDecrementClicked(mode);

            if(_changeValueImmediately)
            {
                int prevValue = _selectedQuantity.Value;

                int amount = 1;
                if(mode == DeltaMode.Tens)
                {
                    amount = 10;
                }
                if(mode == DeltaMode.Fifties)
                {
                    amount = _selectedQuantity.Value;
                }

                // Example: value 3 with Control held gives 3 - 10 = -7, clamped to _minValue (1 by
                // default); if the value is already at the minimum, nothing changes and no sound
                // or event follows.
                int newValue = Mathf.Clamp(_selectedQuantity.Value - amount, _minValue, ushort.MaxValue);

                if(newValue != prevValue)
                {
                    _selectedQuantity.Set(newValue);
                    MasterAudio.PlaySoundAndForget("UI_Amount_Decrease");
                    ValueDecremented?.Invoke();
                }
            }
        }

        private void IncreaseQuantity()
        {
            DeltaMode mode = DeltaMode.Normal;
            if(Input.GetKey(KeyCode.LeftControl) ||
                Input.GetKey(KeyCode.RightControl)) 
            {
                mode = DeltaMode.Tens;
            }

            if(Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
            {
                mode = DeltaMode.Fifties;
            }

            ValueIncrementClicked(mode);

            if(_changeValueImmediately)
            {
                int prevValue = _selectedQuantity.Value;

                int amount = 1;
                if(mode == DeltaMode.Tens)
                {
                    amount = 10;
                }
                if(mode == DeltaMode.Fifties)
                {
                    amount = 50;
                }

                // The bounds here are 1 and 65535, so 65530 plus 10 with Control becomes 65535.
                int newValue = Mathf.Clamp(_selectedQuantity.Value + amount, 1, ushort.MaxValue);

                if(newValue != prevValue)
                {
                    _selectedQuantity.Set(newValue);
                    MasterAudio.PlaySoundAndForget("UI_Amount_Increase");
                    ValueIncremented?.Invoke();
                }
            }
        }

        private void InputQuantity(string input)
        {
            ushort parsedQuantity;
            // TryParse fails on empty text, negatives such as "-3" and anything above 65535, and
            // all of these become 1.
            if(!ushort.TryParse(input, out parsedQuantity))
            {
                parsedQuantity = 1;
            }
            parsedQuantity = (ushort)Mathf.Clamp(parsedQuantity, 1, ushort.MaxValue);
            _selectedQuantity.Set(parsedQuantity);

        }


        public void SetQuantityWithoutCallback(int value)
        {
            // Uses SetSecretly rather than Set, and the text is written here instead of by the
            // ValueChanged handler.
            _selectedQuantity.SetSecretly(value);

            _quantityField.text = _contentIsCurrency ? value.ToMonetaryString() : string.Format("{0}{1}{2}", (!_showSign ? string.Empty : (value >= 0 ? "+" : string.Empty)), value.ToString(), _suffix);
        }

        public void SetQuantityWithoutCallback(int amount, string displayed)
        {
            _selectedQuantity.SetSecretly(amount);
            // The caller's text is shown as given, so it can differ from the stored amount.
            _quantityField.text = displayed;
        }
    }
}
