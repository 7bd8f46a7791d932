/*
 * Builds an EmployeeModel from several per-entity states in the session's state synchronizer.
 * Employee, name and AI state are required, while recurring costs, AI interrupt and character look
 * are optional. Helpers turn these states into display data: a portrait that is either a gender
 * icon or a rendered character image, a status icon, and a status byte. The portrait's background
 * and pose are picked from the entity ID, so the same employee gets the same picture on each
 * build. The outline object comes from the session's character look manager.
 */
using FlatBuffers;
using UnityEngine;
using GalroLio.Assets;

namespace GalroLio.GUI
{
    [System.Serializable]
    public class EmployeeModel : IIDOwner
    {
        public readonly uint ID;
        public readonly string Name;
        public readonly uint WorkplaceID;
        public readonly engineflats.Gender Gender;
        public readonly Sprite StateIcon;
        public readonly byte StateID;
        public readonly bool IsFired;
        public float HiredAtTime;
        public float Wage;
        public readonly Sprite Portrait;
        public readonly engineflats.AIBehaviourModuleType BehaviourType;
        public readonly engineflats.AIInterruptModuleType InterruptType;
        public readonly bool InterruptsBlocked;

        public readonly IOutlineable Outlineable;

        public EmployeeModel(uint id, string name, uint workplaceID, engineflats.Gender gender, Sprite portrait, Sprite stateIcon, byte stateID, bool isFired, float hiredAtTime, float wage, engineflats.AIBehaviourModuleType behaviourType, engineflats.AIInterruptModuleType interruptType, bool interruptsBlocked,
                             IOutlineable outlineable = null)
        {
            ID = id;
            Name = name;
            WorkplaceID = workplaceID;
            Gender = gender;
            Portrait = portrait;
            StateIcon = stateIcon;
            StateID = stateID;
            IsFired = isFired;
            HiredAtTime = hiredAtTime;
            Wage = wage;
            BehaviourType = behaviourType;
            InterruptType = interruptType;
            InterruptsBlocked = interruptsBlocked;

            Outlineable = outlineable;
        }

        uint IIDOwner.GetID()
        {
            return ID;
        }
    }

    public static class EmployeeModelBuilder
    {
        public static EmployeeModel CreateEmployeeModel(uint id, SessionManager session)
        {
            // If any of the three required states is missing, the builder returns null instead of
            // a partial model, so callers must handle null.
            if (!session.StateSync.TryGetStateOfObject(id, StateType.Employee, out ByteBuffer employeeStateBuffer)
                || !session.StateSync.TryGetStateOfObject(id, StateType.Name, out ByteBuffer nameBuffer)
                || !session.StateSync.TryGetStateOfObject(id, StateType.AIStateType, out ByteBuffer aiStateBuffer))
            {
                return null;
            }

            // Wage stays 0 when the entity has no recurring costs state; otherwise it is that
            // state's Costs value.
            float wage = 0;
            engineflats.RecurringCostsState recurringCosts;
            if (session.StateSync.TryGetStateOfObject(id, StateType.RecurringCosts, out ByteBuffer recurringCostsBuffer))
            {
                recurringCosts = engineflats.RecurringCostsState.GetRootAsRecurringCostsState(recurringCostsBuffer);
                wage = recurringCosts.Costs;
            }

            var employeeState = engineflats.EmployeeState.GetRootAsEmployeeState(employeeStateBuffer);
            var nameState = engineflats.NameState.GetRootAsNameState(nameBuffer);
            var currentAIState = engineflats.AIState.GetRootAsAIState(aiStateBuffer);

            // Fired status takes precedence over behaviour in both the status icon and the state
            // ID.
            Sprite portrait = GetEmployeePortrait(session, id, employeeState);
            Sprite stateIcon = GetEmployeeStateIcon(session, employeeState, currentAIState.CurrentBehaviour);
            byte stateID = GetEmployeeStateID(employeeState, currentAIState.CurrentBehaviour);

            // Interrupt defaults to None when no AI interrupt state exists.
            engineflats.AIInterruptModuleType interrupt = engineflats.AIInterruptModuleType.None;

            if (session.StateSync.TryGetStateOfObject(id, StateType.AIInterruptType, out ByteBuffer aiInterruptTypeBuffer))
            {
                interrupt = engineflats.AIInterrupt.GetRootAsAIInterrupt(aiInterruptTypeBuffer).CurrentInterrupt;
            }

            return new EmployeeModel(
                id,
                nameState.Name,
                currentAIState.Workplace,
                employeeState.Gender,
                portrait,
                stateIcon,
                stateID,
                employeeState.IsFired,
                employeeState.HiredAtTime,
                wage,
                currentAIState.CurrentBehaviour,
                interrupt,
                currentAIState.InterruptBlocked,
                session.CharacterLookManager.GetCharacterLook(id)
                );
        }

