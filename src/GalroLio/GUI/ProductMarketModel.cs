/*
 * Stores an immutable snapshot of one product market segment for the GUI: product type, size,
 * demand and phase, plus expectations such as expected price, features, drawbacks and forecasts.
 * Phase timings are held in whole game days, and the event forecast is kept as a flag set.
 */
using engineflats;
using FlatBuffers;
using GalroLio.Assets;
using System;
using System.Linq;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// ProductMarketModel gets its data from engineflats.MarketSegmentState::Request and engineflats.MarketSegmentExpectationsState::Request.
    /// </summary>
    public class ProductMarketModel : IIDOwner
    {
        /// <summary>
        /// These are bit flags, so one forecast byte can hold several events at once; a raw value
        /// of 5 reads as NewFeature together with FeaturesRise.
        /// </summary>
        [Flags]
        public enum MarketSegmentEvents : byte
        {
            Nothing = 0,
            NewFeature = 1,
            NewDrawback = 2,
            FeaturesRise = 4,
            DrawbacksRise = 8
        }

        /// <summary>
        /// IIDOwner.GetID also returns this value, so model containers look markets up by it.
        /// </summary>
        public readonly uint ID;
        public readonly GalroLio.Assets.ProductType ProductType;
        public readonly uint Size;
        public readonly int Demand;
        public readonly byte Phase;
        /// <summary>
        /// The day on which the current phase started and the phase length in days, both converted
        /// from seconds by the builder.
        /// </summary>
        public readonly int PhaseStartDay;
        public readonly int PhaseDurationInDays;
        public readonly int ExpectedPrice;
        public readonly GalroLio.Assets.FeatureValue[] ExpectedFeatures;
        public readonly GalroLio.Assets.FeatureValue[] Drawbacks;
        public readonly MarketSegmentExpectationsTendencies DemandForecast;
        public readonly MarketSegmentExpectationsTendencies PriceForecast;
        public readonly MarketSegmentEvents EventForecast;
        public readonly int DiscoveryPoints;
        public readonly float MinFeatureValue;

        public ProductMarketModel(uint id, GalroLio.Assets.ProductType productType, uint size, int demand, byte currentPhase,
            int phaseStartDay, int phaseDurationInDays, int expectedPrice, GalroLio.Assets.FeatureValue[] expectedFeatures, GalroLio.Assets.FeatureValue[] drawbacks,
            MarketSegmentExpectationsTendencies demandForecast, MarketSegmentExpectationsTendencies priceForecast, byte eventForecast, int discoveryPoints, float minFeatureValue)
        {
            ID = id;
            ProductType = productType;
            Size = size;
            Demand = demand;
            Phase = currentPhase;
            PhaseStartDay = phaseStartDay;
            PhaseDurationInDays = phaseDurationInDays;
            ExpectedPrice = expectedPrice;
            ExpectedFeatures = expectedFeatures;
            Drawbacks = drawbacks;
            DemandForecast = demandForecast;
            PriceForecast = priceForecast;
            // The raw byte is cast without checking, so bits outside the named flags are kept as
            // they are.
            EventForecast = (MarketSegmentEvents)eventForecast;
            DiscoveryPoints = discoveryPoints;
            MinFeatureValue = minFeatureValue;
        }

        uint IIDOwner.GetID()
        {
            return ID;
        }
    }
}
