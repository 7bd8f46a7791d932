/*
 * Connects a ResearchPanel to synchronized game state and to outgoing messages for one research
 * station entity. Initialize looks up the station's company and initializes the panel with this
 * object as its IControl. It then registers watchers: sampling data storage, the current research
 * project and the project list on the company ID, station state on the entity, and the task queue
 * on the session player. The current-project and project-list callbacks each read the other state
 * type to find the in-progress entry whose ID matches the current one. The resulting model is kept
 * so that later storage updates can be paired with it. The IControl members forward to the time
 * manager, the message senders and the main game.
 */
using engineflats;
using FlatBuffers;
using GalroLio.Assets;
using GalroLio.Utilities;
using Utilities.Localization;
using UnityEngine;

namespace GalroLio.GUI
{
	public class ResearchPanelControl : ResearchPanel.IControl
	{
		private uint _entity;

		private uint _companyID;

		private ResearchPanel _panel;

		private TimeManager _timeManager;

		private StateSynchronizer _stateSync;

		private MessageSender _msgSender;

		private GameDB _gameDB;

		private SessionManager _session;

		private ResearchProjectModel _currentResearchProject;

		private ModelContainer<ResearchProjectModel> _currentResearchProjects;

		private ObservedValue<ResearchProjectModel> _selectedProject;

		private bool _hadActiveProject;

		private WindowHandle _windowHandleResearch = new WindowHandle();

		public void Initialize(ResearchPanel panel, uint entity, TimeManager timeManager, StateSynchronizer stateSync, MessageSender msgSender, GameAssetDB assetDB, GameDB gameDB, PlayerWatcher playerWatcher, SessionManager session)
		{
			_entity = entity;
			_timeManager = timeManager;
			_stateSync = stateSync;
			_msgSender = msgSender;
			_panel = panel;
			_gameDB = gameDB;
			_session = session;
			// If the entity has no company state, _companyID stays 0, and the company watchers
			// below subscribe with that ID.
			if (_stateSync.TryGetStateOfObject(entity, StateType.PartOfCompanyState, out var buffer))
			{
				PartOfCompanyState rootAsPartOfCompanyState = PartOfCompanyState.GetRootAsPartOfCompanyState(buffer);
				_companyID = rootAsPartOfCompanyState.CompanyID;
			}
			// The panel is initialized before the watchers are registered, so its control and
			// areas are set up by the time callbacks call into it.
			_panel.InitializeResearchPanel(this, _gameDB, _entity, _session);
			PanelStateWatcher.WatchUpdates(panel, _companyID, stateSync, OnSamplingDataStorageUpdated, StateType.SamplingDataStorageStateType);
			PanelStateWatcher.WatchUpdates(panel, _companyID, stateSync, OnCurrentResearchUpdate, StateType.CurrentResearchProjectStateType);
			PanelStateWatcher.WatchUpdates(panel, entity, stateSync, OnResearchStationUpdated, StateType.ResearchStationStateType);
			PanelStateWatcher.WatchUpdates(panel, session.Player.ID, session.StateSync, OnPlayerTaskQueueUpdate, StateType.PlayerTaskQueueStateType);
			PanelStateWatcher.WatchUpdates(panel, _companyID, stateSync, OnResearchProjectsUpdate, StateType.ResearchProjectsStateType);
		}

		private void OnPlayerTaskQueueUpdate(uint entity, ByteBuffer buffer)
		{
			PlayerTaskQueueState rootAsPlayerTaskQueueState = PlayerTaskQueueState.GetRootAsPlayerTaskQueueState(buffer);
			_panel.TaskQueueUpdated(rootAsPlayerTaskQueueState.Amount);
		}

