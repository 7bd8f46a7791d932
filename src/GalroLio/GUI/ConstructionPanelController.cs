/*
 * Connects the construction panel to the game: it implements the panel's IControl by reading the
 * game database manifest and forwarding mode requests to ConstructionModeData. It also feeds the
 * panel from synchronized state. Four state watches cache the latest buffers: player inventory,
 * the company's construction and production possibilities, and tuning factors on entity 1. A
 * change in inventory, possibilities or price factor triggers a full
 * UpdateConstructionPossibilities rebuild. In the other direction, ConstructionModeData.Changed is
 * mapped back onto the panel's mode display, and closing the panel unsubscribes both events and
 * resets the data to no mode.
 */
using System;
using UnityEngine;
using GalroLio.Assets;
using GalroLio.Utilities;


namespace GalroLio.GUI
{
    /// <summary>
    /// Links the construction UI with the game systems for construction mode
    /// </summary>
    public class ConstructionPanelController : ConstructionPanel.IControl
    {
        public ConstructionPanelController(ConstructionModeData data, ConstructionPanel panel,
            StateSynchronizer stateSync, SessionManager session)
        {
            _data = data;
            _data.Changed += OnDataChanged;

            _panel = panel;
            _panel.PanelClosed += OnClosed;
            this._session = session;
            this._stateSync = stateSync;

            _materialCalculator = new MaterialCalculator(this._session.GameDB);

            // The panel is initialized before the state watches are set up, so its list and
            // filters exist before any callback reaches UpdateConstructionPossibilities.
            _panel.Initialize(this, this._session.GameDB);

            // Inventory is watched per player and possibilities per company. The tuning factors
            // are read from entity ID 1.
            PanelStateWatcher.WatchUpdates(panel, session.Player.ID, this._stateSync, this.PlayerInventoryChanged, StateType.Inventory);
            PanelStateWatcher.WatchUpdates(panel,
                session.Player.CompanyID, 
                this._stateSync, this.ConstructionPossibilitiesStateChanged, 
                StateType.ConstructionPossibilitiesStateType);

            PanelStateWatcher.WatchUpdates(panel, session.Player.CompanyID,
                this._stateSync, ProductionPossibilitiesStateChanged, StateType.ProductionPossibilitiesStateType);

            PanelStateWatcher.WatchUpdates(panel, 1u,
                this._stateSync, TuningFactorsStateChanged, StateType.TuningFactorsStateType);
        }



        /// <summary>
        /// Undoes both subscriptions made in the constructor and leaves no construction mode
        /// active.
        /// </summary>
        private void OnClosed()
        {
            _data.Changed -= OnDataChanged;
            _panel.PanelClosed -= OnClosed;
            _data.SetNoMode();
        }

        /// <summary>
        /// Maps the data state onto the panel's mode display. The checks run in this order, so no
        /// mode wins over deconstruct, and any other active mode shows the place list. No mode also
        /// drops the list selection.
        /// </summary>
        private void OnDataChanged()
        {
            if (_data.IsNoMode)
            {
                _panel.ChangeModeToPlace();
                _panel.ClearSelection();
            }
            else if (_data.IsDeconstructingBuildable)
            {
                
                _panel.ChangeModeToDeconstruct();
            }
            else if (_data.IsPickingBuildbableForMovement || _data.IsMovingEntity)
            {
                _panel.ChangeModeToMove();
            }
            else
            {
                _panel.ChangeModeToPlace();
            }
        }

        private void TuningFactorsStateChanged(uint entityID, FlatBuffers.ByteBuffer stateBuf)
        {
            // A new price factor only reaches the displayed costs at the next rebuild, so the
            // cached construction possibilities are re-read here to rebuild at once. If none are
            // cached yet, the first possibilities update will pick up the new factor.
            engineflats.TuningFactorsState state = engineflats.TuningFactorsState.GetRootAsTuningFactorsState(stateBuf);
            _currentCostFactor = state.BuildablePriceFactor;
            if (this._stateSync.TryGetStateOfObject(_session.Player.CompanyID,
                StateType.ConstructionPossibilitiesStateType, out FlatBuffers.ByteBuffer buffer))
            {
                ConstructionPossibilitiesStateChanged(_session.Player.CompanyID, buffer);
            }
        }

        private void ConstructionPossibilitiesStateChanged(uint entityID, FlatBuffers.ByteBuffer stateBuf)
        {
            // Cached because inventory and tuning changes rebuild from it.
            _currentConstructionPossibilities = engineflats.ConstructionPossibilitiesState.GetRootAsConstructionPossibilitiesState(stateBuf);
            _panel.UpdateConstructionPossibilities(_currentConstructionPossibilities);
        }


