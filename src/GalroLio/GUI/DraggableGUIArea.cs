/*
 * Forwards the pointer-down mouse position to a parent DraggableGUIElement, which must be set with
 * SetParentDraggableElement before any press arrives.
 */
namespace GalroLio.GUI {
using UnityEngine;
using UnityEngine.EventSystems;

public class DraggableGUIArea : MonoBehaviour, IPointerDownHandler
{

    private DraggableGUIElement _parentElement;

    public void SetParentDraggableElement(DraggableGUIElement parentElement) {
        this._parentElement = parentElement;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        this._parentElement.SetStartMousePosition(eventData.currentInputModule.input.mousePosition);
    }
}
}
