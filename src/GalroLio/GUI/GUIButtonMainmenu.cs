/*
 * Animates a main-menu entry. On hover the label slides from x=32 to x=58, a circle and icon
 * appear and scale from 0.5 to 1, and the background fades in the theme's Highlight. A locked-in
 * entry keeps a clear background on hover and exit. A click on an interactable button scales an
 * outline border out while it fades and raises OnClick; a click on a non-interactable button
 * shakes it. Awake caches the components, sets the resting layout and then marks the button
 * initialized. ResetButton and DoStateTransition do nothing before that.
 */
namespace GalroLio.GUI
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using DG.Tweening;
    using TMPro;

    [RequireComponent( typeof( Image ) )]
    public class GUIButtonMainmenu : GUIButtonBase
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _circle;

        [SerializeField] private RectTransform _outlineBorderRect;
        [SerializeField] private UITheme _theme;

        /// <summary>
        /// Taken from _outlineBorderRect in Awake; its alpha fades while the rect scales.
        /// </summary>
        private Image _outlineBorderImg;
        
        private RectTransform _buttonRect;
        private Image _buttonBG;
        private TextMeshProUGUI _label;

        /// <summary>
        /// Set last in Awake; ResetButton and DoStateTransition skip their work until then because
        /// they use the references Awake fills.
        /// </summary>
        private bool _isInitialized;

        private bool isLockedIn;
        public bool IsLockedIn
        {
            get { return isLockedIn; }
            set
            {
                // Stops a hover fade so its end value can't overwrite the colors set below.
                _buttonBG.DOKill();
                // Only Normal and Highlighted change colors. The Highlighted branch reads the
                // value held before the assignment at the end.
                if( currentSelectionState == SelectionState.Normal )
                {
                    _label.color = _theme.Bright;
                    _buttonBG.color = Color.clear;
                }
                else if (currentSelectionState == SelectionState.Highlighted )
                {
                    _label.color = _theme.White;
                    _buttonBG.color = isLockedIn ? _theme.Highlight : Color.clear;
                }

                isLockedIn = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _buttonBG = GetComponent<Image>();
            _outlineBorderImg = _outlineBorderRect.GetComponent<Image>();
            _buttonRect = GetComponent<RectTransform>();

            _outlineBorderRect.gameObject.SetActive(false);

            if (_label == null)
            {
                // _label isn't serialized, so it is found here as the first TextMeshProUGUI on
                // this object or its children.
                _label = GetComponentInChildren<TextMeshProUGUI>();
            }

            if (_theme == null)
            {
                Debug.LogError(name + " has no UITheme assigned");
            }

            // Set default state
            _icon.gameObject.SetActive(false);
            _circle.gameObject.SetActive(false);
            _buttonBG.color = Color.clear;
            _label.color = _theme.Bright;
            // x=32 is the label's rest position; hover moves it 26 units right to 58.
            _label.transform.localPosition = new Vector3(32, 0, 0);
            // The circle and icon rest hidden at half scale and grow to 1 on hover.
            _circle.transform.localScale = Vector3.one * 0.5f;
            _icon.transform.localScale = Vector3.one * 0.5f;
            _isInitialized = true;
        }

        //
        // Call to reset button to initial state. The next state change will cause another state change animation.
        //
        public void ResetButton( bool resetLockedIn = true )
        {
            // Calls made before Awake are ignored.
            if (_isInitialized)
            {
                _icon.gameObject.SetActive(false);
                _circle.gameObject.SetActive(false);
                _label.transform.localPosition = new Vector3(32, 0, 0);
                _buttonBG.color = Color.clear;
                _label.color = _theme.Bright;
                _circle.transform.localScale = Vector3.one * 0.5f;
                _icon.transform.localScale = Vector3.one * 0.5f;

                // Unlock
                if( resetLockedIn )
                {
                    IsLockedIn = false;
                }
            }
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

            if (interactable)
            {
                _buttonBG.DOKill();

                // When locked, the background stays clear with a white label. When unlocked, the
                // background jumps to full Highlight and fades to 0 over 0.2 s.
                if( IsLockedIn )
                {
                    _buttonBG.color = Color.clear;
                    _label.color = _theme.White;
                }
                else
                {
                    _buttonBG.color = _theme.Highlight;
                    _buttonBG.DOFade(0, 0.2f);
                    _label.color = _theme.Bright;
                }

                // Hover animations reverse over 0.3 s, but the icon and circle are deactivated at
                // once, so their shrink isn't seen.
                _label.transform.DOLocalMoveX(32, 0.3f, false);
                _circle.transform.DOScale(0.5f, 0.3f);
                _icon.transform.DOScale(0.5f, 0.3f);
                _icon.gameObject.SetActive(false);
                _circle.gameObject.SetActive(false);

                if (OnExit != null)
                {
                    OnExit.Invoke();
                }
            }
            else
            {
                // Multiplying by (1,1,1,0.5) keeps White's RGB and halves its alpha, e.g. 1
                // becomes 0.5.
                _label.color = _theme.White * new Color(1,1,1,0.5f);
            }
        }

        public override void OnPointerEnter(PointerEventData bed)
        {
            base.OnPointerEnter(bed);
            if (interactable)
            {
                _buttonBG.DOKill();

                if (IsLockedIn)
                {
                    _buttonBG.color = Color.clear;
                }
                else
                {
                    // Highlight with alpha 0 fades to alpha 1 over 0.2 s.
                    _buttonBG.color = _theme.Highlight * new Color(1, 1, 1, 0);
                    _buttonBG.DOFade(1f, 0.2f);
                }

                _label.color = _theme.White;
                _label.transform.DOLocalMoveX(58, 0.3f, false);
                // Scales reset to 0.5 before growing, so each enter starts from the same size even
                // if an exit tween was mid-way. The icon waits 0.2 s and overshoots with OutBack.
                _circle.transform.localScale = Vector3.one * 0.5f;
                _circle.transform.DOScale(1, 0.3f);
                _icon.transform.localScale = Vector3.one * 0.5f;
                _icon.transform.DOScale(1, 0.3f).SetDelay(0.2f).SetEase(Ease.OutBack);
                _icon.gameObject.SetActive(true);
                _circle.gameObject.SetActive(true);


                if (OnEnter != null)
                {
                    OnEnter.Invoke();
                }
            }
            else
            {
                // A non-interactable hover shows the label at full white; exit returns it to half
                // alpha.
                _label.color = _theme.White;
            }
        }

        //
        // Button State
        //
        protected override void DoStateTransition(Selectable.SelectionState state, bool instant)
        {
            if (_isInitialized)
            {
                // Only Disabled and Normal are handled; other states leave the pointer-driven
                // visuals in place.
                switch (state)
                {
                    case Selectable.SelectionState.Disabled:
                        _buttonBG.color = Color.clear;
                        _label.color = _theme.White * new Color(1, 1, 1, 0.5f);
                        break;
                    case Selectable.SelectionState.Normal:
                        _buttonBG.color = Color.clear;
                        _label.color = _theme.Bright;
                        break;
                }
            }
        }

        //
        // Parent Overrides
        //
        public override void OnPointerClick(PointerEventData eventData)
        {
            // The effect runs either way; OnClick is raised only when interactable.
            ClickEffect();
            if (interactable)
            {
                if (OnClick != null)
                {
                    OnClick.Invoke();
                }
            }
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            ClickEffect();
            if (interactable)
            {
                if (OnClick != null)
                {
                    OnClick.Invoke();
                }
            }
        }

        /// <summary>
        /// Use this if you need to override the DOTween set up in OnPointerClick but not interrupt other tweens. This can be useful if a menu is toggling
        /// to another menu and both have the same button.
        /// </summary>
        public void CancelClickEffect()
        {
            // Completing and killing tweens on the button's rect ends a shake without touching the
            // outline's fade and scale tweens.
            _buttonRect.DOKill(true);
        }

        private void ClickEffect()
        {
            if (interactable)
            {

                // Earlier outline tweens are killed so repeated clicks restart at scale 1 and full
                // white. The border grows to 2.2 over 1 s while its alpha drops linearly to 0 in
                // 0.4 s, and it is then hidden.
                _outlineBorderImg.DOKill();
                _outlineBorderRect.DOKill();

                _outlineBorderRect.gameObject.SetActive(true);
                _outlineBorderImg.color = _theme.White;
                _outlineBorderRect.localScale = Vector2.one;
                _outlineBorderImg.DOFade(0, 0.4f).OnComplete(() => _outlineBorderRect.gameObject.SetActive(false)).SetEase(Ease.Linear);
                _outlineBorderRect.DOScale(new Vector2(2.2f, 2.2f), 1).SetEase(Ease.OutCubic);
            }
            else
            {
                // An earlier shake is completed first so punches don't drift. The outline shows
                // for the 0.7 s shake and is hidden when it ends.
                _buttonRect.DOKill(true);
                _outlineBorderRect.gameObject.SetActive(true);
                _buttonRect.DOPunchPosition(Vector3.right * 10, 0.7f, 10).OnComplete(() => _outlineBorderRect.gameObject.SetActive(false));
            }

        }
    }
}
