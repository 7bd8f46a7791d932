using System;
using System.Collections.Generic;
using FlatBuffers;
using UnityEngine.Rendering;
using engineflats;
using GalroLio;
using GalroLio.Assets;
using GalroLio.GUI;

namespace GalroLio
{
    public class PetManager
    {
        private Dictionary<uint, PetStateRepresentation> _petStates;
        private StateSynchronizer _stateSync;
        private ObjectIDManager _idManager;
        private GameDB _gameDB;

        /// <summary>
        /// Initializes the PetManager and registers to the StateSync callbacks
        /// </summary>
        public void Initialize(StateSynchronizer stateSync, ObjectIDManager idManager, GameDB gameDB)
        {
            _stateSync = stateSync;
            _stateSync.RegisterStateCreatedCallback(StateType.PetStateType, CreateNewRepresentation);
            _stateSync.RegisterStateUpdateCallback(StateType.PetStateType, OnPetStateUpdate);
            _stateSync.RegisterStateDeletedCallback(StateType.PetStateType, OnPetStateDeleted);
            _petStates = new Dictionary<uint, PetStateRepresentation>();
            _idManager = idManager;
            _gameDB = gameDB;
        }

        /// <summary>
        /// Only drops the mapping; the component stays on its GameObject.
        /// </summary>
        void OnPetStateDeleted(uint objID)
        {
            _petStates.Remove(objID);
        }

        /// <summary>
        /// Update the PetStateRepresentation related to the given Id
        /// </summary>
        void OnPetStateUpdate(uint objectId, ByteBuffer stateBuf)
        {
            // A missing id throws here; the log inside the catch looks the id up without indexing
            // the dictionary.
            try 
            { 
                var petDataState = PetState.GetRootAsPetState(stateBuf);
                _petStates[objectId].UpdatePetState(petDataState);
            }
            catch (System.Exception e) 
            { 
                PetStateRepresentation rep;
                _petStates.TryGetValue(objectId, out rep);
                UnityEngine.Debug.LogError("[PetManager.OnPetStateUpdate] threw an exception: " + e, rep != null ? rep.gameObject : null); 
            }
        }

        private void CreateNewRepresentation(uint id)
        {
            // A second create for the same id replaces the entry and leaves the earlier component
            // attached.
            _petStates[id] = _idManager.GetOrCreateObject(id).AddComponent<PetStateRepresentation>();
            _petStates[id].Initialize(id, _gameDB);
            
            //Register the GUI tooltip: clicking on the object will select it and show a bigger tooltip
            var tooltip = _petStates[id].gameObject.AddComponent<InteractableGUITooltip>();
            tooltip.Initialize(_stateSync, id, string.Empty, "#68BCA3");
        }
    }
}
