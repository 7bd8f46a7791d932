/*
 * Wraps one Selectable as a step in a GUINavigationHandler's path, storing the index the handler
 * assigned and forwarding selection calls to it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GUINavigationElement : MonoBehaviour
{
    private Selectable Selectable;

    public GUINavigationElement _jumpTargetOnEnter;

    private GUINavigationHandler _navHandler;
    [HideInInspector] public int NavID;

    public void Initialize(int pNavID, GUINavigationHandler pNavHandler)
    {
        Selectable = GetComponent<Selectable>();

        _navHandler = pNavHandler;
        NavID = pNavID;
    }

    public void Select()
    {
        Selectable.Select();
    }

    public bool IsSelectable()
    {
        return Selectable.interactable;
    }

    /// <summary>
    /// Records this element as current first, so moving on starts from here even when it was
    /// selected by mouse.
    /// </summary>
    public void NextAfterSubmit()
    {
        _navHandler.SetCurrentSelection(NavID);
        if (_jumpTargetOnEnter != null)
            _navHandler.Jump();
        else
            _navHandler.Next();
    }
}
