using GalroLio.Backend;
using GalroLio.Console;
namespace GalroLio
{
    /// <summary>
    /// Which of the two menu screens is shown.
    /// </summary>
    public enum MenuMapState
    {
        MainMenu,
        CampaignMap,
    }
}
