/*
 * Lets the user step through a list of strings with left and right buttons, showing the current
 * one in LabelField. ChangeEntry wraps at both ends and raises SelectionChanged only when the
 * index actually changes. Assigning TextOptions or calling SetEntryToIndex updates the label
 * without raising the event.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_VerticalTextOption: MonoBehaviour
{
    private string[] textOptions;
    public TextMeshProUGUI LabelField;
    public Button ButtonLeft;
    public Button ButtonRight;
    public int CurrentEntry;

    public string[] TextOptions
    {
        get { return textOptions; }
        set
        {
            textOptions = value;
            // Resets the label to the first option, so the array needs at least one entry.
            SetEntryToIndex(0);
        }
    }

    /// <summary>
    /// Starting with an empty delegate lets it be invoked without a null check.
    /// </summary>
    private event Action<int> SelectionChangedTriggered = delegate { };

    public event Action<int> SelectionChanged
    {
        add { SelectionChangedTriggered += value; }
        remove { SelectionChangedTriggered -= value; }
    }

    public void SetActiveState(bool pIsActive)
    {
        ButtonLeft.enabled = pIsActive;
        ButtonRight.enabled = pIsActive;
    }

    public void SetEntryToIndex(int index)
    {
        CurrentEntry = index;
        LabelField.text = TextOptions[CurrentEntry];
    }

    public void ChangeEntry(int changeAmount)
    {
        int tmpCurrentEntry = CurrentEntry;

        CurrentEntry += changeAmount;
        // Out-of-range values jump to the opposite end rather than wrapping by the remainder. With
        // 3 options, 2 + 1 goes to 0, 0 - 1 goes to 2, and 0 + 5 also goes to 0.
        if (CurrentEntry > TextOptions.Length - 1)
        {
            CurrentEntry = 0;
        }
        else if (CurrentEntry < 0)
        {
            CurrentEntry = TextOptions.Length - 1;
        }
        LabelField.text = TextOptions[CurrentEntry];

        // With a single option, any step wraps back to the same index, so no event is raised.
        if (tmpCurrentEntry != CurrentEntry)
        {
            SelectionChangedTriggered(CurrentEntry);
        }

    }
}
