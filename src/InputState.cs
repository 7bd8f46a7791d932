/*
 * Holds the on/off status and last transition time for every InputState value, one InputStateData
 * per enum member created up front by InputStates and changed only through ChangeState or copying.
 */
using System;
using System.Collections.Generic;

public class InputStateData
{
    public InputStateData(InputState state)
    {
        InputState = state;
    }

    public readonly InputState InputState;

    public bool IsActive { get; private set; }

    public float LastChangeTime { get; private set; }

    /// <summary>
    /// Calls with the current value are ignored, so LastChangeTime keeps the time of the real
    /// transition.
    /// </summary>
    internal void ChangeState(bool active, float currentTime)
    {
        if(IsActive == active)
        {
            return;
        }

        IsActive = active;
        LastChangeTime = currentTime;
    }

    internal void CopyState(InputStateData state)
    {
        IsActive = state.IsActive;
        LastChangeTime = state.LastChangeTime;
    }
}

public class InputStates
{
    private readonly InputStateData[] _stateData;

    public InputStates()
    {
        var states = Enum.GetValues(typeof(InputState));
        _stateData = new InputStateData[states.Length];
        for(int i = 0; i < _stateData.Length; i++)
        {
            var s = (InputState)states.GetValue(i);
            _stateData[i] = new InputStateData(s);
        }
    }

    /// <summary>
    /// Indexes by the enum's numeric value, so the enum's values must run 0, 1, 2 and so on for the
    /// lookup to hit the matching entry.
    /// </summary>
    public InputStateData QueryState(InputState state)
    {
        return _stateData[(int)state];
    }

    public IEnumerable<InputStateData> States()
    {
        return _stateData;
    }

    internal void CopyFrom(InputStates states)
    {
        for(int i = 0; i < _stateData.Length; i++)
        {
            _stateData[i].CopyState(states._stateData[i]);
        }
    }
}
