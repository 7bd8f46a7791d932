/*
 * Shows a row of slot images coloured by a list of values and turns clicks on two buttons into the
 * IncreasePressed and DecreasePressed events. Initialize adds the button listeners. An
 * initialization flag makes every later call return early. SetState then shows one slot per list
 * entry and hides the rest. It colours each shown slot as empty, selected or occupied, and enables
 * the buttons only when a selection is given. UpdateLayout forces a layout rebuild, for use after
 * slot visibility has changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class LogisticsBandwidthWidget : MonoBehaviour
    {
        [SerializeField] private Color _emptyColor;
        [SerializeField] private Color _occupiedColor;
        [SerializeField] private Color _selectedColor;

        [SerializeField] private Image[] _slots;
        [SerializeField] private Button _increaseButton;
        [SerializeField] private Button _decreaseButton;

        [SerializeField] private RectTransform _gridRt;
        [SerializeField] private RectTransform _rt;

        public event Action IncreasePressed;
        public event Action DecreasePressed;

        /// <summary>
        /// Checked at the start of Initialize and set at its end, so calls after the first one
        /// return before adding a second pair of listeners.
        /// </summary>
        private Utilities.InitializationFlag _init;

        public void Initialize()
        {
            if (_init)
            {
                return;
            }

            _increaseButton.onClick.AddListener(() => IncreasePressed?.Invoke());
            _decreaseButton.onClick.AddListener(() => DecreasePressed?.Invoke());

            _init.Set();
        }

        /// <summary>
        /// Example with five slots, list [-1, 3, 7] and selected 3: slots 0 to 2 are shown and
        /// slots 3 and 4 are hidden. Slot 0 gets the empty colour, slot 1 the selected colour and
        /// slot 2 the occupied colour, and both buttons are enabled. A negative selected value
        /// disables both buttons.
        /// </summary>
        public void SetState(List<int> InventoryRestrictions, int selected)
        {
            SetButtonsInteractivity(selected >= 0);

            for (int i = 0; i < _slots.Length; i++)
            {
                // Entries beyond the list length are hidden, so a shorter list leaves no stale
                // slots visible.
                _slots[i].gameObject.SetActive(i < InventoryRestrictions.Count);
            }

            for (int i = 0; i < InventoryRestrictions.Count; i++)
            {
                // Stops at the end of _slots or at the first hidden cell, so a list longer than
                // _slots never indexes past its end.
                if (i >= _slots.Length || !_slots[i].gameObject.activeSelf)
                {
                    break;
                }

                // The negative check runs before the comparison with selected, so a negative
                // selected value never gives any slot the selected colour.
                if (InventoryRestrictions[i] < 0)
                {
                    _slots[i].color = _emptyColor;
                }
                else if (InventoryRestrictions[i] == selected)
                {
                    _slots[i].color = _selectedColor;
                }
                else
                {
                    _slots[i].color = _occupiedColor;
                }
            }
        }

        public void UpdateLayout()
        {
            // The grid is rebuilt before the outer rect, so the outer layout is computed after the
            // grid's children have been laid out again.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_gridRt);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rt);
        }

        private void SetButtonsInteractivity(bool interactable)
        {
            _increaseButton.interactable = interactable;
            _decreaseButton.interactable = interactable;
        }
    }
}
