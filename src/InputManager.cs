using UnityEngine;

public interface IInputReceiver
{
    /// <summary>
    /// Returns whether the receiver consumed the action.
    /// </summary>
    bool HandleInputAction(InputAction action);
    void HandleStateChange(InputStateData state);

    /// <summary>
    /// Called when a receiver is removed or covered by another one.
    /// </summary>
    void OnFocusLost(InputStates states, FocusLostReason reason);
    void OnFocus(InputStates states, FocusReason reason);

    /// <summary>
    /// Lets a receiver stop a movement state from reaching those below it.
    /// </summary>
    bool BlocksState(InputState state);
}

public enum InputState
{
    MoveUp,
    MoveDown,
    MoveLeft,
    MoveRight,
}

public enum InputAction
{
    Place, // also equals Build on current tool
    Rotate,
    Cancel,
    Submit,
    Use,
    Help,
    TogglePause,
}

// the state of a given key as reported by unity's input system

public enum InputActionTrigger
{
    Up,
    Down,
}

public enum FocusLostReason {
    Removed,
    OverShadowed,
}

public enum FocusReason
{
    Added,
    Reemerged,
}

/// <summary>
/// Raised with the newly hovered object.
/// </summary>
public delegate void HoverChange<T>(T newHover);
public interface IHoverProvider
{
    event HoverChange<GameObject> HoverChanged;
}
