/*
 * Implements a Selectable-based button that recolours its background, label and icon from a
 * UITheme and plays DOTween effects instead of animator transitions. Initialize runs from Awake
 * and is guarded to run once; it resolves the parts and sets the resting colours. Pointer,
 * selection and state-transition callbacks then swap between the theme's resting, highlighted and
 * disabled colours. Left clicks and submit fire OnClick and right clicks fire OnRightClick, but
 * only while interactable; a click on a non-interactable button still plays a shake. GUIButtonBase
 * supplies the UnityEvents that callers subscribe to.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using GalroLio.Utilities;

namespace GalroLio.GUI
{
    /// <summary>
    /// A custom button using DOTween instead of Animator for nicer animations.
    /// Based on Selectable
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class GUIButton : GUIButtonBase
    {
        [SerializeField] private Image _icon = default;
        [SerializeField] private TextMeshProUGUI _label = default;
        [SerializeField] private RectTransform _outlineBorderRect = default;
        [SerializeField] private UITheme _theme = default;
        [SerializeField] private bool _iconOnlyMode = default;
        
        /// <summary>
        /// When non-empty, names a theme colour used as the resting background instead of the
        /// theme's Dark colour.
        /// </summary>
        [SerializeField] private string _overrideColorName = default;
        
        private Color _baseColor;
        private Image _outlineBorderImg;
        private RectTransform _buttonRect;
        private Image _buttonBG;
        /// <summary>
        /// When assigned, receives the background colours in place of the Image on this object.
        /// </summary>
        [SerializeField] private Image _buttonBGOverride = default;

        private InitializationFlag _initialized;

        protected override void Awake()
        {
            base.Awake();
            Initialize();
        }

        public void Initialize()
        {
            // Guards against a second run, since Awake calls this and outside code may call it
            // earlier.
            if (_initialized)
            {
                return;
            }


            if (_buttonBGOverride != null)
            {
                _buttonBG = _buttonBGOverride;
            }
            else
            {
                _buttonBG = GetComponent<Image>();
            }

            if (_outlineBorderRect != null)
            {
                _outlineBorderImg = _outlineBorderRect.GetComponent<Image>();
                // The outline ring stays hidden until a click effect shows it.
                _outlineBorderRect.gameObject.SetActive(false);
            }

            _buttonRect = GetComponent<RectTransform>();

            if (_label == null)
            {
                // Falls back to the first TextMeshPro text in the children, inactive ones
                // included.
                _label = GetComponentInChildren<TextMeshProUGUI>(true);
            }

            if (_theme == null)
            {
                Debug.LogError(name + " has no UITheme assigned");
            }

            if (_overrideColorName != string.Empty)
            {
                _baseColor = _theme.GetColorByName(_overrideColorName);
            }
            else
            {
                _baseColor = _theme.Dark;
            }
            // Icon-only buttons keep a transparent background so only the icon shows.
            _buttonBG.color = !_iconOnlyMode ? _baseColor : Color.clear;


            if (_label != null)
            {
                _label.color = _theme.Bright;
            }
            if (_icon != null)
            {
                _icon.color = _theme.Bright;
            }

            _initialized.Set();
        }

        /// <summary>
        /// Without an assigned icon, adopts the first child Image that is not on this object
        /// itself; if none exists the sprite is not set.
        /// </summary>
        public void SetButtonIcon(Sprite pIcon)
        {
            if (_icon == null)
            {
                foreach (Image img in GetComponentsInChildren<Image>())
                {
                    if (img.gameObject != gameObject)
                    {
                        _icon = img;
                        break;
                    }
                }
            }
            if (_icon != null) _icon.sprite = pIcon;
        }

        public void SetButtonLabel(string text)
        {
            if (_label != null)
            {
                _label.text = text;
            }
        }

        public UITheme GetTheme()
        {
            return _theme;
        }

        public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData bed)
        {
            base.OnPointerDown(bed);
        }

        #region IPointer
        public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData bed)
        {
            base.OnPointerUp(bed);
        }

        public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData bed)
        {
            base.OnPointerExit(bed);

            if (interactable)
            {
                if (!_iconOnlyMode) _buttonBG.color = _baseColor;
                if (_label != null) _label.color = _theme.Bright;
                if (_icon != null) _icon.color = _theme.Bright;
            }
            // OnExit fires even when the button is not interactable, unlike OnEnter below.
            if (OnExit != null)
                OnExit.Invoke();
        }

        public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData bed)
        {
            base.OnPointerEnter(bed);

            if (interactable)
            {
                if (!_iconOnlyMode) _buttonBG.color = _theme.Highlight;
                if (_label != null) _label.color = _theme.White;
                if (_icon != null) _icon.color = _theme.White;

                if (OnEnter != null)
                    OnEnter.Invoke();
            }
        }

        /// <summary>
        /// Handles only Normal and Disabled; hover and selection colours come from the pointer and
        /// select callbacks instead. The initialization check keeps Selectable from calling this
        /// before the background and theme are resolved.
        /// </summary>
        override protected void DoStateTransition(SelectionState state, bool instant)
        {
            if (_initialized)
                switch (state)
                {
                    case SelectionState.Normal:
                        if (!_iconOnlyMode) _buttonBG.color = _baseColor;
                        if (_label != null) _label.color = _theme.Bright;
                        if (_icon != null) _icon.color = _theme.Bright;
                        break;
                    case SelectionState.Disabled:
                        if (!_iconOnlyMode) _buttonBG.color = _theme.Disabled;
                        // Multiplying by (1,1,1,0.5) halves only alpha, so a white with alpha 1
                        // becomes alpha 0.5 while its RGB stays the same.
                        if (_label != null) _label.color = _theme.White * new Color(1, 1, 1, 0.5f);
                        if (_icon != null) _icon.color = _theme.White * new Color(1, 1, 1, 0.5f);
                        break;
                }
        }

        public override void OnSelect(UnityEngine.EventSystems.BaseEventData bed)
        {
            base.OnSelect(bed);

            if (interactable)
            {
                if (_label != null) _label.color = _theme.White;
                if (_icon != null) _icon.color = _theme.White;
                if (!_iconOnlyMode) _buttonBG.color = _theme.Highlight;
            }
            else
            {
                // A non-interactable button that gains selection keeps its disabled background and
                // only tints label and icon with the highlight colour.
                if (_label != null) _label.color = _theme.Highlight;
                if (_icon != null) _icon.color = _theme.Highlight;
            }
        }

        public override void OnDeselect(UnityEngine.EventSystems.BaseEventData bed)
        {
            base.OnDeselect(bed);

            if (interactable)
            {
                if (!_iconOnlyMode) _buttonBG.color = _baseColor;
                if (_label != null) _label.color = _theme.Bright;
                if (_icon != null) _icon.color = _theme.Bright;
            }
            else
            {
                if (!_iconOnlyMode) _buttonBG.color = _theme.Disabled;
                if (_label != null) _label.color = _theme.White * new Color(1, 1, 1, 0.5f);
                if (_icon != null) _icon.color = _theme.White * new Color(1, 1, 1, 0.5f);
            }
        }

        public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Middle clicks are ignored entirely, with no effect and no event.
            if (eventData.button == UnityEngine.EventSystems.PointerEventData.InputButton.Middle)
            {
                return;
            }
            // Plays before the interactable check so a disabled button still gives feedback, as a
            // shake.
            ClickEffect();

            if (interactable)
            {
                if (eventData.button == UnityEngine.EventSystems.PointerEventData.InputButton.Left)
                {
                    if (OnClick != null)
                    {
                        OnClick.Invoke();
                    }
                }
                if (eventData.button == UnityEngine.EventSystems.PointerEventData.InputButton.Right)
                {
                    if (OnRightClick != null)
                    {
                        OnRightClick.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Keyboard or gamepad submit acts like a left click, firing OnClick.
        /// </summary>
        public override void OnSubmit(UnityEngine.EventSystems.BaseEventData eventData)
        {
            ClickEffect();
            if (interactable)
            {
                if (OnClick != null)
                    OnClick.Invoke();
            }
        }

        public void CancelClickEffect()
        {
            // Completing rather than just stopping the tween jumps the shake to its end, putting
            // the button back at its resting position.
            _buttonRect.DOKill(true);
        }

        void ClickEffect()
        {
            if (interactable)
            {
                if (_outlineBorderRect == null)
                {
                    return;
                }

                // Killing both running tweens first restarts the ring from scratch on rapid clicks
                // instead of stacking fades and growths.
                _outlineBorderImg.DOKill();
                _outlineBorderRect.DOKill();

                _outlineBorderRect.gameObject.SetActive(true);
                _outlineBorderImg.color = _theme.White;
                _outlineBorderRect.sizeDelta = Vector2.zero;
                // The ring starts white at zero extra size, fades out over 0.4 seconds and is then
                // hidden, while it grows by 50 by 50 units over one second with a cubic ease-out.
                _outlineBorderImg.DOFade(0f, 0.4f).OnComplete(() =>
                {
                    _outlineBorderRect.gameObject.SetActive(false);
                });
                _outlineBorderRect.DOSizeDelta(new Vector2(50, 50), 1).SetEase(Ease.OutCubic);
            }
            else
            {
                // Completes any running shake first so a new punch starts from the resting
                // position rather than an offset one.
                _buttonRect.DOKill(true);
                if (_outlineBorderRect != null) _outlineBorderRect.gameObject.SetActive(true);
                // Shakes the button around a 10-unit rightward offset over 0.7 seconds, showing
                // the outline for the duration.
                _buttonRect.DOPunchPosition(Vector3.right * 10f, 0.7f).OnComplete(() =>
                {
                    if (_outlineBorderRect != null) _outlineBorderRect.gameObject.SetActive(false);
                });
            }
        }
        #endregion
    }
}



/// <summary>
/// Declares the events a button raises and requires subclasses to handle clicks and submits;
/// FormerlySerializedAs lets values saved under the underscored field names load into these public
/// fields.
/// </summary>
public abstract class GUIButtonBase : Selectable, IPointerClickHandler, ISubmitHandler
{
    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("_onClick")]
    public UnityEvent OnClick;
    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("_onEnter")]
    public UnityEvent OnEnter;
    [SerializeField]
    [UnityEngine.Serialization.FormerlySerializedAsAttribute("_onExit")]
    public UnityEvent OnExit;
    [SerializeField]
    public UnityEvent OnRightClick;
    public abstract void OnPointerClick(PointerEventData eventData);
    public abstract void OnSubmit(BaseEventData eventData);
}
