namespace GalroLio.GUI
{
    /// <summary>
    /// Keys of the value slots of a DefaultLongListItemModel. Each kind of slot (uint, text,
    /// sprite) is counted on its own, so ID, Name and Icon are all the first slot of their kind.
    /// </summary>
    public static class DataField
    {
        public const int ID = 0;
        public const int Name = 0;
        public const int Icon = 0;
        /// <summary>
        /// The second sprite: a small symbol shown beside the icon.
        /// </summary>
        public const int Sub = 1;
    }
}
