
/*
 * Wires the manual button to the GoodCompanion panel. The button toggles the panel open or closed.
 * The button's NewPageCount rises by each batch of added pages and drops by one for each clicked
 * new page; for example, adding 3 pages and then clicking one leaves a count of 2.
 */
namespace GalroLio.GUI
{
	public class ManualButtonControl
	{
        SessionManager _session;
        WindowHandle _windowHandleManual = new WindowHandle();
        
        public ManualButton GUI { get; private set; }

        public ManualButtonControl(SessionManager session, ManualButton manualButton)
        {
            GUI = manualButton;
            _session = session;
            _session.GoodCompanion.NewPagesAdded += OnNewPagesAdded;
            _session.GoodCompanion.NewPageClicked += OnNewPageClicked;

            GUI.Initialize(_session);
            GUI.ButtonOpenManualWindow.OnClick.AddListener(ToggleManualWindow);
        }

        void ToggleManualWindow()
        {
            // Chooses by the panel's current IsOpen state, so one listener serves both opening and
            // closing.
            if(_session.GoodCompanion.IsOpen)
            {
                _session.GoodCompanion.ClosePanel();
            }
            else
            {
                _session.GoodCompanion.OpenPanel();
            }
        }

        public void OpenManualWindowExternally()
        {
            _session.GoodCompanion.OpenPanel();
        }

        public void SetVisibility(bool visible)
        {
            GUI.gameObject.SetActive(visible);
        }

        void OnNewPagesAdded(int pageCount)
        {
            GUI.NewPageCount += pageCount;
        }

        void OnNewPageClicked()
        {
            GUI.NewPageCount -= 1;
        }
	}
}
