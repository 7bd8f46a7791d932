using engineflats;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Client-side view of one workplace: its area element, crafting jobs and name. It shares the
    /// game object of its synced id.
    /// </summary>
    public class WorkplaceStateRepresentation : MonoBehaviour
    {
        SessionManager _session;

        /// <summary>
        /// The unique ID of the workplace
        /// </summary>
        public uint ID { get; private set; }

        /// <summary>
        /// The type of the workplace
        /// </summary>
        public WorkplaceType? Type { get; private set; }

        /// <summary>
        /// The workplace area GUI element
        /// </summary>
        public WorkplaceArea Area { get; private set; }

        /// <summary>
        /// All possible crafting jobs at this workplace
        /// </summary>
        public PossibleCraftingJob[] PossibleCraftingJobs { get; private set; }

        /// <summary>
        /// All equipment found at this workplace
        /// </summary>
        public uint[] Equipment { get; private set; }

        /// <summary>
        /// All employees found at this workplace
        /// </summary>
        public uint[] Employees { get; private set; }

        /// <summary>
        /// All people working for the employees at this workplace
        /// </summary>
        public uint[] Subordinates { get; private set; }

        /// <summary>
        /// Queue of jobs to craft
        /// </summary>
        public CraftingJob[] JobQueue { get; private set; }

        /// <summary>
        /// Initialize the workplace and its area
        /// </summary>
        public void Initialize(uint id, SessionManager session)
        {
            ID = id;
            _session = session;

            // Instantiate the workplace area around the TileEntity
            Area = Object.Instantiate(_session.GUIElements.Misc.Get<WorkplaceArea>(0), Vector3.zero, Quaternion.identity, transform);
            transform.localScale = Vector3.one;
            Area.transform.localPosition = Vector3.zero;

            // Empty arrays rather than null, so callers can iterate before the first crafting
            // queue state arrives.
            PossibleCraftingJobs = new PossibleCraftingJob[] { };
            Equipment = new uint[] { };
            Employees = new uint[] { };
            Subordinates = new uint[] { };
            JobQueue = new CraftingJob[] { };

            // Null means no workplace type is known. It is passed as is to SetAnchorPosition.
            Type = null;
        }

        /// <summary>
        /// Reapplies the last synced tile transform to the tile representation. Any local position
        /// or rotation change is undone.
        /// </summary>
        public void ResetToSyncedState()
        {
            var tileTransformState = _session.StateSync.GetStateOfObject(this.ID, StateType.Workplace);
            tileTransformState = _session.StateSync.GetStateOfObject(this.ID, StateType.TileTransform);
            TileTransformState tile = TileTransformState.GetRootAsTileTransformState(tileTransformState);

            TileTransformStateRepresentation tileRep = _session.TileTransformManager.GetTileTransformRepresentation(this.ID);

            // Does nothing if no tile representation exists for this id.
            if (tileRep != null)
            {
                tileRep.UpdateState(tile);
            }
        }

        #region State update functions
        /// <summary>
        /// Update current crafting queue state using new state information.
        /// </summary>
        public void UpdateState(CraftingQueueState state)
        {
            // Both arrays are replaced whole on every update, so arrays taken from earlier updates
            // are left unchanged.
            PossibleCraftingJobs = new PossibleCraftingJob[state.PossibleJobsLength];
            for (int i = 0; i < PossibleCraftingJobs.Length; i++)
            {
                PossibleCraftingJobs[i] = state.PossibleJobs(i).Value;
            }

            JobQueue = new CraftingJob[state.JobQueueLength];
            for (int i = 0; i < JobQueue.Length; i++)
            {
                JobQueue[i] = state.JobQueue(i).Value;
            }
        }

        /// <summary>
        /// Requires Initialize first, since Area is created there.
        /// </summary>
        public void SetName(string name)
        {
            Area.SetNameLabel(name);
        }
        #endregion
    }
}
