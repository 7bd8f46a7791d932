/*
 * Lets an entity pass only if its ID is in the array given to SetFilter; ClearFilter installs an
 * empty array, after which every check returns false.
 */
namespace GalroLio
{
    public class EntityIDFilter : IEntityFilter
    {
        public uint[] IncludedEntities { get; private set; }

        public void SetFilter(uint[] includedEntities)
        {
            IncludedEntities = includedEntities;
        }

        public void ClearFilter()
        {
            IncludedEntities = new uint[0];
        }

        public bool CheckFilterForEntity(uint entityID)
        {
            // A linear scan, so the cost grows with the array length; duplicate IDs do not change
            // the result.
            for (int index = 0; index < IncludedEntities.Length; ++index)
            {
                if (IncludedEntities[index] == entityID)
                    return true;
            }
            return false;
        }
    }
}
