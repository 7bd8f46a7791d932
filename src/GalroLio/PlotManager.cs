/*
 * Links server state updates to the plot shown in the scene. A plot update loads the named
 * environment scene. When it has loaded, the first root object with a PlotRepresentation completes
 * the future, and its PlotData is serialized. Building and part-of-building updates wait on that
 * future and apply once the plot exists: buildings are unlocked by index, and the facility the
 * local player is in is opened while the rest are closed. Building indexes are found by looking up
 * each building's stored state by entity ID.
 */
using GalroLio.EditorUtil;
using UnityEngine;
using GalroLio.Utilities;
using FlatBuffers;
using UnityEngine.SceneManagement;

namespace GalroLio
{
    public class PlotManager
    {
        private SessionManager _session = null;
        private EnvironmentVisuals _environments = null;

        /// <summary>
        /// Stays 0 until player data arrives; part-of-building updates are compared against it.
        /// </summary>
        private uint _playerID = 0;

        private Future<PlotRepresentation> _plotRepresentation;
        private Future<PlotRepresentation>.Setter _plotSetter;
        /// <summary>
        /// The index of the building the player is in, also passed on when an always-show flag is
        /// cleared so that building stays open.
        /// </summary>
        private byte _currentBuildingIndex = 0;

        public PlotSerializableData PlotData { get; private set; }
        public Future<PlotRepresentation> PlotRepresentation { get { return _plotRepresentation; } }

        public void Initialize(SessionManager session, EnvironmentVisuals enviroments)
        {
            _session = session;
            _environments = enviroments;

            // The future comes first: a player that is there already is handed on at once, and needs it.
            _plotRepresentation = Future<PlotRepresentation>.Create(out _plotSetter);    
            _session.PlayerData.WhenAvailable(OnPlayerAvailable);
            
            _session.StateSync.RegisterStateUpdateCallback(StateType.PlotStateType, OnPlotStateUpdate);
            _session.StateSync.RegisterStateUpdateCallback(StateType.BuildingStateType, OnBuildingStateUpdate);
            _session.StateSync.RegisterStateUpdateCallback(StateType.PartOfBuildingStateType, OnPartOfBuildingUpdate);
        }

        private void OnPlotStateUpdate(uint entityID, ByteBuffer buffer)
        {
            var plotFlat = engineflats.PlotState.GetRootAsPlotState(buffer);
            // Each plot update asks for a load; a repeat of the current or pending scene is
            // refused with an error log in EnvironmentVisuals.
            _environments.LoadEnvironment(plotFlat.SceneName, OnEnvironmentLoaded);
        }

        private void OnBuildingStateUpdate(uint entityID, ByteBuffer buffer)
        {
            var buildingFlat = engineflats.BuildingState.GetRootAsBuildingState(buffer);
            // The unlocked flag is read now, but the building index is looked up when the callback
            // runs.
            _plotRepresentation.WhenAvailable((PlotRepresentation plotRep) =>
            {
                var buildingIndex = GetBuildingIndex(entityID);
                var buildingRep = plotRep.GetFacility(buildingIndex);

                if (buildingRep != null)
                    buildingRep.SetUnlocked(buildingFlat.Unlocked);
            });
        }

        private void OnPartOfBuildingUpdate(uint entityID, ByteBuffer buffer)
        {
            // Only the local player's building membership matters; updates for other entities are
            // ignored.
            if (entityID != _playerID)
                return;

            var partOfBuildingFlat = engineflats.PartOfBuildingState.GetRootAsPartOfBuildingState(buffer);
            // BuildingID here is an entity ID, turned into a facility index through that
            // building's stored state.
            _currentBuildingIndex = GetBuildingIndex(partOfBuildingFlat.BuildingID);
            _plotRepresentation.WhenAvailable((PlotRepresentation plotRep) =>
            {
                // Reads the field when the callback runs, so callbacks still waiting on the future
                // open the latest building.
                plotRep.ShowFacilityInsides(_currentBuildingIndex);
            });
        }

        private void OnPlayerAvailable(PlayerData player)
        {
            _playerID = player.ID;
            ByteBuffer partOfBuildingBuffer;
            // Applies the player's current building straight away if its state arrived before the
            // player was known.
            if (_session.StateSync.TryGetStateOfObject(_playerID, StateType.PartOfBuildingStateType, out partOfBuildingBuffer))
            {
                OnPartOfBuildingUpdate(_playerID, partOfBuildingBuffer);
            }
        }

        private byte GetBuildingIndex(uint buildingID)
        {
            ByteBuffer buildingStateBuffer;
            if (_session.StateSync.TryGetStateOfObject(buildingID, StateType.BuildingStateType, out buildingStateBuffer))
            {
                return engineflats.BuildingState.GetRootAsBuildingState(buildingStateBuffer).BuildingIndex;
            }
            // With no stored building state, the index falls back to 0, which selects a facility
            // with ID 0 if there is one.
            return 0;
        }

        private void OnEnvironmentLoaded(string loadedEnvironment)
        {
            _session.FollowCameraSetup.gameObject.SetActive(true);

            Scene loadedScene = SceneManager.GetSceneByName(loadedEnvironment);
            foreach (var item in loadedScene.GetRootGameObjects())
            {
                var plotRep = item.GetComponent<PlotRepresentation>();
                // Only the first plot found is used; a later environment leaves the future as it
                // is because it already has a value.
                if (plotRep != null && !_plotRepresentation.HasValue)
                {
                    Debug.Log("setting plotRep to: " + plotRep);
                    _plotSetter.Set(plotRep);
                    
                    var plotData = plotRep.gameObject.GetComponentInChildren<GalroLio.EditorUtil.PlotData>();
                    if (plotData != null)
                    {
                        // PlotData is set only here, so it stays unset when the scene has no plot
                        // data component.
                        PlotData = new PlotDataSerializer(plotData).ToSerializableData();
                    }
                    else
                    {
                        Debug.LogErrorFormat("No plot data found in scene '{0}'", loadedEnvironment);
                    }
                    break;
                }
            }
        }

        public void AlwaysShowBuildingInsides(byte buildingIndex, bool alwaysShowInsides)
        {
            // Waits on the future, so it applies once the plot exists.
            _plotRepresentation.WhenAvailable((PlotRepresentation plotRep) =>
            {
                plotRep.AlwaysShowFacilityInsides(buildingIndex, alwaysShowInsides, _currentBuildingIndex);
            });
        }
    }
}
