namespace GalroLio.GUI
{
	using engineflats;

	/// <summary>
	/// Binds a milestones panel to state sync: milestone definitions must be loaded from the JSON
	/// state before company milestone state is applied to the panel.
	/// </summary>
	public class MilestonesPanelControl : MilestonesPanel.IControl
	{
		private readonly SessionManager _session;
		/// <summary>
		/// Gate for OnMilestonesUpdated; company state that arrives before the definitions only
		/// activates the panel.
		/// </summary>
		private bool jsonWasLoaded = false;

		/// <summary>
		/// Construct a milestones panel
		/// </summary>
		public MilestonesPanelControl(SessionManager session, MilestonesPanel panel)
		{
			Panel = panel;
			_session = session;
			Panel.Initialize(this, session);

			// JSON data arrives first
			PanelStateWatcher.WatchUpdates(Panel, 1, _session.StateSync, OnMilestonesJsonUpdated,
					StateType.MilestoneJsonStateType); // 110
			// The GlobalState for the company Milestones state arrives next
			PanelStateWatcher.WatchUpdates(Panel, session.PlayerData.Value.CompanyID, _session.StateSync,
					OnMilestonesUpdated, StateType.MilestoneStateType); // 109
			PanelStateWatcher.WatchUpdates(Panel, _session.StateSync, OnProgressUpdated, StateType.ProgressStateType); // 96
		}

		public MilestonesPanel Panel { get; private set; }

		/// <summary>
		/// Activates the panel on any company milestone state, but forwards the state only once
		/// definitions are loaded.
		/// </summary>
		private void OnMilestonesUpdated(uint companyID, FlatBuffers.ByteBuffer stateBuffer)
		{
			if (Panel.gameObject.activeSelf == false)
			{
				Panel.Activate();
			}

			MilestoneState newState = MilestoneState.GetRootAsMilestoneState(stateBuffer);
			if (jsonWasLoaded)
				Panel.MilestonesUpdated(newState);
		}

		private void OnMilestonesJsonUpdated(uint globalEntity, FlatBuffers.ByteBuffer stateBuffer)
		{
			MilestoneJsonState jsonState = MilestoneJsonState.GetRootAsMilestoneJsonState(stateBuffer);
			Milestones milestonesData = MilestoneDataLoader.LoadMilestoneDataFile(jsonState.MilestoneJsonFile, _session.AssetCollection);

			Panel.LoadScriptData(milestonesData);
			// Set after LoadScriptData so the forwarded update below sees loaded definitions.
			jsonWasLoaded = true;

			//Spotcheck as global state might arrive at a later time. If it is already present, call OnMilestonesUpdated
			if (_session.StateSync.HasObjectState(_session.PlayerData.Value.CompanyID, StateType.MilestoneStateType))
			{
				// Replays company state that arrived before the JSON, since its earlier callback
				// skipped the panel update.
				FlatBuffers.ByteBuffer milestoneStateBuffer = _session.StateSync.GetStateOfObject(_session.PlayerData.Value.CompanyID, StateType.MilestoneStateType);
				OnMilestonesUpdated(_session.PlayerData.Value.CompanyID, milestoneStateBuffer);
			}

		}

		public void OnProgressUpdated(uint entity, FlatBuffers.ByteBuffer buffer)
		{
		}

		/// <summary>
		/// Shows the panel in expanded state
		/// </summary>
		public void ExpandPanel()
		{
			Panel.ExpandPanel();
		}

		public void SetVisibility(bool visible)
		{
			Panel.gameObject.SetActive(visible);
		}

		/// <summary>
		/// The panel does not report display results yet, so nothing follows from one.
		/// </summary>
		void MilestonesPanel.IControl.NotifyContentDisplayResult(ContentDisplayResult result)
		{
		}
	}
}
