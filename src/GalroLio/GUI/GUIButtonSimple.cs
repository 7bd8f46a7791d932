/*
 * Colors a button's background Image, its child TextMeshPro label and an optional icon from a
 * UITheme, while raising GUIButtonBase's OnEnter, OnExit and OnClick events. Awake paints the
 * normal look. Pointer enter and exit, OnDisable and DoStateTransition then repaint the three
 * graphics directly. Every repaint is skipped when no theme is assigned, and the label and icon
 * are each null-checked before use.
 */
using DarkTonic.MasterAudio;
using GalroLio.GUI;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

#pragma warning disable 0618

namespace GalroLio.GUI
{
    [RequireComponent(typeof(Image))]
    public class GUIButtonSimple : GUIButtonBase
    {
        /// <summary>
        /// Source of all colors. If it is null, the graphics keep their authored colors and only
        /// the events fire.
        /// </summary>
        [SerializeField] private UITheme _theme;

        TextMeshProUGUI _label = null;

        Image _buttonBG = null;
        Selectable.SelectionState _currentSelectionState = SelectionState.Normal;

        /// <summary>
        /// Read only by SetToUnhoveredState, where true gives the label and icon White instead of
        /// Bright on an interactable button.
        /// </summary>
        public bool CurrentlySelected = false;

        [SerializeField] private Image _buttonIcon;

        protected override void Awake()
        {
            base.Awake();

            if (_label == null)
            {
                _label = this.GetComponentInChildren<TextMeshProUGUI>();
            }

            // Fetched here rather than serialized; RequireComponent means an Image is expected on
            // this object.
            _buttonBG = GetComponent<Image>();
            if (_buttonBG != null && _theme != null)
            {
                _buttonBG.color = _theme.Dark;
            }
            if (_label != null && _theme != null)
            {
                _label.color = _theme.Bright;
            }
            if (_buttonIcon != null && _theme != null)
            {
                _buttonIcon.color = _theme.Bright;
            }
        }

        /// <summary>
        /// Resetting before the base disable means a button hidden while hovered comes back showing
        /// its normal or disabled look instead of the highlight.
        /// </summary>
        protected override void OnDisable()
        {
            SetToUnhoveredState();

            base.OnDisable();
        }

        public UITheme GetTheme()
        {
            return _theme;
        }

        public void SetButtonLabel(string text)
        {
            _label.text = text;
        }

        public override void OnPointerDown(PointerEventData bed)
        {
            base.OnPointerDown(bed);
        }

        public override void OnPointerUp(PointerEventData bed)
        {
            base.OnPointerUp(bed);
        }

        public override void OnPointerExit(PointerEventData bed)
        {
            base.OnPointerExit(bed);

            OnExit?.Invoke();

            SetToUnhoveredState();
        }

        /// <summary>
        /// Repaints the non-hovered look. Interactable buttons get a Dark background with a Bright
        /// label and icon, or White when CurrentlySelected. Non-interactable buttons get the
        /// Disabled background with a half-alpha White label and icon.
        /// </summary>
        void SetToUnhoveredState()
        {
            if (_theme == null)
            {
                return;
            }

            if (interactable)
            {
                _buttonBG.color = _theme.Dark;
                if (_label != null)
                {
                    _label.color = CurrentlySelected ? _theme.White : _theme.Bright;
                }
                if (_buttonIcon != null)
                {
                    _buttonIcon.color = CurrentlySelected ? _theme.White : _theme.Bright;
                }
            }
            else
            {
                _buttonBG.color = _theme.Disabled;
                if (_label != null)
                {
                    // Multiplying by (1,1,1,0.5) keeps White's RGB and halves its alpha, so alpha
                    // 1 becomes 0.5.
                    _label.color = _theme.White * new Color(1, 1, 1, 0.5f);
                }
                if (_buttonIcon != null)
                {
                    _buttonIcon.color = _theme.White * new Color(1, 1, 1, 0.5f);
                }
            }
        }

        public override void OnPointerEnter(PointerEventData ped)
        {
            base.OnPointerEnter(ped);

            if (interactable)
            {
                OnEnter?.Invoke();

                if (_theme != null)
                {
                    _buttonBG.color = _theme.Highlight;
                    if (_label != null)
                    {
                        _label.color = _theme.White;
                    }
                    if (_buttonIcon != null)
                    {
                        _buttonIcon.color = _theme.White;
                    }
                }
            }
            else
            {
                // A disabled button still reacts to hover by tinting only its label Highlight.
                // Exit later restores the half-alpha label.
                if (_label != null && _theme != null)
                {
                    _label.color = _theme.Highlight;
                }
            }
        }

        /// <summary>
        /// Overrides Selectable's transition without calling base. Only entering Disabled, or
        /// returning from Disabled to Normal, repaints; other states keep the pointer-driven
        /// colors.
        /// </summary>
        protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
        {
            if (state == SelectionState.Disabled)
            {
                _currentSelectionState = SelectionState.Disabled;

                if (_theme != null)
                {
                    _buttonBG.color = _theme.Disabled;
                    if (_label != null)
                    {
                        _label.color = _theme.White * new Color(1, 1, 1, 0.5f);
                    }
                    if (_buttonIcon != null)
                    {
                        _buttonIcon.color = _theme.White * new Color(1, 1, 1, 0.5f);
                    }
                }
            }

            if (_currentSelectionState ==
                SelectionState.Disabled && state == SelectionState.Normal)
            {
                // This restore always paints Bright, without checking CurrentlySelected as
                // SetToUnhoveredState does.
                _currentSelectionState = SelectionState.Normal;

                if (_theme != null)
                {
                    _buttonBG.color = _theme.Dark;
                    if (_label != null)
                    {
                        _label.color = _theme.Bright;
                    }
                    if (_buttonIcon != null)
                    {
                        _buttonIcon.color = _theme.Bright;
                    }
                }
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                OnClick?.Invoke();
            }
        }
        /// <summary>
        /// A keyboard or controller submit raises OnClick with the same interactable check as a
        /// pointer click.
        /// </summary>
        public override void OnSubmit(BaseEventData eventData)
        {
            if (interactable)
            {
                OnClick?.Invoke();
            }
        }


    }
}
