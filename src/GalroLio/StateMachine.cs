namespace GalroLio
{
    /// <summary>
    /// Holds at most one active state. Changing deactivates the current state before the next one
    /// is activated; null means no state.
    /// </summary>
    public class StateMachine<T> where T : class, IState
    {
        public T Current { get; private set; }

        /// <summary>
        /// Changing to the current state does nothing, so it is not re-entered.
        /// </summary>
        public void Change(T next)
        {
            if (next == Current)
            {
                return;
            }

            var previous = Current;
            Current = null;
            if (previous != null)
            {
                previous.Deactivate();
            }

            Current = next;
            if (next != null)
            {
                next.Activate();
            }
        }

        public void DoUpdate()
        {
            if (Current != null)
            {
                Current.DoUpdate();
            }
        }
    }
}
