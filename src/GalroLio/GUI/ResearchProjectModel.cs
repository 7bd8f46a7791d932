using GalroLio.Assets;
using System;
using System.Linq;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// ResearchProjects consist of a series of research data that is required to complete the project.
    /// </summary>
    [Serializable]
    public class ResearchProjectModel : IIDOwner
    {
        /// <summary>
        /// Finished is also used for blank models that still carry all of their required data.
        /// </summary>
        public enum ProjectState
        {
            InProgress,
            Finished
        }

        public readonly GalroLio.Assets.ResearchProject Project;
        public readonly ProjectState State;
        public readonly GalroLio.Assets.SamplingDataAmount[] RemainingResearchData;
        public readonly GalroLio.Assets.SamplingDataAmount[] TotalResearchData;

        public readonly float TotalProgress;
        public readonly float TotalRequiredDataAmount;

        public ResearchProjectModel(GalroLio.Assets.ResearchProject project, ProjectState state, GalroLio.Assets.SamplingDataAmount[] remainingResearchData)
        {
            this.Project = project;
            this.State = state;
            this.RemainingResearchData = remainingResearchData;

            // Totals come from the project definition, not from the remaining data passed in.
            this.TotalResearchData = project.RequiredData;

            // The sum is uint, so large amounts wrap silently.
            uint tempRequiredAmountSum = 0;

            for (int i = 0; i < remainingResearchData.Length; i++)
            {
                tempRequiredAmountSum += remainingResearchData[i].Amount;
            }

            this.TotalRequiredDataAmount = (float)project.TotalDataAmountRequired;
            // Progress is (required − remaining) / required, clamped to 0..1. Required 100 with
            // remaining 25 gives 0.75. Remaining above required goes negative before the clamp and
            // gives 0.
            this.TotalProgress = Mathf.InverseLerp(0, this.TotalRequiredDataAmount, this.TotalRequiredDataAmount - tempRequiredAmountSum);
        }

        /// <summary>
        /// The amount of the type, that is reuqired for this project
        /// </summary>
        /// <param name="dataTypeID">Reuquested SamplingDataType Id</param>
        /// <returns>Remaining SamplingDataAmount</returns>
        public float GetRemainingAmountOfDataType(ushort dataTypeID)
        {
            // Returns the first matching entry, or 0 when this data type is not listed.
            for (int i = 0; i < this.RemainingResearchData.Length; i++)
            {
                if (dataTypeID == this.RemainingResearchData[i].Type.ID)
                {
                    return this.RemainingResearchData[i].Amount;
                }
            }

            return 0;
        }

        /// <summary>
        /// Total remaining amount from all required data types
        /// </summary>
        /// <returns>Sum of all required amounts</returns>
        public uint GetTotalRemainingAmount()
        {
            uint sum = 0;
            for (int i = 0; i < this.RemainingResearchData.Length; i++)
            {
                sum += this.RemainingResearchData[i].Amount;
            }
            return sum;
        }

        uint IIDOwner.GetID()
        {
            return Project.ID;
        }


    }
}
