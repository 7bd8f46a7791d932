/*
 * Assembles a ProductMarketModel from two flat states of one market entity, the segment state and
 * its expectations state. Each of the first two overloads receives one state and fetches the other
 * from state sync, returning null if it is absent. All paths end in the overload that takes both
 * states, which resolves asset references and converts times into days.
 */
using engineflats;
using FlatBuffers;
using GalroLio.Assets;
using UnityEngine;

namespace GalroLio.GUI
{
    public static class ProductMarketModelBuilder
    {
        public static ProductMarketModel CreateProductMarketModel(uint id, MarketSegmentState market, SessionManager session)
        {
            FlatBuffers.ByteBuffer expectationsData;
            if (session.StateSync.TryGetStateOfObject(id, StateType.MarketSegmentExpectationsStateType, out expectationsData))
            {
                var expectations = MarketSegmentExpectationsState.GetRootAsMarketSegmentExpectationsState(expectationsData);

                return CreateProductMarketModel(id, market, expectations, session);
            }
            else
            {
                return null;
            }

        }
        public static ProductMarketModel CreateProductMarketModel(uint id, MarketSegmentExpectationsState expectations, SessionManager session)
        {
            FlatBuffers.ByteBuffer marketData;
            if (session.StateSync.TryGetStateOfObject(id, StateType.MarketSegmentStateType, out marketData))
            {
                var market = MarketSegmentState.GetRootAsMarketSegmentState(marketData);
                return CreateProductMarketModel(id, market, expectations, session);
            }
            else
            {
                return null;
            }

        }

        public static ProductMarketModel CreateProductMarketModel(uint id, MarketSegmentState market, MarketSegmentExpectationsState expectations, SessionManager session)
        {
            // The market id is narrowed to ushort to look up the product type asset.
            var productType = session.GameDB.ProductTypes.Find((ushort)market.MarketID);
            var expectedFeatures = new GalroLio.Assets.FeatureValue[expectations.FeaturesLength];
            var drawbacks = new GalroLio.Assets.FeatureValue[expectations.DrawbacksLength];

            // Each expected feature and drawback is paired with its feature asset found by id, and
            // the flat value is kept unchanged.
            for (int i = 0; i < expectedFeatures.Length; i++)
            {
                var feature = expectations.Features(i);
                expectedFeatures[i] = new GalroLio.Assets.FeatureValue() { Feature = session.GameDB.Features.Find(feature.Value.FeatureID), Value = feature.Value.Value };
            }

            for (int i = 0; i < drawbacks.Length; i++)
            {
                var feature = expectations.Drawbacks(i);
                drawbacks[i] = new GalroLio.Assets.FeatureValue() { Feature = session.GameDB.Features.Find(feature.Value.FeatureID), Value = feature.Value.Value };
            }

            // Phase start time and duration are divided by the day length in seconds and passed
            // through Mathf.RoundToInt to get whole days.
            int phaseStartDay = Mathf.RoundToInt(expectations.CurrentPhaseStartTime / session.GameTimeManager.DayDurationSeconds);
            int phaseDuration = Mathf.RoundToInt(expectations.CurrentPhaseDuration / session.GameTimeManager.DayDurationSeconds);

            // Size and demand come from the segment state; apart from the id and the product type,
            // every other value comes from the expectations state.
            return new ProductMarketModel(id, productType, market.MarketSize, market.CurrentDemand, expectations.CurrentPhase,
                phaseStartDay, phaseDuration, expectations.ExpectedPrice, expectedFeatures, drawbacks,
                expectations.PrognosisDemand, expectations.PrognosisPrice, expectations.PrognosisEvents, expectations.DiscoveryPoints, expectations.MinFeatureValue);
        }
    }
}
