// Stand-in for TextMeshPro's TMP_InputField (namespace TMPro): text with its events, focus through
// EventSystem.current as in Unity. Typing: whoever types sets `text` while the field is focused; Return
// (or keypad Enter) pressed in that frame submits: onSubmit, then onEndEdit as the field loses focus;
// Escape ends the edit and deselects the field.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IUpdateSelectedHandler, IPointerClickHandler
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [System.Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [System.Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [System.Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] private SelectionEvent m_OnDeselect = new SelectionEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private OnValidateInput m_OnValidateInput;

        private bool m_AllowInput;
        private bool m_ShouldActivateNextUpdate;
        private int m_CaretPosition;
        private TMP_SelectionCaret m_Caret;

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public bool isFocused => m_AllowInput;

        public int caretPosition
        {
            get { return Mathf.Clamp(m_CaretPosition, 0, m_Text.Length); }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public TMP_Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public SubmitEvent onSubmit
        {
            get { return m_OnSubmit; }
            set { m_OnSubmit = value; }
        }

        public SelectionEvent onSelect
        {
            get { return m_OnSelect; }
            set { m_OnSelect = value; }
        }

        public SelectionEvent onDeselect
        {
            get { return m_OnDeselect; }
            set { m_OnDeselect = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // Kept for typed characters; setting `text` is not validated, as in TextMeshPro.
        public OnValidateInput onValidateInput
        {
            get { return m_OnValidateInput; }
            set { m_OnValidateInput = value; }
        }

        protected void SetText(string value, bool sendCallback)
        {
            if (value == null)
            {
                value = string.Empty;
            }

            if (m_Text == value)
            {
                return;
            }

            m_Text = value.Replace("\0", string.Empty);
            if (m_CaretPosition > m_Text.Length)
            {
                m_CaretPosition = m_Text.Length;
            }

            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }

            UpdateLabel();
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }

            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
        }

        public void MoveTextEnd(bool shift)
        {
            m_CaretPosition = m_Text.Length;
        }

        // As in TextMeshPro, the field is focused at the next LateUpdate, which also selects it in
        // EventSystem.current. (TextMeshPro also wants a text component with a font; nothing is drawn here.)
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }

            m_ShouldActivateNextUpdate = true;
        }

        private void ActivateInputFieldInternal()
        {
            if (EventSystem.current == null)
            {
                return;
            }

            if (EventSystem.current.currentSelectedGameObject != gameObject)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }

            m_AllowInput = true;
            m_CaretPosition = m_Text.Length;
            UpdateLabel();
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }

            m_AllowInput = false;
            UpdateLabel();
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            m_OnDeselect.Invoke(m_Text);
        }

        // As in TextMeshPro, a left click focuses the field, whether it is still selected or not.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ActivateInputField();
            }
        }

        // The event system sends this to the selected object every frame.
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!isFocused)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                m_OnSubmit.Invoke(m_Text);
                DeactivateInputField();
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                // As in TextMeshPro, Escape ends the edit and lets the field go.
                DeactivateInputField();
                EventSystem.current.SetSelectedGameObject(null);
            }

            eventData.Use();
        }

        protected virtual void LateUpdate()
        {
            if (m_ShouldActivateNextUpdate)
            {
                if (!isFocused)
                {
                    ActivateInputFieldInternal();
                    m_ShouldActivateNextUpdate = false;
                    return;
                }

                m_ShouldActivateNextUpdate = false;
            }
        }

        // As in TextMeshPro, the caret is a child object created beside the text component.
        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Caret == null && m_TextComponent != null)
            {
                GameObject go = new GameObject("Caret");
                m_Caret = go.AddComponent<TMP_SelectionCaret>();
                go.transform.SetParent(m_TextComponent.transform.parent, false);
                go.transform.SetAsFirstSibling();
            }

            UpdateLabel();
        }

        protected override void OnDisable()
        {
            m_ShouldActivateNextUpdate = false;
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
