namespace GalroLio.GUI
{
    /// <summary>
    /// Outcome of showing milestone content, reported to MilestonesPanel.IControl. Nothing in the game
    /// reports one yet, so it has no values.
    /// </summary>
    public enum ContentDisplayResult
    {
    }
}
