using System.Collections.Generic;

namespace GalroLio
{
    /// <summary>
    /// States that run side by side: they are activated, updated and deactivated together, in the
    /// order they were added; deactivated in reverse, so input receivers they push come off the
    /// stack top first.
    /// </summary>
    public class StateList
    {
        private readonly List<IState> _states = new List<IState>();

        public void Add(params IState[] states)
        {
            _states.AddRange(states);
        }

        public void Activate()
        {
            for (int i = 0; i < _states.Count; i++)
            {
                _states[i].Activate();
            }
        }

        public void Deactivate()
        {
            for (int i = _states.Count - 1; i >= 0; i--)
            {
                _states[i].Deactivate();
            }
        }

        public void DoUpdate()
        {
            for (int i = 0; i < _states.Count; i++)
            {
                _states[i].DoUpdate();
            }
        }
    }
}
