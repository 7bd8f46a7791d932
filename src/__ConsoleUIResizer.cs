/*
 * Lets the user drag a handle to resize several panels' widths together. Starting a drag records
 * the mouse position and each panel's width. Each drag event then adds the horizontal mouse
 * movement to those widths, clamped between MinWidth and MaxWidth. Hovering pushes a
 * horizontal-resize cursor onto CursorStack, and leaving pops it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GalroLio.GUI;

public class __ConsoleUIResizer : MonoBehaviour
{
    public RectTransform[] ResizedPanels;
    public float MinWidth;
    public float MaxWidth;

    private float[] _startWidths;
    private Vector2 _startDrag;

    public void OnStartDrag(BaseEventData bed)
    {
        _startDrag = Input.mousePosition;
        _startWidths = new float[ResizedPanels.Length];
        for (int i = 0; i < _startWidths.Length; i++)
        {
            _startWidths[i] = ResizedPanels[i].sizeDelta.x;
        }
    }
    public void OnDrag(BaseEventData bed)
    {
        float deltaX = Input.mousePosition.x - _startDrag.x;
        for (int i = 0; i < _startWidths.Length; i++)
        {
            // Example: a start width of 300 moved by 50 with MaxWidth 320 gives 320.
            ResizedPanels[i].sizeDelta = new Vector2(Mathf.Clamp(_startWidths[i] + deltaX, MinWidth, MaxWidth), ResizedPanels[i].sizeDelta.y);
        }
    }

    public void OnPonterEnter(BaseEventData bed)
    {
        CursorStack.PushCursor(CursorStack.CursorType.HorizontalResize);
    }

    public void OnPointerExit(BaseEventData bed)
    {
        CursorStack.PopCursor();
    }

    /// <summary>
    /// Puts the default system cursor back when this component is disabled.
    /// </summary>
    private void OnDisable()
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }
}
