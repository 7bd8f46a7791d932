/*
 * Creates ResearchProjectModels from game database entries. In-progress projects take their
 * remaining sampling data from a flat progress record, finished ones get an empty remaining list,
 * and blank ones get the project's full requirements as remaining. Each method returns null when
 * the project it finds has ID 0.
 */
using engineflats;
using GalroLio.Assets;
using System;

namespace GalroLio.GUI
{
    public class ResearchProjectModelBuilder
    {
        public ResearchProjectModelBuilder() { }

        public static ResearchProjectModel CreateResearchProjectModel(ushort id, engineflats.InProgressResearchProject state, GalroLio.Assets.GameDB gameDB)
        {
            var project = gameDB.ResearchProjects.Find(id);
            if (project.ID == 0)
            {
                return null;
            }
            // We assume that there is only research data for valid research projects so we don't really need to check 
            // wether the gameDB contains the specified data.
            var researchData = new GalroLio.Assets.SamplingDataAmount[state.RemainingSamplingDataLength];
            // Each remaining entry pairs the sampling data type asset found by id with the amount
            // still needed.
            for (int i = 0; i < researchData.Length; i++)
            {
                researchData[i] = new GalroLio.Assets.SamplingDataAmount()
                {
                    Type = gameDB.SamplingDataTypes.Find(state.RemainingSamplingData(i).Value.DataTypeID),
                    Amount = state.RemainingSamplingData(i).Value.Amount
                };
            }
            return new ResearchProjectModel(project, ResearchProjectModel.ProjectState.InProgress, researchData);
        }

        public static ResearchProjectModel CreateFinishedResearchProjectModel(ushort id, GalroLio.Assets.GameDB gameDB)
        {
            var project = gameDB.ResearchProjects.Find(id);
            if (project.ID == 0)
            {
                return null;
            }
            // With nothing remaining, the model's progress is the required total minus zero, which
            // gives full progress of 1 whenever that total is above zero.
            return new ResearchProjectModel(project, ResearchProjectModel.ProjectState.Finished, new GalroLio.Assets.SamplingDataAmount[0]);
        }

        public static ResearchProjectModel CreateBlankResearchProjectModel(ushort id, GalroLio.Assets.GameDB gameDB)
        {
            var project = gameDB.ResearchProjects.Find(id);
            if (project.ID == 0)
            {
                return null;
            }

            // Every required amount is passed as remaining, so progress is 0 when those amounts
            // add up to TotalDataAmountRequired; the state passed is Finished.
            return new ResearchProjectModel(project, ResearchProjectModel.ProjectState.Finished, project.RequiredData);
        }
    }
}
