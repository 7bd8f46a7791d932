/*
 * Turns synchronized entity state into immutable applicant view models. CreateApplicantEntityModel
 * reads the entity's applicant state, gets a portrait from the employee portrait helper, and
 * requires a Name state. It combines these into an ApplicantModel, which exposes its ID through
 * IIDOwner.
 */
using UnityEngine;
using engineflats;
using System;

namespace GalroLio.GUI
{
    public class ApplicantModel : IIDOwner
    {
        public readonly uint ID;
        public readonly string Name;
        public readonly Sprite Icon;
        public readonly ushort HiringPrice;
        public readonly ushort Wage;
        public readonly float ApplicationStartTime;
        public readonly float ApplicationDuration;

        public ApplicantModel(uint id, string name, Sprite icon, ushort hiringPrice, ushort wage, float applicationStartTime, float applicationDuration)
        {
            ID = id;
            Name = name;
            Icon = icon;
            HiringPrice = hiringPrice;
            Wage = wage;
            ApplicationStartTime = applicationStartTime;
            ApplicationDuration = applicationDuration;
        }

        public uint GetID()
        {
            return ID;
        }
    }
    public static class ApplicantModelBuilder
    {
        public static ApplicantModel CreateApplicantEntityModel(uint entityID, SessionManager session)
        {
            // A missing applicant state makes the builder return null, so callers must check for
            // null.
            if (!session.StateSync.TryGetStateOfObject(entityID, StateType.ApplicantStateType, out var applicantBuffer))
            {
                return null;
            }

            var applicantState = ApplicantState.GetRootAsApplicantState(applicantBuffer);

            // A default EmployeeState is passed in place of one read from the state synchronizer.
            Sprite icon = EmployeeModelBuilder.GetEmployeePortrait(session, entityID, default(EmployeeState));

            return new ApplicantModel(entityID, GetEntityName(entityID, session.StateSync), icon, applicantState.HiringCost, applicantState.Wage, applicantState.ApplicationStartTime, applicantState.ApplicationDuration);
        }


        private static string GetEntityName(uint entityID, StateSynchronizer stateSync)
        {
            if (stateSync.TryGetStateOfObject(entityID, StateType.Name, out var nameBuffer))
            {
                return NameState.GetRootAsNameState(nameBuffer).Name;
            }

            // A missing Name state throws rather than returning null, and the exception propagates
            // out of CreateApplicantEntityModel.
            throw new Exception($"[EntityModelBuilder.GetEntityName] entity id={entityID} does not have a Name state!");
        }
    }
}