        private void ProductionPossibilitiesStateChanged(uint entityID, FlatBuffers.ByteBuffer stateBuf)
        {
            _currentProductionPossibilities = engineflats.ProductionPossibilitiesState.GetRootAsProductionPossibilitiesState(stateBuf);
            // Module types are kept for the tooltips built in GetTooltipForBuildableId.
            _currentModulePossibilities = _currentProductionPossibilities.GetPossibleModuleTypesArray();
        }


        private void PlayerInventoryChanged(uint entityID, FlatBuffers.ByteBuffer inventoryBuf)
        {
            _currentPlayerInventory = engineflats.InventoryState.GetRootAsInventoryState(inventoryBuf);
            
            // A default FlatBuffers table has a null ByteBuffer, so the rebuild is skipped until
            // the first possibilities state has arrived. The rebuild is needed because missing
            // materials depend on the inventory.
            if(_currentConstructionPossibilities.ByteBuffer != null)
            {
                _panel.UpdateConstructionPossibilities(_currentConstructionPossibilities);
            }
        }


        void ConstructionPanel.IControl.SetNoMode()
        {
            _data.SetNoMode();
        }


        void ConstructionPanel.IControl.SetBuildable(ushort id)
        {
            _data.SetBuidableMode(id);
        }

        void ConstructionPanel.IControl.SetWorkplace(ushort id)
        {
            _data.SetWorkplaceMode(id);
        }


        void ConstructionPanel.IControl.SetConveyor(ushort buildableId, uint entityId)
        {
            _data.SetConveyorMode(buildableId, entityId);
        }


        /// <summary>
        /// Builds the displayed cost from the manifest. Base build cost and needed materials come
        /// from BuildableProperties, missing materials from MaterialCalculator checked against the
        /// cached inventory, and upkeep from RecurringCostProperties (0 if absent). Without a
        /// buildable entry the cost is 0, required materials are empty and missingMaterials is left
        /// null.
        /// </summary>
        ConstructionPanel.BuildableCost ConstructionPanel.IControl.GetCost(ushort objectId)
        {
            
            ConstructionPanel.BuildableCost buildablecost = new ConstructionPanel.BuildableCost();
            
            if(_session.GameDB.Manifest.BuildableProperties.TryGetValue(objectId, out BuildablePropertyManifest buildableProperty))
            {
                buildablecost.cost = buildableProperty.BuildCost;
                buildablecost.requiredMaterials = new MaterialAmount[buildableProperty.NeededMaterials.Length];

                for (int currentMaterialCost = 0; currentMaterialCost < buildablecost.requiredMaterials.Length; currentMaterialCost++)
                {
                    var currentCraftingMaterial = _session.GameDB.Materials.Find(buildableProperty.NeededMaterials[currentMaterialCost].MaterialID);
                    buildablecost.requiredMaterials[currentMaterialCost] = new MaterialAmount(currentCraftingMaterial, 
                        buildableProperty.NeededMaterials[currentMaterialCost].Amount);
                }
                
                buildablecost.missingMaterials = _materialCalculator.GetMissingMaterialsForConstruction(objectId, _currentPlayerInventory);
            }
            else
            {
                buildablecost.cost = 0;
                buildablecost.requiredMaterials = new MaterialAmount[0];
            }

            if(_session.GameDB.Manifest.RecurringCostProperties.TryGetValue(objectId, out RecurringCostPropertyManifest costProperties))
            {
                buildablecost.upkeep = costProperties.RecurringCost;
            }
            else
            {
                buildablecost.upkeep = 0;
            }

            // Scaling truncates toward zero: a BuildCost of 199 with a factor of 1.5 gives 298.5,
            // stored as 298. Upkeep is not scaled.
            buildablecost.cost = (int)(buildablecost.cost * _currentCostFactor);

            return buildablecost;
        }


