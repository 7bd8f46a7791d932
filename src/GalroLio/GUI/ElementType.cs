namespace GalroLio.GUI
{
    /// <summary>
    /// Broad kinds of GUI elements.
    /// </summary>
    public enum ElementType
    {
        Generic, // Less specific elements used wherever appropriate
        Panel,
        Widget,
        Hologram,
        Misc, // Miscellaneous elements without clear categorization
    }
}
