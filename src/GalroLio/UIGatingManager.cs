/*
 * Applies the server's UI gating flags to the main game at Initialize and again on each later
 * update.
 */
using engineflats;
using FlatBuffers;
using System;

namespace GalroLio
{
    public class UIGatingManager
    {
        /// <summary>
        /// Each value is its own bit, so a combination such as Construction plus Research is stored
        /// as 9 in the byte.
        /// </summary>
        [Flags]
        public enum State : byte
        {
            Construction = 1,
            Logistics = 2,
            Employee = 4,
            Research = 8,
            Market = 16,
            Success = 32,
        }

        private SessionManager _session;

        public void Initialize(SessionManager session)
        {
            _session = session;
            _session.StateSync.RegisterStateUpdateCallback(StateType.UIGatingStateType, OnUIGatingStateUpdated);
            StateGroup _UIGatingStates = _session.StateSync.GetStatesOfType(StateType.UIGatingStateType);
            foreach (var pair in _UIGatingStates.States)
            {
                OnUIGatingStateUpdated(pair.Key, pair.Value);
                // Only the first state the group yields is applied; if the group is empty, nothing
                // is set until an update arrives.
                break;
            }
        }

        private void OnUIGatingStateUpdated(uint entityID, ByteBuffer buffer)
        {
            ByteMessage byteMessage = ByteMessage.GetRootAsByteMessage(buffer);
            _session.GameState.MainGame.SetUIGating((UIGatingManager.State)byteMessage.ByteData);
        }
    }

}
