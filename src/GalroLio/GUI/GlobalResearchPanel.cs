/*
 * Drives the global research screen: GlobalResearchPanelControl parses the company's synced
 * research state into project models, and GlobalResearchPanel shows them in a research tree, a
 * project detail view and a list of stored sampling data. The control builds the tree model from
 * the hidden-research state, initializes the panel, and then registers state watchers for the
 * project list, the current project and the data storage. Model container events and watcher
 * callbacks push changes to the panel. The panel queries back through IControl for models and the
 * running project ID, and it sends the player's project choice through SelectProject.
 */
using System;
using FlatBuffers;
using GalroLio.Assets;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Panel)]
    public class GlobalResearchPanel : GUIPanel
    {
        /// <summary>
        /// The panel's only route back to game state: it requests a switch of running project,
        /// looks up project models by ID, and reads which project is running.
        /// </summary>
        public interface IControl
        {
            void SelectProject(ushort id);
            ResearchProjectModel GetProjectModel(ushort id);
            ushort GetCurrentlyRunningProjectId();
        }

        [Header("Global Research Panel")]
        [SerializeField] private UITheme _theme;
        [SerializeField] private ResearchProjectDetails _projectDetails;
        [SerializeField] private ResearchTree _researchTree;
        [SerializeField] private RectTransform _samplingDataListContent;
        [SerializeField] private SamplingDataWidget _samplingDataItemPrefab;
        
        private GUIList<SamplingDataWidget> _samplingDataList;
        
        private IControl _control;
        
        private ResearchTreeModel _treeModel;
        
        private GameDB _gameDB;

        public override string GetPanelName()
        {
            return global::Utilities.Localization.Localizer.Instance["TITLE_GlobalResearch"];
        }

        /// <summary>
        /// Order matters here. The tree must be filled from the tree model before FindItemWithID
        /// can locate the running project. Both selection handlers are subscribed before the
        /// initial SetSelection, so any change event it raises already reaches the detail view.
        /// </summary>
        public void Initialize(IControl control, AssetCollection assets, GameDB gameDB, ResearchTreeModel treeModel)
        {
            this._control = control;
            this._gameDB = gameDB;

            this._projectDetails.Initialize(assets, gameDB, this._theme);
            this._researchTree.Initialize(assets, gameDB, control, this._theme);
            this._researchTree.Selection.SelectionChanged += OnCurrentResearchSelectionChanged;
            this._researchTree.Selection.SelectionChangedByUserInput += OnCurrentResearchSelectionChanged;

            this._treeModel = treeModel;
            this._researchTree.FillTree(this._treeModel);

            // Items come from a pool, and the initializer gives each item the GameDB;
            // UpdateDataStorage clears and refills this list on every storage update.
            _samplingDataList = new GUIList<SamplingDataWidget>(_samplingDataListContent,
                Lifetime.Pooled(_samplingDataItemPrefab, item => item.Initialize(gameDB)));
            
            // Starting research from the detail view asks the control to make the tree's current
            // selection the running project; with nothing selected the request is dropped.
            _projectDetails.ResearchStarted += () =>
            {
                if (_researchTree.Selection.Current != null)
                    _control.SelectProject(_researchTree.Selection.Current.CustomID);
            };

            // When this is called from GlobalResearchPanelControl's constructor, no
            // current-project update has arrived yet, so the control answers from its direct read
            // of the synced state.
            uint currentID = control.GetCurrentlyRunningProjectId();
            var currentItem = _researchTree.FindItemWithID(currentID);
            this._researchTree.Selection.SetSelection(currentItem);
        }

        public void OnResearchProjectChanged(ModelContainer<ResearchProjectModel> container, ResearchProjectModel model)
        {
            _researchTree.UpdateResearchItem(model);
        }

        /// <summary>
        /// Handles both programmatic and user selection changes. For an existing model, started
        /// means any progress below 1 and completed means 1 or more: 0.4 gives started true and
        /// completed false. The flags are taken before the placeholder substitution, so a project
        /// without data shows as neither started nor completed.
        /// </summary>
        public void OnCurrentResearchSelectionChanged(ResearchProjectItem oldSelection, ResearchProjectItem newSelection)
        {
            if (newSelection == null)
            {
                this._projectDetails.SetProject(null);
                return;
            }

            ResearchProjectModel projectModel = this._control.GetProjectModel(newSelection.CustomID);
            
            var projectProgressStarted = projectModel != null && projectModel.TotalProgress < 1f;
            var projectCompleted = projectModel != null && projectModel.TotalProgress >= 1f;

            // If there's no project data yet, create a blank placeholder.
            if (projectModel == null) projectModel = ResearchProjectModelBuilder.CreateBlankResearchProjectModel(newSelection.CustomID, _gameDB);

            this._projectDetails.SetProject(projectModel, this._control.GetCurrentlyRunningProjectId() == projectModel.Project.ID, projectProgressStarted, projectCompleted);
        }

        /// <summary>
        /// Rebuilds the whole list from the flatbuffer on each update. Empty storage still shows
        /// one row with amount 0, using the type found under a fixed ID, so the list does not
        /// appear blank.
        /// </summary>
        public void UpdateDataStorage(engineflats.SamplingDataStorageState samplingData)
        {
            _samplingDataList.Clear();

            if (samplingData.StoredDataLength == 0)
            {
                var item = _samplingDataList.Add(false);

                item.UpdateSamplingData(new SamplingDataAmount
                {
                    Type = _gameDB.SamplingDataTypes.Find(9),
                    Amount = 0
                });
            }
            else
            {
                for (int i = 0; i < samplingData.StoredDataLength; ++i)
                {
                    var data = samplingData.StoredData(i).Value;
                    SamplingDataType dataType = _gameDB.SamplingDataTypes.Find(data.DataTypeID);

                    var item = _samplingDataList.Add(false);

                    item.UpdateSamplingData(new SamplingDataAmount
                    {
                        Type = dataType,
                        Amount = data.Amount
                    });
                }
            }
        }

        public void UpdateUnlockedTier(byte unlockedTier)
        {
            _researchTree.SetColumnsBGUnlockedTier(unlockedTier);
        }

        /// <summary>Signal researchTree and projectDetail that currentResearch has changed</summary>
        public void SetCurrentlyRunningProject(ushort newProjectID, ushort previousProjectID)
        {
            // An ID of 0 empties the details view, but the method still goes on to reset the
            // previous project's item.
            if (newProjectID == 0)
            {
                _projectDetails.SetProject(null);
            }

            ResearchProjectModel previousProject = this._control.GetProjectModel(previousProjectID);
            
            ResearchProjectItem item = this._researchTree.FindItemWithID(previousProjectID);
            if (item != null && previousProject != null)
            {
                // A partly done previous project keeps its progress bar; only one with no progress
                // or already finished is reset.
                if (previousProject.TotalProgress == 0 || previousProject.TotalProgress >= 1f)
                {
                    item.NoProgress();
                }
            }

            ResearchProjectModel newProject = this._control.GetProjectModel(newProjectID);
            item = this._researchTree.FindItemWithID(newProjectID);

            bool isCurrentProject = newProject != null &&
                                    this._control.GetCurrentlyRunningProjectId() == newProject.Project.ID;
                                  
            bool projectProgressStarted = newProject != null && newProject.TotalProgress < 1f;
            var projectCompleted = newProject != null && newProject.TotalProgress >= 1f;
            
            if (item != null && newProject != null)
            {
                if (isCurrentProject && !projectCompleted)
                {
                    // Progress is shown as a percentage: TotalProgress 0.25 becomes 25 of 100.
                    item.WithProgress(newProject.TotalProgress * 100f, 100f);
                    
                }
                else
                {
                    item.NoProgress();
                }
                
            }

            // The details are refreshed only when the new project's item is the one selected, so
            // switching the running project does not overwrite the view of another selected
            // project.
            if (item != null && item == this._researchTree.Selection.Current)
            {
                this._projectDetails.SetProject(newProject, isCurrentProject, projectProgressStarted, projectCompleted);
            }
        }
    }

    /// <summary>
    /// Owns the project models for one company and feeds the panel from synced state.
    /// _formerlyRunningProject remembers the last ID handed to the panel, so the next change can
    /// reset that project's tree item.
    /// </summary>
    public class GlobalResearchPanelControl : GlobalResearchPanel.IControl
    {
        private GlobalResearchPanel _panel;
        private SessionManager _session;
        private PlayerData _playerData;

        private ModelContainer<ResearchProjectModel> _currentProjects;
        private ModelContainer<ResearchProjectModel> _finishedProjects;

        private ushort _currentlyRunningProject;
        private ushort _formerlyRunningProject;

        public GlobalResearchPanelControl(GlobalResearchPanel panel, PlayerData playerData, SessionManager session)
        {
            _panel = panel;
            _playerData = playerData;
            _session = session;

            // Both additions and updates of in-progress models refresh the matching tree item,
            // while finished models signal only when they are added.
            _currentProjects = new ModelContainer<ResearchProjectModel>();
            _currentProjects.ModelAdded += _panel.OnResearchProjectChanged;
            _currentProjects.ModelUpdated += _panel.OnResearchProjectChanged;

            _finishedProjects = new ModelContainer<ResearchProjectModel>();
            _finishedProjects.ModelAdded += _panel.OnResearchProjectChanged;

            // Hidden projects are read once here, and the tree model and panel tree are built from
            // this snapshot.
            var hiddenResearchBytes = _session.StateSync.GetStateOfObject(playerData.CompanyID, (StateType.HiddenResearchStateType));
            var hiddenResearchBuffer = engineflats.HiddenResearchState.GetRootAsHiddenResearchState(hiddenResearchBytes);
            var treeModel = new ResearchTreeModel(_session.GameDB, ResearchTreeModel.ProgressTierType.FromDB,
                hiddenResearchBuffer);
            _panel.Initialize(this, _session.AssetCollection, _session.GameDB, treeModel);

            // From here on, changes to the company's project list, current project and data
            // storage arrive through these callbacks.
            PanelStateWatcher.WatchUpdates(panel, this._playerData.CompanyID, this._session.StateSync, this.OnResearchProjectsUpdate, StateType.ResearchProjectsStateType);
            PanelStateWatcher.WatchUpdates(panel, this._playerData.CompanyID, this._session.StateSync, this.OnCurrentResearchProjectUpdate, StateType.CurrentResearchProjectStateType);
            PanelStateWatcher.WatchUpdates(panel, this._playerData.CompanyID, this._session.StateSync, this.OnSamplingDataStorageChanged, StateType.SamplingDataStorageStateType);
        }

        /// <summary>
        /// Rebuilds models for every listed in-progress project, adding new IDs and updating known
        /// ones. Projects in the finished state are then moved out of the current container and
        /// added to the finished one once, and a null model from the builder is skipped. Finally
        /// the current-project state is replayed so that tree progress reflects the fresh models,
        /// and the unlocked tier is applied.
        /// </summary>
        private void OnResearchProjectsUpdate(uint entity, ByteBuffer buffer)
        {
            var finishedBytes = _session.StateSync.GetStateOfObject(entity, StateType.FinishedResearchProjectsStateType);
            var finishedState = engineflats.FinishedResearchProjectsState.GetRootAsFinishedResearchProjectsState(finishedBytes);
            var projectListState = engineflats.ResearchProjectsState.GetRootAsResearchProjectsState(buffer);

            for (int i = 0; i < projectListState.ResearchProjectsLength; ++i)
            {
                var researchProject = projectListState.ResearchProjects(i).Value;
                ResearchProjectModel model = ResearchProjectModelBuilder.CreateResearchProjectModel(researchProject.ResearchProjectID, projectListState.ResearchProjects(i).Value, _session.GameDB);

                if (!_currentProjects.ContainsModelWithID(researchProject.ResearchProjectID))
                    _currentProjects.AddModel(model);
                else
                    _currentProjects.UpdateModel(model);
            }

            for (int i = 0; i < finishedState.ResearchProjectsLength; ++i)
            {
                ResearchProjectModel model =
                    ResearchProjectModelBuilder.CreateFinishedResearchProjectModel(finishedState.ResearchProjects(i), _session.GameDB);

                if (model == null)
                    continue;

                if (_currentProjects.ContainsModelWithID(model.Project.ID))
                    _currentProjects.RemoveModelByID(model.Project.ID);

                if (!_finishedProjects.ContainsModelWithID(model.Project.ID))
                    _finishedProjects.AddModel(model);
            }

            // TryGet skips the replay when no current-project state has been synced yet.
            if (_session.StateSync.TryGetStateOfObject(_playerData.CompanyID, StateType.CurrentResearchProjectStateType, out var data))
            {
                OnCurrentResearchProjectUpdate(_playerData.CompanyID, data);
            }
            _panel.UpdateUnlockedTier(projectListState.UnlockedTier);
        }

        private void OnCurrentResearchProjectUpdate(uint entity, ByteBuffer buffer)
        {
            var current = engineflats.CurrentResearchProjectState.GetRootAsCurrentResearchProjectState(buffer);

            _currentlyRunningProject = current.CurrentResearchProject;
            
            // The former ID is updated only after the panel call, because the panel needs it to
            // reset the previously running project's item.
            _panel.SetCurrentlyRunningProject(_currentlyRunningProject,_formerlyRunningProject);
            _formerlyRunningProject = _currentlyRunningProject;
        }


        private void OnSamplingDataStorageChanged(uint entity, ByteBuffer buffer)
        {
            var samplingDataState = engineflats.SamplingDataStorageState.GetRootAsSamplingDataStorageState(buffer);
            _panel.UpdateDataStorage(samplingDataState);
        }

        void GlobalResearchPanel.IControl.SelectProject(ushort id)
        {
            _session.MsgSender.SendSwitchCurrentResearchProject(id);
        }

        /// <summary>
        /// In-progress models take precedence over finished ones. An ID found in neither container
        /// yields null, which the panel replaces with a blank placeholder on selection.
        /// </summary>
        ResearchProjectModel GlobalResearchPanel.IControl.GetProjectModel(ushort id)
        {
            var index = _currentProjects.FindIndexByID(id);

            if (index >= 0) return _currentProjects[index];

            index = _finishedProjects.FindIndexByID(id);

            return index >= 0 ? _finishedProjects[index] : null;
        }

        ushort GlobalResearchPanel.IControl.GetCurrentlyRunningProjectId()
        {
            // A value of 0 means no current-project update has been stored yet, so the ID is read
            // straight from the synced state and is not cached.
            if (_currentlyRunningProject == 0)
            {
                var bytes = _session.StateSync.GetStateOfObject(_playerData.CompanyID, StateType.CurrentResearchProjectStateType);
                var researchProjectState = engineflats.CurrentResearchProjectState.GetRootAsCurrentResearchProjectState(bytes);

                ushort currentProjID = researchProjectState.CurrentResearchProject;

                return currentProjID;
            }

            return _currentlyRunningProject;
        }
    }
}
