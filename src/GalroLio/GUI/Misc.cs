namespace GalroLio.GUI
{
    /// <summary>
    /// Variant indices in the GUI elements' Misc list.
    /// </summary>
    public enum Misc
    {
        RisingTextInfo
    }
}
