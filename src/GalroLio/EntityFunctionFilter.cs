namespace GalroLio
{
    /// <summary>
    /// Filters entities through an arbitrary predicate; with no predicate set every entity passes.
    /// </summary>
    public class EntityFunctionFilter : IEntityFilter
    {
        public delegate bool FilterFunction(uint entityID);

        // Empty functions have a jump function, which costs performance, so use null objects by default.
        private FilterFunction _filter = null;

        public void SetFilter(FilterFunction filter)
        {
            _filter = filter;
        }

        public void ClearFilter()
        {
            _filter = null;
        }
        
        public bool CheckFilterForEntity(uint entityID)
        {
            // Null filter means accept all, avoiding a call through an empty delegate.
            return (_filter == null || _filter(entityID));
        }
    }
}