		private void OnCurrentResearchUpdate(uint entity, ByteBuffer buffer)
		{
			CurrentResearchProjectState rootAsCurrentResearchProjectState = CurrentResearchProjectState.GetRootAsCurrentResearchProjectState(buffer);
			// A current project ID of 0 is treated as having no active project.
			if (rootAsCurrentResearchProjectState.CurrentResearchProject != 0)
			{
				// This flag means a later ID of 0 is shown as a finished project only after some
				// project was active; a 0 that arrives first leaves the panel untouched.
				_hadActiveProject = true;
				// Here entity is the company ID the watcher was registered with, so the project
				// list is read for the same company.
				ByteBuffer stateOfObject = _stateSync.GetStateOfObject(entity, StateType.ResearchProjectsStateType);
				if (stateOfObject != null)
				{
					ResearchProjectsState rootAsResearchProjectsState = ResearchProjectsState.GetRootAsResearchProjectsState(stateOfObject);
					for (int i = 0; i < rootAsResearchProjectsState.ResearchProjectsLength; i++)
					{
						InProgressResearchProject value = rootAsResearchProjectsState.ResearchProjects(i).Value;
						// Only the first matching entry is used. If no entry matches, the panel
						// keeps its previous model.
						if (value.ResearchProjectID == rootAsCurrentResearchProjectState.CurrentResearchProject)
						{
							_currentResearchProject = ResearchProjectModelBuilder.CreateResearchProjectModel(value.ResearchProjectID, value, _gameDB);
							_panel.UpdateCurrentProjectModel(_currentResearchProject);
							break;
						}
					}
				}
			}
			else if (_hadActiveProject)
			{
				_panel.SetCurrentProjectAsFinished();
			}
		}

		private void OnResearchProjectsUpdate(uint entity, ByteBuffer buffer)
		{
			ResearchProjectsState rootAsResearchProjectsState = ResearchProjectsState.GetRootAsResearchProjectsState(buffer);
			// Mirrors OnCurrentResearchUpdate from the other side: a change to the project list
			// does nothing until a current-project state exists to match against.
			ByteBuffer stateOfObject = _stateSync.GetStateOfObject(entity, StateType.CurrentResearchProjectStateType);
			if (stateOfObject != null)
			{
				CurrentResearchProjectState rootAsCurrentResearchProjectState = CurrentResearchProjectState.GetRootAsCurrentResearchProjectState(stateOfObject);
				for (int i = 0; i < rootAsResearchProjectsState.ResearchProjectsLength; i++)
				{
					InProgressResearchProject value = rootAsResearchProjectsState.ResearchProjects(i).Value;
					if (value.ResearchProjectID == rootAsCurrentResearchProjectState.CurrentResearchProject)
					{
						_currentResearchProject = ResearchProjectModelBuilder.CreateResearchProjectModel(value.ResearchProjectID, value, _gameDB);
						_panel.UpdateCurrentProjectModel(_currentResearchProject);
						break;
					}
				}
			}
		}

		private void OnSamplingDataStorageUpdated(uint entity, ByteBuffer buffer)
		{
			// Storage is paired with the last current project model. Before any project is known
			// that model is null, and the panel then hides its data area.
			DataStorageModel storageModel = DataStorageModelBuilder.CreateDataStoragetModel(entity, buffer, _stateSync, _gameDB);
			_panel.UpdateDataStorageModel(storageModel, _currentResearchProject);
		}

		private void OnResearchStationUpdated(uint entity, ByteBuffer buffer)
		{
			// Only state for the station this control was initialized with is passed on to the
			// panel.
			if (entity == _entity)
			{
				ResearchStationState rootAsResearchStationState = ResearchStationState.GetRootAsResearchStationState(buffer);
				_panel.OnResearchStationUpdate(rootAsResearchStationState);
			}
		}

		void ResearchPanel.IControl.OpenResearchWindow()
		{
			_session.GameState.MainGame.OpenResearchWindow(false);
		}

		float ResearchPanel.IControl.GetTime()
		{
			return _timeManager.AbsoluteTime;
		}

		void ResearchPanel.IControl.CancelResearch()
		{
			_msgSender.SendStopResearchMessage(_entity);
		}

		void ResearchPanel.IControl.StartResearch(ushort dataTypeID, byte amount)
		{
			_msgSender.SendStartResearchMessage(_entity, dataTypeID, amount);
		}

		string ResearchPanel.IControl.GetEntityName()
		{
			if (_session.StateSync.TryGetStateOfObject(_entity, StateType.Name, out var buffer))
			{
				// Without a name state the method returns an empty string.
				return engineflats.NameState.GetRootAsNameState(buffer).Name.LocalizeAndParse();
			}
			return string.Empty;
		}

		void ResearchPanel.IControl.SendEntityName(string newName)
		{
			_session.MsgSender.SendSetNameMessage(_entity, newName);
		}
	}
}
