using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// A toggle that tells its listeners why its value changed. A click flips it; in a group the
    /// toggle that is on stays on when clicked (the group keeps one on) and reports the click
    /// again, and a table sort on the same object then reverses its direction.
    /// </summary>
    public class GUIToggle : Selectable, IPointerClickHandler
    {
        public enum ToggleReason
        {
            /// <summary>
            /// Set from code: the isOn setter, or switched off by the group.
            /// </summary>
            Other,
            /// <summary>
            /// The user clicked the toggle.
            /// </summary>
            ButtonClick,
            /// <summary>
            /// Set from code on behalf of a user action elsewhere, such as a close button.
            /// </summary>
            UserAction
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool, ToggleReason>
        {
        }

        [SerializeField] private bool _isOn;
        [SerializeField] private TMP_Text _label;
        /// <summary>
        /// Shown while the toggle is on.
        /// </summary>
        [SerializeField] private GameObject _onStateObject;
        /// <summary>
        /// Given in the prefab, or at run time through Group; a toggle on its own has none.
        /// </summary>
        [SerializeField] private GUIToggleGroup _group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>
        /// Setting the value from code reports ToggleReason.Other.
        /// </summary>
        public bool isOn
        {
            get { return _isOn; }
            set { Set(value, ToggleReason.Other); }
        }

        public GUIToggleGroup Group
        {
            get { return _group; }
            set
            {
                if (_group != null)
                {
                    _group.UnregisterToggle(this);
                }

                _group = value;

                if (_group != null)
                {
                    _group.RegisterToggle(this);

                    if (_isOn)
                    {
                        _group.NotifyToggleOn(this);
                    }
                }
            }
        }

        /// <summary>
        /// The table sort on this toggle's object, or null when it has none.
        /// </summary>
        public GUIToggle_TableSort TableSort
        {
            get { return GetComponent<GUIToggle_TableSort>(); }
        }

        public TMP_Text GetLabel()
        {
            return _label;
        }

        /// <summary>
        /// Listeners are called only when the value changes, or when a toggle that is on is kept
        /// on by its group.
        /// </summary>
        public void Set(bool value, ToggleReason reason)
        {
            if (_isOn == value)
            {
                return;
            }

            _isOn = value;

            // The group keeps one toggle on: the last one on is not switched off.
            if (_group != null && (_isOn || !_group.AnyTogglesOn()))
            {
                _isOn = true;
                _group.NotifyToggleOn(this);
            }

            UpdateOnState();
            onValueChanged.Invoke(_isOn, reason);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }

            // Clicking the active sort column reverses its direction; the listeners sort again
            // when the click is reported.
            GUIToggle_TableSort tableSort = TableSort;
            if (_isOn && tableSort != null)
            {
                tableSort.SortAscending = !tableSort.SortAscending;
            }

            Set(!_isOn, ToggleReason.ButtonClick);
        }

        protected override void Awake()
        {
            base.Awake();
            if (_group != null)
            {
                _group.RegisterToggle(this);
            }
            UpdateOnState();
        }

        protected override void OnDestroy()
        {
            if (_group != null)
            {
                _group.UnregisterToggle(this);
            }

            base.OnDestroy();
        }

        private void UpdateOnState()
        {
            if (_onStateObject != null)
            {
                _onStateObject.SetActive(_isOn);
            }
        }
    }
}
