namespace GalroLio
{
    /// <summary>
    /// Managed copy of an item's kind and id (the engineflats.ItemType struct is read-only and tied to
    /// its buffer), used by the logistics models and widgets.
    /// </summary>
    public struct ItemType
    {
        public uint Id;
        public engineflats.ItemTypes Type;
    }
}
