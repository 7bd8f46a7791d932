using System.Collections.Generic;

/// <summary>
/// A cache that holds looks for body types, used in the looks preview
/// </summary>
public class CharacterLookCache
{
    /// <summary>
    /// One look per body type; caching again for the same body type replaces the previous entry.
    /// </summary>
    private Dictionary<ushort, CachedLook> _cache;

    public void Initialize()
    {
        _cache = new Dictionary<ushort, CachedLook>();
    }

    /// <summary>
    /// Caches a look for a body type
    /// </summary>
    public void CacheLook(ushort bodyType, ushort[] lookParts, ushort[] colorStyles)
    {
        // The arrays are stored by reference, so later changes to the caller's arrays show up in
        // the cache.
        _cache[bodyType] = new CachedLook { LookParts = lookParts, ColorStyles = colorStyles };
    }

    /// <summary>
    /// Checks if the cache has a look that is cached for the given body type
    /// </summary>
    public bool ContainsLookForBodyType(ushort bodyType)
    {
        return _cache.ContainsKey(bodyType);
    }

    /// <summary>
    /// Returns false and sets both outputs to null when nothing is cached for the body type.
    /// </summary>
    public bool GetCachedLook(ushort bodyType, out ushort[] lookParts, out ushort[] colorStyles)
    {
        bool success = _cache.ContainsKey(bodyType);
        if (success)
        {
            lookParts = _cache[bodyType].LookParts;
            colorStyles = _cache[bodyType].ColorStyles;
        }
        else
        {
            lookParts = null;
            colorStyles = null;
        }
        return success;
    }

    struct CachedLook
    {
        public ushort[] LookParts;
        public ushort[] ColorStyles;
    }
}