        /// <summary>
        /// Without a character look state, the portrait falls back to a static icon from
        /// CharacterIcons, indexed by the gender's enum value; the male icon is used when the
        /// employee flatbuffer has no backing buffer. With a look state, it fills a
        /// DynamicCharacterImage from the look's type, colors and part IDs, plus a background and
        /// pose chosen from the ID. It then asks the session's icon generator to render that image.
        /// </summary>
        public static Sprite GetEmployeePortrait(SessionManager session, uint id, engineflats.EmployeeState employeeFlat)
        {
            if (!session.StateSync.TryGetStateOfObject(id, StateType.CharacterLook, out ByteBuffer look))
			{
                if (employeeFlat.ByteBuffer != null)
                {
				    return session.AssetDB.CharacterIcons[(int)employeeFlat.Gender].Icon;
                }

                return session.AssetDB.CharacterIcons[(int)engineflats.Gender.Male].Icon;
            }

            var lookState = engineflats.CharacterLookState.GetRootAsCharacterLookState(look);
            // Part IDs are copied out of the flatbuffer vector into a plain array for
            // DynamicCharacterImage.
            ushort[] partIds = new ushort[lookState.CharacterLookPartsLength];
            for (int i = 0; i < lookState.CharacterLookPartsLength; i++)
            {
                partIds[i] = lookState.CharacterLookParts(i);
            }

            // For now, do random select :
            // BG = id % 313 * 677 % num_backgrounds
            // Pose = id * 467 % 331 % num_poses
            // Randomness comes from this triple modulo game
            uint randomBg = (uint)(id % 313 * 677 % session.AssetDB.DynamicImageSettings.Backgrounds.Length);
            // For id 10 with 4 backgrounds and 5 poses: 10 % 313 = 10, 10 * 677 = 6770, 6770 % 4 =
            // 2; 10 * 467 = 4670, 4670 % 331 = 36, 36 % 5 = 1. Both lists must be non-empty or the
            // modulo throws.
            uint randomPose = (uint)(id * 467 % 331 % session.AssetDB.DynamicImageSettings.Poses.Length);
            GameObject bgPrefab = session.AssetDB.DynamicImageSettings.Backgrounds[(int)randomBg];
            DynamicImageSettings.AnimationFrame pose = session.AssetDB.DynamicImageSettings.Poses[(int)randomPose];

            DynamicCharacterImage dynCharImage = new DynamicCharacterImage()
            {
                AssetDB = session.AssetDB,
                Model = lookState.CharacterType,
                SkinColor = lookState.SkinColor,
                HairColor = lookState.HairColor,
                ClothingPalette = lookState.ColorPalette,
                LookPartIds = partIds,
                BackgroundPrefab = bgPrefab,
                AnimationName = pose.AnimationState,
                AnimationTime = pose.AnimationTime,
            };

            return session.CharacterIconGenerator.GetImage(dynCharImage);
        }

        /// <summary>
        /// Fired employees show the leaving icon whatever their behaviour; behaviours without a
        /// case here fall back to the idling icon.
        /// </summary>
        private static Sprite GetEmployeeStateIcon(SessionManager session, engineflats.EmployeeState employeeFlat, engineflats.AIBehaviourModuleType behaviour)
        {
            if (employeeFlat.IsFired) {
                return session.AssetCollection.Sprites.Find("icons_character_status/leaving");
            }
            switch (behaviour)
            {
                case engineflats.AIBehaviourModuleType.Idle:
                    return session.AssetCollection.Sprites.Find("icons_character_status/idling");
                case engineflats.AIBehaviourModuleType.Production:
                    return session.AssetCollection.Sprites.Find("icons_character_status/producing");
                case engineflats.AIBehaviourModuleType.Logistics:
                    return session.AssetCollection.Sprites.Find("icons_character_status/transporting");
                case engineflats.AIBehaviourModuleType.Research:
                    return session.AssetCollection.Sprites.Find("icons_character_status/researching");
                default:
                    return session.AssetCollection.Sprites.Find("icons_character_status/idling");
            }
        }

        /// <summary>
        /// Returns 0 for fired employees and otherwise the behaviour enum cast to a byte, so the
        /// byte follows the AIBehaviourModuleType numbering.
        /// </summary>
        private static byte GetEmployeeStateID(engineflats.EmployeeState employeeFlat, engineflats.AIBehaviourModuleType behaviour)
        {
            if (employeeFlat.IsFired)
            {
                return 0;
            }

            return (byte)behaviour;
        }

        /// <summary>
        /// Reads either the input or the output inventory ID list, chosen by getInputs, and
        /// resolves each ID to a name and icon through AssetUtility, passing "???" as the fallback
        /// name.
        /// </summary>
        private static AIEnvironment[] GetAIEnvironmentFromFlatbuffer(engineflats.AITransportAllState transportAllState,  bool getInputs, StateSynchronizer stateSync, GameDB gameDB)
        {
            AIEnvironment[] environment = getInputs ? new AIEnvironment[transportAllState.InputInventoriesLength] : new AIEnvironment[transportAllState.OutputInventoriesLength];
            for (int i = 0; i < environment.Length; i++)
            {
                uint id = getInputs ? transportAllState.InputInventories(i) : transportAllState.OutputInventories(i);
                AssetUtility.GetObjectNameAndIconFromID(id, out string name, out Sprite icon, gameDB, stateSync, "???");

                environment[i].ID = id;
                environment[i].Name = name;
                environment[i].Icon = icon;
            }
            return environment;
        }

    }
}
