/*
 * Plays interface sounds from an assigned UISoundTheme on pointer enter, exit, press and release,
 * on enable and disable, and on text changes when the object carries a TMP input field. Every call
 * checks the theme for null first, so with no theme assigned the component is silent and does
 * nothing else.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    public class GUISound : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] UISoundTheme _soundTheme;

        private void Awake()
        {
            var inputField = GetComponent<TMPro.TMP_InputField>();

            // The listener checks the theme on each change, so a theme assigned after Awake is
            // still used.
            if (inputField != null)
            inputField.onValueChanged.AddListener(value =>
            {
                if (_soundTheme != null)
                    _soundTheme.PlayTextChangeSound();
            });
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_soundTheme != null)
            {
                _soundTheme.PlayHoverEnter();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_soundTheme != null)
            {
                _soundTheme.PlayHoverExit();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_soundTheme != null)
            {
                // Left and right buttons play separate sounds; any other button, such as the
                // middle one, plays nothing.
                if (eventData.button == PointerEventData.InputButton.Left)
                    _soundTheme.PlayMouseDown();
                else if (eventData.button == PointerEventData.InputButton.Right)
                    _soundTheme.PlayMouseDown_Right();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_soundTheme != null)
            {
                // Release follows the same button mapping as press.
                if (eventData.button == PointerEventData.InputButton.Left)
                    _soundTheme.PlayMouseUp();
                else if (eventData.button == PointerEventData.InputButton.Right)
                    _soundTheme.PlayMouseUp_Right();
            }
        }

        private void OnEnable()
        {
            // Unity calls this on every activation, so the sound also plays when the object is
            // first enabled.
            if (_soundTheme != null)
                _soundTheme.PlayEnableSound();
        }

        private void OnDisable()
        {
            if (_soundTheme != null)
                _soundTheme.PlayDisableSound();
        }
    }
}
