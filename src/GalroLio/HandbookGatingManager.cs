/*
 * Mirrors the server's handbook state into GoodCompanion: each update carries a byte array of page
 * indices, which are unlocked. After the first update, any index that was not unlocked before is
 * passed on as a new-page indicator. Initialize must be called first, because it sets the session,
 * registers the update callback and replays the state already present.
 */
using System.Collections.Generic;
using engineflats;

namespace GalroLio
{
    public class HandbookGatingManager
    {
        private SessionManager _session;
        private bool _firstUpdate = true;

        public HandbookGatingManager()
        {

        }

        public void Initialize(SessionManager session)
        {
            _session = session;
            // reset here so the replayed state below counts as the first update and raises no
            // new-page indicators.
            _firstUpdate = true;

            _session.StateSync.RegisterStateUpdateCallback(StateType.HandbookStateType, OnHandbookStateUpdate);

            StateGroup handbookState = _session.StateSync.GetStatesOfType(StateType.HandbookStateType);
            foreach (KeyValuePair<uint, FlatBuffers.ByteBuffer> pair in handbookState.States)
            {
                OnHandbookStateUpdate(pair.Key, pair.Value);
                // only the first entry of the group is used.
                break;
            }
        }

        private void OnHandbookStateUpdate(uint entityID, FlatBuffers.ByteBuffer buffer)
        {
            var gatedIndices = ByteArray.GetRootAsByteArray(buffer);
            // copies the flatbuffer vector byte by byte into a plain array, which is then sent to
            // GoodCompanion and compared against the previous list.
            byte[] sent = new byte[gatedIndices.BytesLength];
            for (int i = 0; i < sent.Length; i++)
            {
                sent[i] = gatedIndices.Bytes(i);
            }

            // check previous state to figure out which pages are new
            List<byte> prev = new List<byte>(_session.GoodCompanion.GetUnlockedIndices());

            // the previous list is copied before this call; taken afterwards, every sent index
            // would already be unlocked and none would count as new.
            _session.GoodCompanion.UnlockPagesByIndex(sent);

            // don't show indicators on first update
            if (_firstUpdate)
            {
                _firstUpdate = false;
                return;
            }

            List<byte> newIndices = new List<byte>();
            for (int i = 0; i < sent.Length; i++)
            {
                // for example prev {1, 2} and sent {1, 2, 5} give newIndices {5}; indices that
                // were in prev but are missing from sent are not reported.
                if (!prev.Contains(sent[i]))
                {
                    newIndices.Add(sent[i]);
                }
            }

            _session.GoodCompanion.SetNewPageIndicators(newIndices.ToArray());
        }
    }
}
