/*
 * Wraps a text input and increase and decrease buttons as an unsigned 16-bit quantity editor that
 * reports changes through events. Initialize must run once before use, since it wires the button,
 * end-edit, select and deselect callbacks; each further call adds duplicate listeners. Typed input
 * updates CurrentValue before raising ValueChangedByUserInput. The buttons only raise it with a
 * computed value, leaving CurrentValue and the text untouched until SetValue is called.
 */
using System;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class QuantityField : MonoBehaviour
    {
        [SerializeField] private TMP_InputField _quantityField;
        [SerializeField] private Button         _increaseButton;
        [SerializeField] private Button         _decreaseButton;

        private bool _interactable = true;

        /// <summary>
        /// Setting this enables or disables both buttons and the input together.
        /// </summary>
        public bool Interactable
        {
            get { return this._interactable; }
            set
            {
                this._interactable                = value;
                this._increaseButton.interactable = value;
                this._decreaseButton.interactable = value;
                this._quantityField.interactable  = value;
            }
        }

        public ushort CurrentValue { get; private set; }

        public event Action<ushort> ValueChangedByUserInput;

        public event Action TextFieldSelected;
        public event Action TextFieldDeselected;

        public void Initialize()
        {
            this._increaseButton.onClick.AddListener(this.IncreaseQuantity);
            this._decreaseButton.onClick.AddListener(this.DecreaseQuantity);

            this._quantityField.onEndEdit.AddListener(this.InputQuantity);

            this._quantityField.onSelect.AddListener(text => { this.TextFieldSelected?.Invoke(); });
            this._quantityField.onDeselect.AddListener(text => { this.TextFieldDeselected?.Invoke(); });
        }

        public void SetValue(ushort value)
        {
            // The only path that updates the displayed text.
            this.CurrentValue            = value;
            this._quantityField.text = this.CurrentValue.ToString();
        }

        /// <summary>
        /// Runs when editing ends. Text that fails to parse, such as "abc", "-5" or "70000",
        /// becomes 0. The text box is not rewritten to match.
        /// </summary>
        private void InputQuantity(string input)
        {
            if (!ushort.TryParse(input, out ushort destination))
            {
                destination = 0;
            }

            this.CurrentValue = destination;

            this.ValueChangedByUserInput?.Invoke(this.CurrentValue);
        }

        private void DecreaseQuantity()
        {
            ushort previousValue   = this.CurrentValue;
            ushort difference      = 1;
            // Control is checked after Shift, so holding both gives a step of 50.
            if (Input.GetKey(KeyCode.LeftShift)  ||
                Input.GetKey(KeyCode.RightShift))
            {
                difference = 10;
            }

            if (Input.GetKey(KeyCode.LeftControl) ||
                Input.GetKey(KeyCode.RightControl))
            {
                difference = 50;
            }

            // The subtraction is done in int, so 3 - 10 = -7 clamps to 0 instead of wrapping. At 0
            // the result equals the previous value, so no event or sound fires.
            ushort calculatedValue = (ushort)Mathf.Clamp(this.CurrentValue - difference, 0, ushort.MaxValue);
            if (calculatedValue != previousValue)
            {
                this.ValueChangedByUserInput?.Invoke(calculatedValue);
                MasterAudio.PlaySoundAndForget("UI_Amount_Decrease");
            }
        }

        private void IncreaseQuantity()
        {
            ushort previousValue   = this.CurrentValue;
            ushort difference      = 1;
            if (Input.GetKey(KeyCode.LeftShift)  ||
                Input.GetKey(KeyCode.RightShift))
            {
                difference = 10;
            }

            if (Input.GetKey(KeyCode.LeftControl) ||
                Input.GetKey(KeyCode.RightControl))
            {
                difference = 50;
            }

            // For example, 65530 + 50 clamps to 65535. At 65535 nothing changes, so no event or
            // sound fires.
            ushort calculatedValue = (ushort)Mathf.Clamp(this.CurrentValue + difference, 0, ushort.MaxValue);
            if (calculatedValue != previousValue)
            {
                this.ValueChangedByUserInput?.Invoke(calculatedValue);
                MasterAudio.PlaySoundAndForget("UI_Amount_Increase");
            }
        }
    }
}
