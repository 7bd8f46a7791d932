/*
 * Shows a research station's current project, its stored research data and a running research
 * timer, and gets all of its data from outside through IControl and the Update methods.
 * InitializeResearchPanel must run first: it stores the control, hands it to the data and project
 * areas, and sets up the rename widget when a spawner is assigned. UpdateCurrentProjectModel and
 * UpdateDataStorageModel keep the last project and storage model, so either update can re-push
 * both to the data area. OnResearchStationUpdate records a start time and duration, and DoUpdate
 * compares them with the control's clock on each update to drive the progress timer.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using TMPro;
using engineflats;
using GalroLio.Utilities;
using GalroLio.Assets;
using Utilities.Localization;

namespace GalroLio.GUI
{
	[GUIElement(Type = ElementType.Panel)]
	public class ResearchPanel : GUIPanel
	{
		public interface IControl
		{
			float GetTime();

			void StartResearch(ushort dataTypeID, byte amount);

			void CancelResearch();

			void OpenResearchWindow();

			string GetEntityName();

			void SendEntityName(string newName);
		}

		[Header("Research Panel")]
		[SerializeField]
		private GameObject _headButtonBar;

		[SerializeField]
		private ResearchProjectArea _projectArea;

		[SerializeField]
		private GUIButton _changeButton;

		[SerializeField]
		private TMP_Text _projectName;

		[SerializeField]
		private ResearchDataArea _dataArea;

		[SerializeField]
		private UITheme _theme;

		[SerializeField]
		private RenameRecolorWidgetSpawner _renameRecolorWidgetSpawner;

		private RenameRecolorWidget _renameRecolorWidget;

		private IControl _control;

		private float _researchStartTime;

		private float _researchDuration;

		private ResearchProjectModel _projectModel;

		private DataStorageModel _dataStorage;

		/// <summary>
		/// Research counts as running only when start and duration are both positive and the
		/// control's time lies in the half-open range [start, start + duration). For example, start
		/// 10 with duration 5 is true from 10 up to just under 15, and false at 15. _control must
		/// be set before this is read.
		/// </summary>
		private bool IsResearching => _researchStartTime > 0f && _researchDuration > 0f && _researchStartTime <= _control.GetTime() && _researchStartTime + _researchDuration > _control.GetTime();

		public void InitializeResearchPanel(IControl control, GameDB gameDB, uint entityID, SessionManager session)
		{
			_control = control;
			_dataArea.Initialize(control, gameDB, this);
			_projectArea.Initialize(gameDB, this, _control, _theme);
			_changeButton.OnClick.AddListener(_control.OpenResearchWindow);
			if (_renameRecolorWidgetSpawner != null)
			{
				// The spawner is optional, and without it _renameRecolorWidget stays null. The
				// widget sends renames through the control, and its first name is read from the
				// control.
				_renameRecolorWidget = _renameRecolorWidgetSpawner.Initialize(this, entityID, session, _control.SendEntityName, null);
				_renameRecolorWidget.SetName(_control.GetEntityName());
			}
		}

		public override string GetPanelName()
		{
			return Localizer.Instance["TITLE_Research"];
		}

		public void UpdateCurrentProjectModel(ResearchProjectModel model)
		{
			_projectModel = model;
			// A null model shows a localized prompt in place of a project name.
			_projectName.text = ((_projectModel == null) ? Localizer.Instance["RES_No_Current_Project_Select_One"] : _projectModel.Project.Name);
			_projectArea.UpdateCurrentProject(model);
			// Storage that arrived earlier is applied again so the data area matches the new
			// project. Before any storage update, this step is skipped.
			if (_dataStorage != null)
			{
				UpdateDataStorageModel(_dataStorage, _projectModel);
			}
		}

		public void UpdateDataStorageModel(DataStorageModel storageModel, ResearchProjectModel projectModel)
		{
			// The data area and the head button bar stay hidden while no project is set. The
			// storage model is still stored, so a later project update can apply it.
			_dataArea.gameObject.SetActive(projectModel != null);
			_headButtonBar.gameObject.SetActive(projectModel != null);
			_dataStorage = storageModel;
			if (storageModel != null && projectModel != null)
			{
				_dataArea.UpdateDataStorageState(storageModel, projectModel);
			}
		}

		public void SetCurrentProjectAsFinished()
		{
			_projectArea.SetCurrentProjectAsFinished();
			_dataArea.SetCurrentProjectAsFinished();
		}

		public void TaskQueueUpdated(byte amount)
		{
			_dataArea.TaskQueueUpdated(amount);
		}

		public void OnResearchStationUpdate(ResearchStationState state)
		{
			_researchStartTime = state.StartTime;
			_researchDuration = state.Duration;
			_dataArea.SetMode(state.CurrentMode, state.CurrentSamplingData);
		}

		public override void DoUpdate()
		{
			if (IsResearching)
			{
				// Elapsed time since the start: with start 100 and clock 103.5 this is 3.5, and it
				// is passed to the data area together with the full duration.
				float time = _control.GetTime() - _researchStartTime;
				_dataArea.SetTime(time, _researchDuration);
			}
		}

		public Color GetResearchColorFromID(ushort id)
		{
			return _theme.GetResearchColorFromID(id);
		}
	}
}
