/*
 * Plays gibberish voice sounds for NPCs that are stuck in a failure state. Initialize subscribes
 * to NPC state updates, and each update compares the new FailState with the last one recorded for
 * that entity. A change into any failure other than NoWorkspace starts a coroutine on the NPC's
 * character look. That coroutine plays the sound for the NPC's gender at its transform every 5 to
 * 15 seconds, until the recorded state for that NPC changes.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using engineflats;
using FlatBuffers;
using GalroLio.GUI;
using UnityEngine;

namespace GalroLio
{
    public class NpcStateSounds
    {
        private SessionManager _session;
        /// <summary>
        /// Stores the last FailState seen for each NPC id. An entry is added on the first update,
        /// and running coroutines read it to know when to stop.
        /// </summary>
        private Dictionary<uint, NPCFailState> currentFailstates = new Dictionary<uint, NPCFailState>();

        private string _femaleGibberish = SoundGroups.Sounds.Character_Gibberish_Female;
        private string _maleGibberish = SoundGroups.Sounds.Character_Gibberish_Male;

        /// <summary>
        /// Each delay is baseWaitTime plus a random offset within ±waitTimeVariation, so 5 to 15
        /// seconds with these values.
        /// </summary>
        private float baseWaitTime = 10f;
        private float waitTimeVariation = 5f;

        public void Initialize(SessionManager session)
        {
            this._session = session;

            _session.StateSync.RegisterStateUpdateCallback(StateType.NPC, npcStateChange);
        }

        private void npcStateChange(uint entityId, ByteBuffer stateBuffer)
        {
            NPCState state = NPCState.GetRootAsNPCState(stateBuffer);
            bool firstRun = false;

            // An NPC seen for the first time is recorded as NoFailure, so one that arrives already
            // failing still counts as a change, and firstRun gives it an opening delay.
            if (!currentFailstates.ContainsKey(entityId))
            {
                currentFailstates.Add(entityId, NPCFailState.NoFailure);
                firstRun = true;
            }

            if (state.FailState != currentFailstates[entityId])
            {
                currentFailstates[entityId] = state.FailState;

                if (state.FailState != NPCFailState.NoFailure && state.FailState != NPCFailState.NoWorkspace)
                {
                    CharacterLookRepresentation look = _session.CharacterLookManager.GetCharacterLook(entityId);
                    // This class is not a MonoBehaviour, so the coroutine is started on the
                    // character look component.
                    look.StartCoroutine(RepeatedGibberish(entityId, state.FailState, firstRun));
                }
            }
        }

        private IEnumerator RepeatedGibberish(uint npcId, NPCFailState state, bool startDelay = false)
        {
            GameObject npcObject = _session.IDManager.GetObject(npcId);
            string gibberish = string.Empty;

            if (_session.StateSync.TryGetStateOfObject(npcId, StateType.Employee, out var employeeStateBuffer))
            {
                var employeeState = EmployeeState.GetRootAsEmployeeState(employeeStateBuffer);

                // For any other gender, one of the two voices is picked at random when the
                // coroutine starts.
                switch (employeeState.Gender)
                {
                    case Gender.Female:
                        gibberish = _femaleGibberish;
                        break;
                    case Gender.Male:
                        gibberish = _maleGibberish;
                        break;
                    default:
                        gibberish = UnityEngine.Random.value > 0.5f ? _femaleGibberish : _maleGibberish;
                        break;
                }
            }

            if (startDelay)
                yield return new WaitForSeconds(baseWaitTime + UnityEngine.Random.Range(-waitTimeVariation, waitTimeVariation));

            // The check repeats after each wait. Once the dictionary holds a different state, this
            // loop ends, and any newer failure has its own coroutine.
            while (currentFailstates[npcId] == state)
            {
                MasterAudio.PlaySound3DAtTransformAndForget(gibberish, npcObject.transform);
                yield return new WaitForSeconds(baseWaitTime + UnityEngine.Random.Range(-waitTimeVariation, waitTimeVariation));
            }
        }
    }
}
