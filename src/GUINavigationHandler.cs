/*
 * Moves keyboard focus along an ordered array of navigation elements, with Tab going forward and
 * Shift+Tab backward. Initialize must run before any input is handled: it gives each element its
 * array index as NavID and optionally selects the start element. _currentSelection is the shared
 * cursor that elements update through SetCurrentSelection before calling Next or Jump.
 */
using UnityEngine;
using DG.Tweening;

public class GUINavigationHandler : MonoBehaviour
{
    public int StartingObjectID;
    public bool SelectStartObject;
    public GUINavigationElement[] NavigationPath;
    public bool CircularNavigation;

    private bool _isInitialized = false;
    int _currentSelection = 0;

    public void Initialize()
    {
        _currentSelection = StartingObjectID;

        for (int i = 0; i < NavigationPath.Length; i++)
        {
            NavigationPath[i].Initialize(i, this);
        }

        if(SelectStartObject)
            NavigationPath[_currentSelection].Select();

        _isInitialized = true;
    }

    public void Update()
    {
        if (_isInitialized && Input.GetKeyDown(KeyCode.Tab))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                Previous();
            }
            else
            {
                Next();
            }
        }
    }

    /// <summary>
    /// Makes the element the current one, as one selected by the mouse is not yet.
    /// </summary>
    public void SetCurrentSelection(int navID)
    {
        _currentSelection = navID;
    }

    public void Jump()
    {
        // The jump target's NavID is the path index set in Initialize; the current index moves
        // there and the target element is selected.
        if (NavigationPath[NavigationPath[_currentSelection]._jumpTargetOnEnter.NavID].IsSelectable())
        {
            int lastSelected = _currentSelection;
            _currentSelection = NavigationPath[_currentSelection]._jumpTargetOnEnter.NavID;
            NavigationPath[lastSelected]._jumpTargetOnEnter.Select();
        }
    }

    public void Next()
    {
        int start = _currentSelection;
        // At most one pass over the path: with 3 elements, circular, starting at 2, it tries 0, 1,
        // then 2.
        for (int attempts = 0; attempts < NavigationPath.Length; attempts++)
        {
            if (_currentSelection == NavigationPath.Length - 1)
            {
                // Without circular navigation the last index stays put. If no selectable element
                // is found after one pass, the earlier selection is kept.
                if (CircularNavigation)
                    _currentSelection = 0;
            }
            else
                _currentSelection++;

            if (NavigationPath[_currentSelection].IsSelectable())
            {
                NavigationPath[_currentSelection].Select();
                return;
            }
        }
        // No selectable element found, so the cursor returns to where it began.
        _currentSelection = start;
    }

    /// <summary>
    /// Steps back one index, wrapping to the end when circular, and recurses until it reaches a
    /// selectable element.
    /// </summary>
    public void Previous()
    {
        if (_currentSelection > 0)
            _currentSelection--;
        else if (CircularNavigation)
            _currentSelection = NavigationPath.Length - 1;

        if (NavigationPath[_currentSelection].IsSelectable())
            NavigationPath[_currentSelection].Select();
        else
            Previous();
    }
}
