/*
 * Drives a theme-colored button that picks a color: it swaps icon and background colors on hover
 * and state changes, and plays a click or submit effect. Pointer enter and exit handle hover: the
 * outline appears and the colors switch between the theme's highlight and resting palettes.
 * DoStateTransition only reacts to entering Disabled or to returning from Disabled to Normal, and
 * it records this in _currentSelectionState. A click or submit on an interactable button raises
 * OnColorChanged after an expanding, fading outline. A click on a non-interactable button shakes
 * it instead.
 */
namespace GalroLio.GUI
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using TMPro;
    using DG.Tweening;

    [RequireComponent( typeof( Image ) )]
    public class GUIButtonColoring : GUIButtonBase
    {
        [SerializeField] private UITheme _theme;
        /// <summary>
        /// Written only by DoStateTransition, and only ever with Disabled or Normal. It starts at
        /// the enum's default value.
        /// </summary>
        private Selectable.SelectionState _currentSelectionState;
        
        public bool CurrentlySelected = false;

        [SerializeField] private Image _buttonIcon;
        [SerializeField] private Image _buttonColorField;
        [SerializeField] private Image _buttonBG;
        [SerializeField] private Image _buttonColorOutline;
        [SerializeField] private Image _buttonOutlineFX;


        private RectTransform _buttonRect; // For transforms
       
        public UnityEvent OnColorChanged;

        protected override void Awake()
        {
            base.Awake();
            _buttonIcon.color = _theme.GetFadedColor(_theme.Bright, 1f);
            _buttonRect = GetComponent<RectTransform>();
        }

        public void SetColor(Color color)
        {
            // Only the color field changes; the icon, background and outline keep their theme
            // colors.
            _buttonColorField.color = color;
        }

        protected override void OnDisable()
        {
            // Clears hover visuals so the button doesn't keep the look set in OnPointerEnter when
            // it is enabled again.
            SetToUnhoveredState();
            base.OnDisable();
        }

        public UITheme GetTheme()
        {
            return _theme;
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
            if (OnExit != null)
            {
                OnExit.Invoke();
            }
            SetToUnhoveredState(); // this will be overriden during a state transition
        }

        private void SetToUnhoveredState()
        {
            // The outline is hidden in both cases; only the background differs with interactable.
            _buttonColorOutline.gameObject.SetActive(false);

            if (interactable)
            {
                _buttonIcon.color = _theme.Bright;
                _buttonBG.color = _theme.Dark;
            }
            else
            {
                _buttonIcon.color = _theme.Bright;
                _buttonBG.color = _theme.Disabled;
            }
        }

        public override void OnPointerEnter(PointerEventData ped)
        {
            base.OnPointerEnter(ped);

            // Non-interactable buttons get no hover visuals and raise no OnEnter, unlike exit,
            // which raises OnExit regardless.
            if (interactable)
            {
                if (OnEnter != null)
                {
                    OnEnter.Invoke();
                }

                _buttonIcon.color = _theme.White;
                _buttonBG.color = _theme.Highlight;
                _buttonColorOutline.gameObject.SetActive(true);
            }
        }

        protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
        {
            if(state == SelectionState.Disabled)
            {
                _currentSelectionState = SelectionState.Disabled;
                _buttonIcon.color = _theme.Bright;
                _buttonBG.color = _theme.Disabled;
            }

            // Only a change from Disabled to Normal restores the resting colors. Highlighted,
            // Pressed and Selected are ignored, so the hover colors from the pointer handlers
            // stay.
            if (_currentSelectionState == SelectionState.Disabled && state == SelectionState.Normal)
            {
                _currentSelectionState = SelectionState.Normal;
                _buttonIcon.color = _theme.Bright;
                _buttonBG.color = _theme.Dark;
            }

        }

        //
        // Parent Overrides
        //
        public override void OnPointerClick(PointerEventData eventData)
        {
            // The base handler isn't called. The effect runs in both cases, but OnColorChanged is
            // raised only when the button is interactable.
            ClickEffect();
            if (interactable)
            {
                OnColorChanged.Invoke();
            }
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            ClickEffect();
            if (interactable)
            {
                OnColorChanged.Invoke();
            }
        }

        private void ClickEffect()
        {
            if (interactable)
            {
                // With no FX image assigned, an interactable click shows nothing.
                if (_buttonOutlineFX == null) 
                    return;

                // Running tweens are killed so rapid clicks restart from zero size and full white
                // instead of stacking.
                _buttonOutlineFX.DOKill();
                _buttonOutlineFX.rectTransform.DOKill();

                _buttonOutlineFX.gameObject.SetActive(true);
                _buttonOutlineFX.color = _theme.White;
                _buttonOutlineFX.rectTransform.sizeDelta = Vector2.zero;
                // The image fades over 0.4 s and is then hidden, while the size keeps growing to
                // 50x50 for the rest of the 1 s tween.
                _buttonOutlineFX.DOFade(0, 0.4f).OnComplete(() => _buttonOutlineFX.gameObject.SetActive(false));
                

                _buttonOutlineFX.rectTransform.DOSizeDelta(new Vector2(50, 50), 1).SetEase(Ease.OutCubic);
            }
            else
            {
                // Completing and killing earlier tweens first returns the button to its rest
                // position, so repeated punches (10 units right, 0.7 s, vibrato 10) don't drift.
                _buttonRect.DOKill(true);
                if (_buttonOutlineFX != null)
                    _buttonOutlineFX.gameObject.SetActive(false);
                _buttonRect.DOPunchPosition(Vector3.right * 10, 0.7f, 10);
            }

        }
    }
}
