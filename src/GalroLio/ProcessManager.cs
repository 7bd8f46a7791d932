/*
 * Keeps one ProcessRepresentation per object that has a process state: the state synchronizer's
 * created, update and deleted callbacks add, feed and drop entries in one shared dictionary. Each
 * update first checks the same object for a crafter, assembly, sampling station or research
 * station state to pick an icon. It then passes the parsed process data and that icon to the
 * representation and shows or hides the entity's info overlay. A separate process-finished event
 * ends a representation's display, and DoLateUpdate must be called each frame to advance all
 * representations. Initialize has to run first, because it creates the dictionary and stores the
 * session that every callback relies on.
 */
using System.Collections.Generic;
using FlatBuffers;
using UnityEngine;
using UnityEngine.Rendering;
using engineflats;
using GalroLio.Backend;
using GalroLio.Assets;

namespace GalroLio
{
    /// <summary>
    /// Manager that receives and updates the ProcessState. Displays and updates the AnimatorController that
    /// animates building ProcessStates (shows state and speed of the process).
    /// </summary>
    public class ProcessManager
    {
        private Dictionary<uint, ProcessRepresentation> _processReps;
        private StateSynchronizer _stateSync;
        private SessionManager _session;
        private int _stateLogID = -1;
        /// <summary>
        /// Default handed to each new representation in CreateNewRepresentation, so objects created
        /// after a toggle match the current setting.
        /// </summary>
        private bool _showProgressBubbles = true;

        /// <summary>
        /// Initializes the ProcessManager.
        /// </summary>
        public void Initialize(SessionManager session, int stateLogID)
        {
            _stateSync = session.StateSync;
            _stateSync.RegisterStateCreatedCallback(StateType.ProcessStateType, CreateNewRepresentation);
            _stateSync.RegisterStateUpdateCallback(StateType.ProcessStateType, OnProcessStateUpdate);
            _stateSync.RegisterStateDeletedCallback(StateType.ProcessStateType, OnProcessDeleted);
            session.EventReceiver.Subscribe(GalroLio.Backend.EventType.ProcessFinished, OnProcessFinished);
            _processReps = new Dictionary<uint, ProcessRepresentation>();
            _session = session;
            _stateLogID = stateLogID;
        }

        /// <summary>
        /// The setter pushes the new value to every existing representation, so one toggle affects
        /// both current and future objects.
        /// </summary>
        public bool ShowProgressBubbles { get { return _showProgressBubbles; }
            set
            {
                _showProgressBubbles = value;
                foreach (var processRep in _processReps)
                {
                    processRep.Value.ShowProgressDisplay = value;
                }
            } }

        /// <summary>
        /// Update method that is called once per frame in order to update the ProcessRepresentations at the correct update phase of unity.
        /// </summary>
        public void DoLateUpdate()
        {
            foreach (var processRep in _processReps.Values)
            {
                processRep.DoLateUpdate();
            }
        }
        
        private void OnProcessFinished(ushort eventType, byte[] content, int offset)
        {
            // The object id is the uint32 four bytes past offset, read in machine byte order; with
            // offset 10 it comes from bytes 14 to 17. Ids with no representation are ignored.
            var taskObj = System.BitConverter.ToUInt32(content, offset + 4);
            ProcessRepresentation processRep;
            if (_processReps.TryGetValue(taskObj, out processRep))
            {
                processRep.FinishProcess();
            }
        }

