// Stand-in for Unity's UnityEngine.UI.Slider: range, whole-number steps, value and its event are kept; nothing is drawn.
// A horizontal slider, left to right: a move event left or right steps it as Unity's does.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IMoveHandler
    {
        [System.Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
            }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // A whole number, or a tenth of the range.
        private float stepSize
        {
            get { return m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f; }
        }

        public void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }

            Set(eventData.moveDir == MoveDirection.Left ? m_Value - stepSize : m_Value + stepSize);
        }

        // Clamped to the range (and rounded for whole numbers); the event fires when the value changes.
        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
            {
                newValue = Mathf.Round(newValue);
            }

            if (m_Value == newValue)
            {
                return;
            }

            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }
    }
}
