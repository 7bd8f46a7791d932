/*
 * Decides whether an entity passes a state-based filter by asking the session's state synchronizer
 * at check time. An entity passes if it has at least one included state, none of the excluded
 * states, and an ID not in the excluded list. SetFilter sets all three arrays together,
 * SetExcludedEntities replaces only the ID list, and ClearFilter resets everything to empty.
 */
namespace GalroLio
{
    public class StateTypeFilter : IEntityFilter
    {
        public StateType[] IncludedStates { get; private set; }
        public StateType[] ExcludedStates { get; private set; }
        public uint[] ExcludedEntities { get; private set; }

        private SessionManager _session;

        public StateTypeFilter(SessionManager session)
        {
            _session = session;
            IncludedStates = new StateType[0];
            ExcludedStates = new StateType[0];
            ExcludedEntities = new uint[0];
        }

        public void SetFilter(StateType[] includedStates, StateType[] excludedStates, uint[] excludedEntities)
        {
            // The arrays are stored by reference, so if the caller later changes their contents,
            // the filter changes too.
            IncludedStates = includedStates;
            ExcludedStates = excludedStates;
            ExcludedEntities = excludedEntities;
        }

        public void SetExcludedEntities(uint[] excludedEntities)
        {
            ExcludedEntities = excludedEntities;
        }

        public void ClearFilter()
        {
            IncludedStates = new StateType[0];
            ExcludedStates = new StateType[0];
            ExcludedEntities = new uint[0];
        }

        public bool CheckFilterForEntity(uint entityID)
        {
            bool hasIncludedStates = false;
            for (int i = 0; i < IncludedStates.Length; i++)
            {
                hasIncludedStates = hasIncludedStates || _session.StateSync.HasObjectState(entityID, IncludedStates[i]);
            }
            
            // With no included states, which is the case after construction or ClearFilter, every
            // entity is rejected here.
            if (!hasIncludedStates)
            {
                return false;
            }
            
            for (int i = 0; i < ExcludedStates.Length; i++)
            {
                if (_session.StateSync.HasObjectState(entityID, ExcludedStates[i])) return false;
            }

            for (int i = 0; i < ExcludedEntities.Length; i++)
            {
                if (entityID == ExcludedEntities[i]) return false;
            }

            return true;
        }
    }
}
