/*
 * Connects a market button to a market window that it opens and closes. The constructor sets up
 * the button view with the session and routes its click to ToggleMarketWindow. That method closes
 * the window when the stored handle has a nonzero ID and otherwise opens it. Opening goes through
 * the single WindowHandle field, and a MarketPanelControl is created only when the window did not
 * already exist, so reopening an existing window attaches no second controller.
 */
namespace GalroLio.GUI
{
    public class MarketButtonControl
    {
        public MarketButton GUI { get; private set; }
        
        private SessionManager _session;

        private WindowHandle _windowHandleMarket = new WindowHandle();

        public MarketButtonControl(SessionManager session, MarketButton marketButton)
        {
            this.GUI = marketButton;
            
            _session = session;
            this.GUI.Initialize(_session);

            this.GUI.ButtonOpenMarketWindow.OnClick.AddListener(ToggleMarketWindow);
        }

        private void ToggleMarketWindow()
        {
            // A nonzero WindowID is the only test for whether the handle currently refers to an
            // open window.
            if (_windowHandleMarket.WindowID != 0)
            {
                _windowHandleMarket.CloseWindow(_session.WindowManager);
            }
            else
            {
                OpenMarketWindow();
            }
        }

        private void OpenMarketWindow()
        {
            var window = _windowHandleMarket.OpenWindow(_session.WindowManager, _session.GUIElements.Panels.Get<MarketPanel>(0), out bool preExisting);
            // preExisting is true when the handle returned a window that already existed; that
            // window already has a controller, so none is added.
            if (!preExisting)
            {
                new MarketPanelControl(window, _session.PlayerData.Value.CompanyID, _session);
            }
        }
        
        /// <summary>
        /// Calls OpenMarketWindow directly instead of toggling, so calling it from outside never
        /// closes the window.
        /// </summary>
        public void OpenMarketWindowExternally(){ OpenMarketWindow(); }

        /// <summary>
        /// Only the Market bit of the gating flags matters; any other bits set alongside it have no
        /// effect here.
        /// </summary>
        public void SetGating(UIGatingManager.State gatingState) { GUI.SetGating((gatingState & UIGatingManager.State.Market) > 0); }
        
        public void SetVisibility(bool visible) { this.GUI.gameObject.SetActive(visible); }
    }
}
