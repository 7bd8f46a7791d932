/*
 * Builds an immutable ContractModel from a contract flatbuffer. Wanted feature IDs are resolved
 * through the game database, and the issuing company's name and branding come through the state
 * synchronizer and the asset database. The model identifies itself by ID for equality and IIDOwner
 * lookups. IsSatisfiedByBlueprint checks a blueprint against the wanted features by feature ID and
 * reports, for each requirement, whether it was met.
 */
using FlatBuffers;
using UnityEngine;
using GalroLio.Assets;
using System;

namespace GalroLio.GUI
{
    [Serializable]
    public class ContractModel : IEquatable<ContractModel>, IIDOwner
    {
        public readonly uint ID;
        public readonly engineflats.ContractPhase Phase;
        public readonly ushort WantedAmount;
        public readonly ushort CurrentAmount;
        public readonly ushort ReadyAmount;
        public readonly float StartDay;
        public readonly float DurationDays;
        public readonly uint Reward;
        public readonly uint Penalty;
        public readonly ushort ProductionTimeline;
        public readonly bool Archived;
        public readonly FeatureValue[] WantedFeatures;
        public readonly uint FromCompanyID;
        // from company info
        public readonly string FromCompanyName;
        public readonly Sprite FromCompanyLogo;
        public readonly Sprite FromCompanyBGShape;
        public readonly Color FromCompanyFrontColor;
        public readonly Color FromCompanyBackColor;

        public ContractModel(
            uint id,
            engineflats.ContractPhase phase,
            ushort wantedAmount,
            ushort currentAmount,
            ushort readyAmount,
            float startDay,
            float durationDays,
            uint reward,
            uint penalty,
            ushort productionTimeline,
            bool archived,
            FeatureValue[] wantedFeatures,
            uint fromCompanyID,
            string fromCompanyName,
            Sprite fromCompanyLogo,
            Sprite fromCompanyBGShape,
            Color fromCompanyFrontColor,
            Color fromCompanyBackColor)
        {
            ID = id;
            Phase = phase;
            WantedAmount = wantedAmount;
            CurrentAmount = currentAmount;
            ReadyAmount = readyAmount;
            StartDay = startDay;
            DurationDays = durationDays;
            Reward = reward;
            Penalty = penalty;
            ProductionTimeline = productionTimeline;
            Archived = archived;
            WantedFeatures = wantedFeatures;
            FromCompanyID = fromCompanyID;
            FromCompanyName = fromCompanyName;
            FromCompanyLogo = fromCompanyLogo;
            FromCompanyBGShape = fromCompanyBGShape;
            FromCompanyFrontColor = fromCompanyFrontColor;
            FromCompanyBackColor = fromCompanyBackColor;
        }

        /// <summary>
        /// Equality is by ID alone, so two models of the same contract taken at different phases or
        /// amounts compare equal.
        /// </summary>
        public bool Equals(ContractModel other)
        {
            return ID == other.ID;
        }

        public uint GetID()
        {
            return ID;
        }

        /// <summary>
        /// Walks every wanted feature and looks for a blueprint feature with the same ID; a match
        /// marks that requirement true in satisfiedRequirements. The method returns true only if
        /// every wanted feature found at least one match, and only IDs are compared, not values.
        /// With wanted features A and B and a blueprint holding only A, the array is [true, false]
        /// and the result is false. A null blueprint leaves every entry false and returns false,
        /// unless there are no wanted features, in which case it returns true.
        /// </summary>
        public bool IsSatisfiedByBlueprint(GameDB gameDB, BlueprintModel blueprint, out bool[] satisfiedRequirements)
        {
            satisfiedRequirements = new bool[WantedFeatures.Length];
            bool allConditionsSatisfied = true;
            for (int i = 0; i < WantedFeatures.Length; i++)
            {
                int countSatisfiedCondition = 0;
                var wantedFeature = WantedFeatures[i];
                // A null blueprint skips the inner scan, leaving countSatisfiedCondition at 0 for
                // this feature.
                if (blueprint != null)
                {
                    for (int j = 0; j < blueprint.Features.Length; j++)
                    {
                        var blueprintFeature = blueprint.Features[j];
                        if (blueprintFeature.Feature.ID == wantedFeature.Feature.ID)
                        {
                            countSatisfiedCondition++;
                            var valueSatisfieded = true;
                            var feature = gameDB.Features[blueprintFeature.Feature.ID];
                            satisfiedRequirements[i] = valueSatisfieded;
                            allConditionsSatisfied &= valueSatisfieded;
                        }
                    }
                }
                // A wanted feature with no matching blueprint feature makes the whole result
                // false.
                allConditionsSatisfied &= countSatisfiedCondition > 0;
            }
            return allConditionsSatisfied;
        }
    }

    public static class ContractModelBuilder
    {
        public static ContractModel CreateContractModel(uint id, ByteBuffer stateBuffer, StateSynchronizer stateSync, GameDB gameDB, GameAssetDB assetDB)
        {
            var contractState = engineflats.ContractState.GetRootAsContractState(stateBuffer);
            // One FeatureValue per wanted entry, in flatbuffer order; the Feature field holds
            // whatever Features.Find returns for the ID, and the raw value is copied alongside it.
            var wantedFeatures = new FeatureValue[contractState.WantedFeaturesLength];
            for (int i = 0; i < contractState.WantedFeaturesLength; i++)
            {
                engineflats.FeatureValue? featureValue = contractState.WantedFeatures(i);
                wantedFeatures[i] = new FeatureValue();
                wantedFeatures[i].Feature = gameDB.Features.Find(featureValue.Value.FeatureID);
                wantedFeatures[i].Value = featureValue.Value.Value;
            }

            // The issuing company's state is fetched by the contract's FromCompany ID to supply
            // its name and branding.
            ByteBuffer companyState= stateSync.GetStateOfObject(contractState.FromCompany, StateType.Company);
            var fromCompanyState = engineflats.CompanyState.GetRootAsCompanyState(companyState);

            // Front color comes from LogoColor and back color from LogoBGColor, both indexing
            // BrandColors; all branding indices must fall inside the asset arrays.
            return new ContractModel(id,
                contractState.Phase,
                contractState.WantedAmount,
                contractState.CurrentAmount,
                contractState.ReadyAmount,
                contractState.StartDay,
                contractState.DurationDays,
                contractState.Reward,
                contractState.Penalty,
                contractState.ProductionTimeline,
                contractState.Archived,
                wantedFeatures,
                contractState.FromCompany,
                fromCompanyState.Name,
                assetDB.BrandingAssets.BrandLogos[fromCompanyState.Logo],
                assetDB.BrandingAssets.BrandShapes[fromCompanyState.LogoBGShape],
                assetDB.BrandingAssets.BrandColors[fromCompanyState.LogoColor],
                assetDB.BrandingAssets.BrandColors[fromCompanyState.LogoBGColor]
            );
        }
    }
}
