/*
 * Tracks one CompanyStateRepresentation per synchronized account object and keeps its balance
 * current. Initialize subscribes to the account created, updated and deleted callbacks and must
 * run before any of them fire. A created id gets a component added to the game object from the
 * session's ID manager. Each update parses the AccountState flatbuffer, passes it to that id's
 * component, and may write a receive-log line.
 */
using engineflats;
using System;
using System.Collections.Generic;
using FlatBuffers;
using UnityEngine;

namespace GalroLio
{
    public class CompanyStateManager
    {
        private Dictionary<uint, CompanyStateRepresentation> _companyStates;

        private SessionManager _session;

        // Debug
        private int _stateLogID = -1;

        public CompanyStateManager()
        {
        }

        public void Initialize(SessionManager session, int stateLogID)
        {
            StateSynchronizer stateSync = session.StateSync;
            stateSync.RegisterStateCreatedCallback(StateType.Account, CreateNewRepresentation);
            stateSync.RegisterStateUpdateCallback(StateType.Account, OnAccountStateUpdate);
            stateSync.RegisterStateDeletedCallback(StateType.Account, OnCompanyDeleted);
            _companyStates = new Dictionary<uint, CompanyStateRepresentation>();

            _session = session;

            // A negative id turns off the receive logging in LogAccountStateStateRX.
            _stateLogID = stateLogID;
        }

        private void OnAccountStateUpdate(uint objectId, ByteBuffer stateBuf)
        {
            try
            {
                AccountState state = AccountState.GetRootAsAccountState(stateBuf);
                // An unknown objectId throws here, so the log line below is skipped and the
                // exception is logged instead.
                _companyStates[objectId].UpdateAccountState(state);

                LogAccountStateStateRX(state, objectId);
            }
            catch (Exception e)
            {
                Debug.LogError($"[CompanyStateManager.OnAccountStateUpdate] threw an exception: {e}");
            }
        }

        private void OnCompanyDeleted(uint objID)
        {
            // Removes only the dictionary entry; the component stays on its game object.
            _companyStates.Remove(objID);
        }

        private void LogAccountStateStateRX(AccountState state, uint objectID)
        {
            // With the -1 default, or any negative id passed to Initialize, nothing is written.
            if (_stateLogID >= 0)
            {
                FileLogger.Log(LogMessageType.RX,
                    $"STATE: AccountState: objID={objectID}, balance={state.Balance}", _stateLogID);
            }
        }

        private void CreateNewRepresentation(uint id)
        {
            // For a repeated id, the indexer overwrites the earlier entry.
            _companyStates[id] = _session.IDManager.GetOrCreateObject(id).AddComponent<CompanyStateRepresentation>();
            _companyStates[id].Initialize();
        }
    }
}
