/*
 * Caches demand per market segment from MarketSegmentState updates. Segments are split into module
 * and product-function segments by the state type, and keyed by MarketID. Each update replaces the
 * cached demand and raises the matching event. Only an update callback is registered, so entries
 * appear on the first update and are never removed. The getters return 0 for unknown IDs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MarketSegmentsManager
{
    Dictionary<uint, MarketSegment> _moduleMarketSegments = new Dictionary<uint, MarketSegment>();
    Dictionary<uint, MarketSegment> _productMarketSegments = new Dictionary<uint, MarketSegment>();

    /// <summary>
    /// Both maps are keyed by the state's MarketID, and each value is the entity ID whose state was
    /// last received.
    /// </summary>
    Dictionary<uint, uint> _moduleIdToMarketID = new Dictionary<uint, uint>();
    Dictionary<uint, uint> _productFunctionIDToMarketID = new Dictionary<uint, uint>();

    StateSynchronizer _stateSync;

    public event Action< ushort, ushort >       OnModuleMarketSegmentDemandUpdated      = DoNothingUS;
    public event Action< uint, ushort >         OnProductMarketSegmentDemandUpdated     = DoNothingUS;

    /// <summary>
    /// Two overloads give each event a matching no-op, so raising them needs no null check.
    /// </summary>
    static void DoNothingUS( ushort _, ushort __ ){ }
    static void DoNothingUS( uint _, ushort __ ){ }


    public void Initialize( StateSynchronizer stateSync )
    {
        _stateSync = stateSync;
        _stateSync.RegisterStateUpdateCallback( StateType.MarketSegmentStateType, OnMarketStateUpdate );
    }


    private void OnMarketStateUpdate( uint entityID, FlatBuffers.ByteBuffer statebuf )
    {
        try
        {
            var state   = engineflats.MarketSegmentState.GetRootAsMarketSegmentState( statebuf );

            // Any type other than Module goes to the product branch.
            if( state.Type == engineflats.MarketSegmentType.Module )
            {
                _moduleIdToMarketID[ state.MarketID ] = entityID;

                // MarketSegment is a struct, so each update stores a new value rather than
                // changing a shared one.
                _moduleMarketSegments[ state.MarketID ] = new MarketSegment{ Demand = state.CurrentDemand };

                // The module event gets MarketID cast to ushort, while the product event below
                // gets the full uint.
                OnModuleMarketSegmentDemandUpdated( (ushort)state.MarketID, state.CurrentDemand );
            }
            else
            {
                _productFunctionIDToMarketID[ state.MarketID ] = entityID;

                _productMarketSegments[ state.MarketID ] = new MarketSegment{ Demand = state.CurrentDemand };

                OnProductMarketSegmentDemandUpdated( state.MarketID, state.CurrentDemand );
            }
        }
        catch( System.Exception e )
        {
            Debug.LogError( "[MarketSegmentsManager.OnMarketStateUpdate] threw an exception: " + e );
        }
    }


    public ushort GetModuleMarketDemand( uint moduleID )
    {
        if( _moduleMarketSegments.TryGetValue( moduleID, out var market ) )
            return market.Demand;

        // An unknown ID returns 0, the same as a known segment with zero demand.
        return 0;
    }


    public ushort GetProductMarketDemand( uint productFunctionID )
    {
        if( _productMarketSegments.TryGetValue( productFunctionID, out var market ) )
            return market.Demand;

        return 0;
    }


    public uint GetMarketIdFromModuleId( uint moduleID )
    {
        uint result = 0;

        // TryGetValue sets result to 0 on a miss, so unknown IDs return 0.
        _moduleIdToMarketID.TryGetValue( moduleID, out result );

        return result;
    }


    public uint GetMarketIDFromProductFunctionId( uint productFunctionID )
    {
        uint result = 0;
        _productFunctionIDToMarketID.TryGetValue( productFunctionID, out result );
        return result;
    }


    struct MarketSegment
    {
        public ushort Demand;
    }


}
