/*
 * Connects the research button to the global research window. It opens or closes the window
 * through one window handle and shows or gates the button on request.
 */
using GalroLio.GUI;

namespace GalroLio.GUI
{
	public class ResearchButtonControl
	{
		#region Members

		SessionManager _session;
		WindowHandle _windowHandleResearch = new WindowHandle();

		#endregion
		
		#region Properties

		public ResearchButton GUI { get; private set; }

		#endregion
		
		#region Constructors
		public ResearchButtonControl(SessionManager session, ResearchButton researchButton)
		{
			GUI = researchButton;
			_session = session;
			GUI.Initialize(_session);
			GUI.ButtonOpenResearchWindow.OnClick.AddListener(ToggleResearchWindow);
		}
		#endregion
		
		#region Methods
		
		private void ToggleResearchWindow()
		{
			// A non-zero window ID on the handle is treated as the window being open.
			if (_windowHandleResearch.WindowID != 0)
			{
				_windowHandleResearch.CloseWindow(_session.WindowManager);
			}
			else
			{
				OpenResearchWindow();
			}
		}
		
		private void OpenResearchWindow()
		{
			var researchWindow = _windowHandleResearch.OpenWindow<GlobalResearchPanel>(_session.WindowManager, _session.GUIElements.Panels.Get<GlobalResearchPanel>(), out bool wasAlreadyOpen);
			// A new panel control is created only when the window was not already open, so the
			// same window never gets a second control.
			if (!wasAlreadyOpen)
			{
				new GlobalResearchPanelControl(researchWindow, _session.PlayerData.Value, _session);
			}
		}

		public void ToggleResearchWindowExternally(bool dontCloseWhenOpen)
		{
			if (dontCloseWhenOpen)
			{
				OpenResearchWindow();
			}
			else
			{
				ToggleResearchWindow();
			}
		}

		public void SetGating(UIGatingManager.State gatingState)
		{
			// Research gating is on when the Research bit is set in the flags.
			GUI.SetGating((gatingState & UIGatingManager.State.Research) > 0);
		}

		public void SetVisibility(bool visible)
		{
			GUI.gameObject.SetActive(visible);
		}

		#endregion

	}
}
