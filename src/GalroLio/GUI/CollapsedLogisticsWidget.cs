using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// The small icon a logistics widget shows while collapsed. It stands for the whole entity: its
    /// pointer and drag events carry no slot (null), and clicking it expands the widget.
    /// </summary>
    public class CollapsedLogisticsWidget : MonoBehaviour,
        IBeginDragHandler, IEndDragHandler, IDragHandler,
        IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField] private UITheme _uiTheme = default;
        [SerializeField] private Image _icon = default;
        [SerializeField] private Image _frame = default;
        [SerializeField] private StaticGUITooltip _tooltip = default;

        public event Action Clicked;
        public event Action<LogisticsWidgetSlot> SlotEntered;
        public event Action<LogisticsWidgetSlot> SlotExited;
        public event Action<LogisticsWidgetSlot, PointerEventData.InputButton> DraggingBegun;
        public event Action DraggingEnded;

        public void SetIcon(Sprite icon)
        {
            _icon.sprite = icon;
        }

        public void SetTooltip(string text)
        {
            _tooltip.Text = text;
        }

        /// <summary>
        /// Same levels as LogisticsWidgetSlot.DepthHighlight: -1 and 0 plain, 1 input colour, 2
        /// selection colour.
        /// </summary>
        public void DepthHighlight(int depth)
        {
            if (depth == -1 || depth == 0)
            {
                _frame.color = Color.white;
            }
            else if (depth == 1)
            {
                _frame.color = _uiTheme.InputColor;
            }
            else if (depth == 2)
            {
                _frame.color = _uiTheme.Selection;
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Clicked?.Invoke();
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            SlotEntered?.Invoke(null);
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            SlotExited?.Invoke(null);
        }

        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            DraggingBegun?.Invoke(null, eventData.button);
        }

        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            DraggingEnded?.Invoke();
        }

        /// <summary>
        /// Empty, but needed: begin and end drag only reach objects that also handle drag.
        /// </summary>
        void IDragHandler.OnDrag(PointerEventData eventData)
        {
        }
    }
}