        private void OnProcessStateUpdate(uint objectId, ByteBuffer stateBuf)
        {
            try 
            { 
                // Get Icon from BuildingState                
                ByteBuffer dataPointer;
                Sprite icon = null;
                ushort? textOverride = null;
                // The checks are ordered and exclusive: only the first state type found on the
                // object can supply an icon. A selection of 0 leaves the icon null.
                if (_stateSync.TryGetStateOfObject(objectId, StateType.Crafter, out dataPointer))
                {
                    var crafterData = CrafterState.GetRootAsCrafterState(dataPointer);
                    if (crafterData.SelectedModule != 0)
                    {
                        var module = _session.GameDB.Modules.Find(crafterData.SelectedModule);
                        icon = module.Icon;
                    }
                }
                else if (_stateSync.TryGetStateOfObject(objectId, StateType.Assembly, out dataPointer))
                {
                    var assemblerData = AssemblyState.GetRootAsAssemblyState(dataPointer);
                    if (assemblerData.CurrentBlueprint != 0)
                    {
                        var blueprint =
                            GUI.BlueprintModelBuilder.CreateBlueprintModel(assemblerData.CurrentBlueprint, _session);
                        icon = blueprint.Icon;
                    }
                }
                else if (_stateSync.TryGetStateOfObject(objectId, StateType.SamplingStationStateType, out dataPointer))
                {
                    var samplingStationData = SamplingStationState.GetRootAsSamplingStationState(dataPointer);
                    if (samplingStationData.Module != 0)
                    {
                        var module = _session.GameDB.Modules.Find(samplingStationData.Module);
                        icon = module.Icon;
                    }
                }
                else if (_stateSync.TryGetStateOfObject(objectId, StateType.ResearchStationStateType, out dataPointer))
                {
                    var samplingStationData = ResearchStationState.GetRootAsResearchStationState(dataPointer);
                    if (samplingStationData.CurrentSamplingData != 0)
                    {
                        var samplingType =
                            _session.GameDB.SamplingDataTypes.Find(samplingStationData.CurrentSamplingData);
                        icon = samplingType.Icon;
                        // This is the only branch that sets textOverride; every other case passes
                        // null.
                        textOverride = samplingType.ID;
                    }
                }
                else
                {
                    Debug.LogWarning("Unknown table/machine for ProcessState update! Can't set correct icon.");
                }

                var data = ProcessState.GetRootAsProcessState(stateBuf);

                // An id with no representation throws KeyNotFoundException here, which the catch
                // below logs.
                _processReps[objectId].UpdateProcessState(data, icon, textOverride);

                // A CurrentState of 1 hides the entity's info overlay; any other value shows it.
                if (data.CurrentState == 1)
                {
                    _session.InfoOverlays.HideInfoOverlayForEntity(objectId);
                }
                else
                {
                    _session.InfoOverlays.ShowInfoOverlayForEntity(objectId);
                }

                LogStateRX(data, objectId);
            }
            catch (System.Exception e) { Debug.LogError("[ProcessManager.OnProcessStateUpdate] threw an exception: " + e, _processReps[objectId].gameObject); }
        }

        /// <summary>
        /// Deletions for ids without a representation are ignored, so a repeated delete is
        /// harmless.
        /// </summary>
        void OnProcessDeleted(uint objID)
        {
            // Check if we've a progress or work bar lingering and clean it up, since we're going to the
            // locked state
            if (_processReps.ContainsKey(objID))
            {
                _processReps[objID].CancelProcessDisplay();
                _processReps.Remove(objID);
            }
        }

        private void CreateNewRepresentation(uint id)
        {
            // Assigning by index replaces any earlier representation stored for the same id
            // instead of throwing.
            _processReps[id] = _session.IDManager.GetOrCreateObject(id).AddComponent<ProcessRepresentation>();
            _processReps[id].Initialize(
                _session.TimeManager,
                _session.GUIElements.Widgets.Get<GUI.ProcessDisplay>(0),
                _session.BubblesLayer.transform,
                _session.MainCamera.MainCamera
                );
            // Copies the current bubble setting, since the ShowProgressBubbles setter only reaches
            // representations that already exist.
            _processReps[id].ShowProgressDisplay = _showProgressBubbles;
        }

        private void LogStateRX(engineflats.ProcessState state, uint objectID)
        {
            // Logging is off unless a non-negative log id was passed to Initialize; the field
            // starts at -1.
            if (_stateLogID >= 0)
                FileLogger.Log(LogMessageType.RX, "STATE: ProcessState: objID=" + objectID + ", processType=" + ((ProcessRepresentation.State)state.CurrentState), _stateLogID);
        }
    }
}