        /// <summary>
        /// Unknown IDs yield the name "unknown", the default sprite and category -1. Known IDs also
        /// index ObjectTypes and IconProperties directly, so those tables must contain the ID too.
        /// </summary>
        void ConstructionPanel.IControl.GetObjectNameAndIconFromBuildableId(ushort id, out string name, out Sprite icon, out int categoryID)
        {
            if (this._session.GameDB.Manifest.BuildableProperties.TryGetValue(id, out BuildablePropertyManifest buildableProperty))
            {
                name = this._session.GameDB.Manifest.ObjectTypes[id].Name;

                string iconAssetID = this._session.GameDB.Manifest.IconProperties[id].IconAssetID;
                icon = this._session.GameDB.Assets.Sprites.Find(iconAssetID);
                categoryID = buildableProperty.Category;
            }
            else
            {
                name = "unknown";
                icon = _session.GameDB.Assets.Sprites.DefaultValue;
                categoryID = -1;

                return;
            }
        }


        /// <summary>
        /// Unknown categories fall back to "unknown" and the default sprite, matching the buildable
        /// fallback.
        /// </summary>
        void ConstructionPanel.IControl.GetCategoryNameAndIconFromCategoryId(int categoryID, out string categoryName, out Sprite categoryIcon)
        {
            if(this._session.GameDB.Manifest.BuildableCategories.TryGetValue(categoryID, out BuildableCategoryManifest buildableCategory))
            {
                categoryName = buildableCategory.Name;
                String iconAssetID = buildableCategory.IconAssetID;
                categoryIcon = this._session.GameDB.Assets.Sprites.Find(iconAssetID);
                return;
            }
            categoryName = "unknown";
            categoryIcon = _session.GameDB.Assets.Sprites.DefaultValue;
            return;
        }


        /// <summary>
        /// Returns Conveyor only when the ID has both a buildable entry and a conveyor entry
        /// flagged IsConveyor. Everything else is Buildable, and this method never yields
        /// Workplace.
        /// </summary>
        ConstructionType ConstructionPanel.IControl.GetConstructionTypeFromBuildableId(ushort id)
        {
            if(_session.GameDB.Manifest.BuildableProperties.TryGetValue(id,
                out BuildablePropertyManifest buildablePropertyManifest))
            {
                if(_session.GameDB.Manifest.ConveyorProperties.ContainsKey(id))
                {
                    if(_session.GameDB.Manifest.ConveyorProperties[id].IsConveyor)
                    {
                        return ConstructionType.Conveyor;
                    }
                }
            }
            return ConstructionType.Buildable;
        }


        string ConstructionPanel.IControl.GetTooltipForBuildableId(ushort id)
        {
            return AssetUtility.GetBuildableTooltip(id, _session.GameDB.Manifest, _currentModulePossibilities);
        }


        /// <summary>
        /// Buildables without an entry get order 0.
        /// </summary>
        public int GetOrderInCategory(ushort buildableID)
        {
            if (_session.GameDB.Manifest.BuildableProperties.TryGetValue(buildableID,
                out BuildablePropertyManifest buildablePropertyManifest))
            {
                return buildablePropertyManifest.OrderInCategory;
            }
            return 0;
        }

        /// <summary>
        /// The result feeds ConstructionPanel.SkipPreorderDLC. IDs without a buildable entry return
        /// "unknown", and known IDs must also be present in ObjectLookProperties.
        /// </summary>
        string ConstructionPanel.IControl.GetModelAssetIDFromBuildableId(ushort id)
        {
            if(_session.GameDB.Manifest.BuildableProperties.TryGetValue(id, out var buildableProperty))
            {
                return _session.GameDB.Manifest.ObjectLookProperties[id].ModelAssetID;
            }
            return "unknown";
        }


        void ConstructionPanel.IControl.SetDeconstructMode()
        {
            _data.SetDecsonstructMode();
        }
    

        /// <summary>
        /// Move mode begins with picking the entity to be moved.
        /// </summary>
        void ConstructionPanel.IControl.SetMoveMode()
        {
            
            _data.SetPickEntityForMove();
        }


        enum Mode
        {
            Construct,
            Deconstruct,
            Move,
            Workplace,
            Conveyor
        }

        readonly ConstructionModeData _data;
        readonly ConstructionPanel _panel;
        readonly MaterialCalculator _materialCalculator;
        SessionManager _session;
        StateSynchronizer _stateSync;

        engineflats.ConstructionPossibilitiesState _currentConstructionPossibilities;
        engineflats.ProductionPossibilitiesState _currentProductionPossibilities;
        UInt16[] _currentModulePossibilities;
        engineflats.InventoryState _currentPlayerInventory;

        Mode _mode = ConstructionPanelController.Mode.Construct;

        /// <summary>
        /// Starts at 1 so that costs are unscaled until the first tuning factors state arrives.
        /// </summary>
        float _currentCostFactor = 1;
    }
}
