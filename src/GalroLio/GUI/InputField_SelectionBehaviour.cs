/*
 * Drives the look of a themed text input field from selection, pointer and edit events.
 * Initialization runs once from Awake. It caches the field, its images and its text components,
 * applies the base theme colors and subscribes to the field's end-edit and submit events. The
 * _isBeingEdited flag is set on select and cleared on deselect or end of edit, and it decides
 * whether hover colors apply and whether submitting moves navigation on. Selecting also hides the
 * placeholder and plays a fading, growing outline pulse, while SetInteractableState switches
 * between the normal and disabled color sets.
 */
using DG.Tweening;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class InputField_SelectionBehaviour : MonoBehaviour, ISelectHandler, IDeselectHandler,
                                               IPointerEnterHandler, IPointerExitHandler
    {
        /* ---------- INSPECTOR ------------------------------------------------*/
        [SerializeField] private RectTransform _outlineBorderRect;
        [SerializeField] private UITheme       _theme;

        /* ---------- FIELDS ---------------------------------------------------*/
        private GUINavigationElement _guiNavigation;
        private Image                _outlineBorderImg;
        private Image                _inputFieldImg;
        private GUIInputField        _inputField;
        private TextMeshProUGUI      _placeholder;
        private bool                 _hasPlaceholder;
        private TextMeshProUGUI      _inputText;
        private bool                 _isBeingEdited;
        private bool                 _initialized;

        /* ---------- MONOBEHAVIOUR IMPLEMENTATION -----------------------------*/
        private void Awake()
        {
            Initialize();
        }

        /* ---------- INITIALIZE -----------------------------------------------*/
        private void Initialize()
        {
            if (_initialized == false)
            {
                _inputField = GetComponent<GUIInputField>();
                if (_inputField == null)
                {
                    Debug.LogWarning("couldn't find inputfield", gameObject);
                    // Returning here leaves _initialized false, so SetInteractableState ignores
                    // all later calls.
                    return;
                }

                if (_theme == null)
                {
                    Debug.LogError(name + " has no UITheme assigned");
                }

                _inputFieldImg = _inputField.GetComponent<Image>();
                _outlineBorderImg = _outlineBorderRect.GetComponent<Image>();
                _inputText = _inputField.textComponent.GetComponent<TextMeshProUGUI>();

                // _hasPlaceholder records whether a placeholder exists, so later calls skip it
                // instead of reading a null _placeholder.
                if (_inputField.placeholder != null)
                {
                    _placeholder = _inputField.placeholder.GetComponent<TextMeshProUGUI>();
                    _hasPlaceholder = true;
                }

                _guiNavigation = GetComponent<GUINavigationElement>();

                _inputText.color = _theme.White;
                _inputFieldImg.color = _theme.Dark_Accent;

                _inputField.onEndEdit.AddListener(OnEndEdit);
                _inputField.onSubmit.AddListener(OnSubmit);

                _isBeingEdited = false;
                _initialized = true;
            }
        }

        /* ---------- PUBLIC METHODS -------------------------------------------*/
        public void SetInteractableState(bool pInteractable)
        {
            if (_initialized)
            {
                if (pInteractable)
                {
                    _inputFieldImg.color = _theme.Dark_Accent;
                    _inputText.color = _theme.White;

                    if (_hasPlaceholder)
                    {
                        _placeholder.color = _theme.White;
                    }
                }
                else
                {
                    _inputFieldImg.color = _theme.Disabled;
                    // Multiplying by this color halves only the alpha, so opaque white becomes
                    // white at 0.5 alpha.
                    _inputText.color = _theme.White * new Color(1, 1, 1, 0.5f);

                    if (_hasPlaceholder)
                    {
                        _placeholder.color = _theme.White * new Color(1, 1, 1, 0.5f);
                    }
                }
            }
        }

        private void OnSubmit(string text)
        {
            // The next navigation element is reached only while the field is being edited, and
            // only if a GUINavigationElement sits on the same object.
            if (_isBeingEdited && _guiNavigation != null)
            { _guiNavigation.NextAfterSubmit(); }
        }

        private void OnEndEdit(string text)
        {
            // The idle color is restored only while the flag is still set, so this has no effect
            // once OnDeselect has cleared it.
            if (_isBeingEdited)
            {
                _isBeingEdited = false;
                _inputFieldImg.color = _theme.Dark_Accent;
            }
        }

        public void OnSelect(BaseEventData eventData)
        {
            _isBeingEdited = true;

            if (_hasPlaceholder)
            { _placeholder.gameObject.SetActive(false); }

            // Stretches the text caret to 1.5 times its height.
            _inputField
               .GetComponentInChildren<TMP_SelectionCaret>()
               .transform.localScale = new Vector3(1, 1.5f, 1);

            _inputFieldImg.color = _theme.Selection;

            // Killing running tweens first lets a repeated selection restart the pulse from the
            // reset state instead of stacking onto a half-finished one.
            _outlineBorderImg.DOKill();
            _outlineBorderRect.DOKill();

            _outlineBorderImg.color = _theme.White;
            _outlineBorderRect.localScale = Vector2.one;

            // The outline fades out in 0.4 seconds but keeps growing for a full second, so it is
            // invisible before the scale reaches 1.5 by 2.
            _outlineBorderImg.DOFade(0, 0.4f);
            _outlineBorderRect.DOScale(new Vector2(1.5f, 2.0f), 1.0f)
                              .SetEase(Ease.OutCubic);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _isBeingEdited = false;

            // The placeholder comes back only when the field was left empty.
            if (_inputField.text == string.Empty && _hasPlaceholder)
            { _placeholder.gameObject.SetActive(true); }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover colors are skipped while editing so they don't override the Selection color.
            if (!_isBeingEdited && _inputField.interactable)
            { _inputFieldImg.color = _theme.Highlight; }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!_isBeingEdited && _inputField.interactable)
            { _inputFieldImg.color = _theme.Dark_Accent; }
        }
    }
}
