
/*
 * Holds the plot map panel and session given at construction and defines no further behaviour.
 */
namespace GalroLio.GUI
{
    public class PlotMapPanelControl : PlotMapPanel.IControl
    {
        PlotMapPanel _panel;
        SessionManager _session;
        
        public PlotMapPanelControl(PlotMapPanel panel, SessionManager session)
        {
            _panel = panel;
            _session = session;
        }
    }
}
