/*
 * Options panel for a connection line: a delete button, optional raise and lower priority buttons,
 * and a priority icon with a tooltip. Initialize adds the buttons' listeners to the given line's
 * handlers. Later calls return early once the initialization flag is set. Setting Priority picks a
 * level from the configured list for the icon sprite and the localized tooltip text. It also
 * colours the icon by comparing the value with 5.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public class LogisticsConnectionWidget : MonoBehaviour
    {
        [SerializeField] private Button _deleteButton;
        [SerializeField] private Button _increasePrioButton;
        [SerializeField] private Button _decreasePrioButton;

        [SerializeField] private Image _priorityIcon;
        [SerializeField] private StaticGUITooltip _tooltip;

        /// <summary>
        /// Priority value 1 maps to the first entry; values past the end use the last entry.
        /// </summary>
        [SerializeField] private PriorityLevel[] _prioritySettings;

        [SerializeField] private Color _highColor;
        [SerializeField] private Color _normalColor;
        [SerializeField] private Color _lowColor;

        [Serializable]
        public struct PriorityLevel
        {
            public Sprite Icon;
            public string LocaString;
        }

        // used in two places: when initialized and from outside
        public uint Priority
        {
            set
            {
                if (_prioritySettings.Length == 0)
                {
                    return;
                }
                
                // The subtraction is unsigned before the clamp. With four levels, value 3 gives
                // index 2 and value 9 is clamped to index 3. Value 0 wraps to 4294967295 and so is
                // also clamped to the last index, 3.
                int index = (int)Mathf.Clamp(value - 1u, 0, _prioritySettings.Length - 1);
                var prioLevel = _prioritySettings[index];

                if (_tooltip != null)
                {
                    _tooltip.Text = Localizer.Instance[prioLevel.LocaString];
                }

                if (_priorityIcon != null)
                {
                    _priorityIcon.sprite = prioLevel.Icon;
                    // The colour depends only on the value, not on the number of configured
                    // levels: above 5 gets the low colour, below 5 the high colour, and exactly 5
                    // the normal colour.
                    if (value > 5)
                    {
                        _priorityIcon.color = _lowColor;
                    }
                    else if (value < 5)
                    {
                        _priorityIcon.color = _highColor;
                    }
                    else
                    {
                        _priorityIcon.color = _normalColor;
                    }
                }
            }
        }

        private Utilities.InitializationFlag _init;

        public void Initialize(LogisticsConnectionLine line)
        {
            if (_init)
            {
                return;
            }

            // The delete button is required here, while the two priority buttons may be left
            // unassigned.
            _deleteButton.onClick.AddListener(line.OnDeleteClicked);

            if (_increasePrioButton != null)
            {
                _increasePrioButton.onClick.AddListener(line.OnPriorityIncreased);
            }

            if (_decreasePrioButton != null)
            {
                _decreasePrioButton.onClick.AddListener(line.OnPriorityDecreased);
            }

            _init.Set();
        }
    }
}
