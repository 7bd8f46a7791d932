/*
 * Connects a building-for-sale panel to synchronized game state for one sale-sign entity and one
 * building entity. The constructor hands itself to the panel, then registers three watchers:
 * deletions of the sign's sale-point state, a dependency on that state, and updates of the
 * building's state. Each building update records the price and pushes the price, size, buy and
 * sell zone counts and floor plan to the panel. When the sale point is deleted, the last recorded
 * price rises in red above it. The panel's buy button reaches BuyBuilding, which sends an unlock
 * message for the building.
 */
using UnityEngine;
using GalroLio.GUI;
using FlatBuffers;
using GalroLio.EditorUtil;

namespace GalroLio
{
    public class BuildingForSalePanelControl : BuildingForSalePanel.IControl
    {
        private uint _signEntityID;
        private uint _buildingEntityID;
        private uint _buildingPrice;
        private Transform _salePointPivot;
        private BuildingForSalePanel _panel;
        private SessionManager _session;

        public BuildingForSalePanelControl(uint signEntity, uint buildingEntity, BuildingForSalePanel panel, SessionManager session)
        {
            _signEntityID = signEntity;
            _buildingEntityID = buildingEntity;
            _panel = panel;
            _session = session;

            // The panel binds its buy button to this controller's BuyBuilding.
            _panel.Initilaize(this);

            PanelStateWatcher.WatchDeletions(_panel, _signEntityID, _session.StateSync, OnSalePointDeleted, StateType.BuildingForSalePointStateType);
            PanelStateDependency.Declare(_panel, _signEntityID, _session.StateSync, StateType.BuildingForSalePointStateType);
            PanelStateWatcher.WatchUpdates(_panel, _buildingEntityID, _session.StateSync, OnBuildingStateUpdate, StateType.BuildingStateType);
        }

        private void OnBuildingStateUpdate(uint entityID, ByteBuffer buffer)
        {
            // Reads the FlatBuffers root table out of the received buffer.
            var state = global::engineflats.BuildingState.GetRootAsBuildingState(buffer);

            // Kept in a field because OnSalePointDeleted shows this price later. It stays 0 if no
            // building update has arrived.
            _buildingPrice = state.Price;

            Building buildingData = _session.Plots.PlotData.GetBuilding(state.BuildingIndex);

            // Scans every sell-place state and counts those whose entity belongs to this building.
            // Each update walks the whole group.
            int sellzoneCount = 0;
            StateGroup sellZones = _session.StateSync.GetStatesOfType(StateType.SellPlaceStateType);
            foreach (var stateKVP in sellZones.States)
            {
                if (_session.StateSyncHelper.IsEntityPartOfBuilding(stateKVP.Key, _buildingEntityID))
                {
                    sellzoneCount++;
                }
            }

            // The same count, taken over buy-place states.
            int buyZoneCount = 0;
            StateGroup buyzones = _session.StateSync.GetStatesOfType(StateType.BuyPlaceStateType);
            foreach (var stateKVP in buyzones.States)
            {
                if (_session.StateSyncHelper.IsEntityPartOfBuilding(stateKVP.Key, _buildingEntityID))
                {
                    buyZoneCount++;
                }
            }

            _panel.UpdateBuildingData(_buildingPrice, buildingData.Size, buyZoneCount, sellzoneCount, buildingData.GetFloorPlanTexture());
        }

        private void OnSalePointDeleted(uint entityID)
        {
            GameObject salepoint = _session.IDManager.GetObject(entityID);
            // Uses a PivotProvider pivot found on the sale point or its children if there is one,
            // and falls back to the object's own transform.
            PivotProvider slotPivotProvider = salepoint.GetComponentInChildren<PivotProvider>();

            if (slotPivotProvider != null)
            {
                _salePointPivot = slotPivotProvider.Pivot;
            }
            else
            {
                _salePointPivot = salepoint.transform;
            }

            // Shows the recorded price, formatted as money, as red rising text at the chosen
            // pivot's world position.
            _session.RisingTexts.CreateRisingTextWithColor(_salePointPivot.position, _buildingPrice.ToMonetaryString(), Color.red);
        }

        /// <summary>
        /// Explicit interface implementation, so the panel can call it only through IControl.
        /// </summary>
        void BuildingForSalePanel.IControl.BuyBuilding()
        {
            _session.MsgSender.SendUnlockBuildingMessage(_buildingEntityID);
        }
    }
}
