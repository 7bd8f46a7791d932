namespace GalroLio.GUI
{
    using engineflats;

    /// <summary>
    /// Binds the challenge panel to state sync: the level's progress and goals are global states of
    /// object 1, beside the level identifier that names the challenge's data.
    /// </summary>
    public class ChallengePanelControl
    {
        private readonly SessionManager _session;
        private readonly ChallengePanel _panel;

        public ChallengePanelControl(SessionManager session, ChallengePanel panel)
        {
            _panel = panel;
            _session = session;
            _panel.Initialize(session.Levels, session.InputHandler);

            // Progress first: it loads the challenge's data, which the goals are shown with.
            PanelStateWatcher.WatchUpdates(_panel, 1, _session.StateSync, OnProgressUpdated, StateType.ProgressStateType);
            PanelStateWatcher.WatchUpdates(_panel, 1, _session.StateSync, OnGoalsUpdated, StateType.GoalsStateType);
        }

        private void OnProgressUpdated(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            // The panel is made only once the level identifier exists (MainGameState.Activate).
            FlatBuffers.ByteBuffer levelIdentifierBuffer = _session.StateSync.GetStateOfObject(1, StateType.LevelIdentifierStateType);
            LevelIdentifier levelIdentifier = LevelIdentifier.GetRootAsLevelIdentifier(levelIdentifierBuffer);
            _panel.UpdateProgress(ProgressState.GetRootAsProgressState(buffer), levelIdentifier.Identifier);
        }

        private void OnGoalsUpdated(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            _panel.UpdateGoals(GoalsState.GetRootAsGoalsState(buffer));
        }

        public void SetVisibility(bool visible)
        {
            _panel.gameObject.SetActive(visible);
        }
    }
}
