namespace GalroLio.GUI
{
    /// <summary>
    /// The toggle on a main bar that opens and closes its flyout panel; the bar shows the flyout
    /// from the toggle's value.
    /// </summary>
    public class GUIToggle_Flyout : GUIToggle
    {
    }
}
