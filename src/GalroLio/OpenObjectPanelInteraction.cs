/*
 * Opens the interaction window that fits a world object, chosen by which synchronized state types
 * the object has. The public OpenPanel resolves the ID to a scene object and tries each TryOpen
 * method in a fixed order; the first whose state is present opens its panel and ends the chain.
 * Most panels go through the generic helper, which opens or reuses a window anchored to the
 * object's transform and reports whether that window already existed. Only for a new window are
 * the close-on-leave hook, the panel's controller and the window title set up. Employees open
 * through the main game state instead.
 */
using UnityEngine;
using FlatBuffers;
using engineflats;
using GalroLio.GUI;

namespace GalroLio
{
    public class OpenObjectPanelInteraction
    {
        public OpenObjectPanelInteraction(SessionManager session, InventoryInteractions inventoryInteractions)
        {
            _session = session;
            _inventoryInteractions = inventoryInteractions;
        }

        /// <summary>
        /// Asks the window manager for an interaction window holding the panel prefab, anchored to
        /// the given transform, and reports through alreadyOpen whether that window was reused.
        /// Only a new window is registered to close when the player leaves the entity's
        /// interactable tiles, so each window is registered once.
        /// </summary>
        private T OpenPanel<T>(T panelPrefab, Transform transform, out bool alreadyOpen, uint entity, WindowManager.SpecialPosition positionSlot=WindowManager.SpecialPosition.None) where T : GUIPanel
        {
            var panel = _session.WindowManager.OpenInteractionWindowWithPanel<T>(panelPrefab, transform, out alreadyOpen, positionSlot);

            if (!alreadyOpen)
            {
                var window = _session.WindowManager.GetInteractionWindow(transform);
                // The leave test uses the tiles the interactable-tiles manager holds for this
                // entity.
                _session.CloseOnLeaveManager.CloseOnLeave(window, _session.InteractableTilesManager.GetInteractableTiles(entity));
            }

            return panel;
        }

        /// <summary>
        /// Returns false if the ID maps to no scene object or no check matches. Returns true once a
        /// panel is opened or is already open. The order decides which panel appears: an object
        /// with both Crafter and Inventory state gets the crafter panel, because the inventory
        /// check comes later.
        /// </summary>
        public bool OpenPanel(uint entity)
        {
            var obj = _session.IDManager.GetObject(entity);
            // An ID with no scene object has no transform to anchor a window to, so no check is
            // tried.
            if (obj == null)
                return false;

            StateSynchronizer state = _session.StateSync;
            GameAssetDB assetDB = _session.AssetDB;

            if (TryOpenCommerce(entity, obj))
            { }
            else if (TryOpenCrafter(entity, obj))
            { }
            else if (TryOpenAssemblyTable(entity, obj))
            { }
            else if (TryOpenEmployee(entity, obj))
            { }
            else if(TryOpenSamplingTable(entity, obj))
            { }
            else if (TryOpenResearchTable(entity, obj))
            { }
            else if (TryOpenTrashCan(entity, obj))
            { }
            else if(TryOpenPet(entity, obj))
            { }
            else if (TryOpenInventory(entity, obj))
            { }
            else if (TryOpenBlueprintDesigner(entity, obj))
            { }
            else if (TryOpenLogisticsWorkplace(entity, obj))
            { }
            else if (TryOpenForSaleBuildingPanel(entity, obj))
            { }
            else
                return false;

            return true;
        }

        private bool TryOpenCommerce(uint entity, GameObject obj)
        {
            // Commerce panels are chosen by the presence of pallet state.
            if (!_session.StateSync.TryGetStateOfObject(entity, StateType.PalletStateType, out var commerceData))
                return false;

            var panel = OpenPanel(_session.GUIElements.Panels.Get<CommercePanel>(), obj.transform, out var alreadyOpen, entity, WindowManager.SpecialPosition.None);
            // The controller and title are set only for a new window, so clicking an object whose
            // window is already open leaves its existing panel as it is.
            if (!alreadyOpen)
            {
                new CommercePanelControl(panel, entity, _session.StateSync, _session.MsgSender, _session.TimeManager, _inventoryInteractions, _session.GameDB, _session);
                var window = _session.WindowManager.GetInteractionWindow(obj.transform);
                // The window title is taken from the panel after its controller has been built.
                window.SetTitle(panel.GetPanelName());
            }

            return true;
        }

        private bool TryOpenCrafter(uint entity, GameObject obj)
        {
            if (!_session.StateSync.HasObjectState(entity, StateType.Crafter))
                return false;

            var panel = OpenPanel(_session.GUIElements.Panels.Get<CrafterPanel>(), obj.transform, out var alreadyOpen, entity, WindowManager.SpecialPosition.None);
            if (!alreadyOpen)
            {
                new CrafterPanelController().Initialize(panel, entity, _session.TimeManager, _session.AssetDB, _session.GameDB, _session.MsgSender, _session.StateSync, _session.GameState.MainGame.PlayerWatcher, _inventoryInteractions, _session);
                var interactionWindow = _session.WindowManager.GetInteractionWindow(obj.transform);
                interactionWindow.SetTitle(panel.GetPanelName());
            }

            return true;
        }

        private bool TryOpenAssemblyTable(uint entity, GameObject obj)
        {
            if (!_session.StateSync.HasObjectState(entity, StateType.Assembly))
                return false;

            var panel = OpenPanel(_session.GUIElements.Panels.Get<AssemblyPanel>(), obj.transform, out var alreadyOpen, entity, WindowManager.SpecialPosition.None);
            if (!alreadyOpen)
            {
                new AssemblyPanelController().Initialize(panel, entity, _session.TimeManager, _session.StateSync, _session.MsgSender, _session.AssetDB, _session.GameDB, _session.GameState.MainGame.PlayerWatcher, _session);
                var interactionWindow = _session.WindowManager.GetInteractionWindow(obj.transform);
                interactionWindow.SetTitle(panel.GetPanelName());
            }

            return true;
        }

        private bool TryOpenEmployee(uint entity, GameObject obj)
        {
            // Employees get no interaction window here. Opening is handed to the main game state,
            // so this class sets no close-on-leave registration and no title for them.
            if (!_session.StateSync.HasObjectState(entity, StateType.Employee))
                return false;
            _session.GameState.MainGame.OpenEmployeePanel(entity);
            return true;
        }

        private bool TryOpenSamplingTable(uint entity, GameObject obj)
        {
            if (!_session.StateSync.HasObjectState(entity, StateType.SamplingStationStateType))
                return false;

            var panel = OpenPanel(_session.GUIElements.Panels.Get<SamplingPanel>(), obj.transform, out var alreadyOpen, entity, WindowManager.SpecialPosition.None);
            if (!alreadyOpen)
            {
                new SamplingPanelControl().Initialize(panel, entity, _session.GameState.MainGame.PlayerWatcher, _session);
                var interactionWindow = _session.WindowManager.GetInteractionWindow(obj.transform);
                interactionWindow.SetTitle(panel.GetPanelName());
            }

            return true;
        }

        private bool TryOpenResearchTable(uint entity, GameObject obj)
        {
            if (!_session.StateSync.HasObjectState(entity, StateType.ResearchStationStateType))
                return false;

            var panel = OpenPanel(_session.GUIElements.Panels.Get<ResearchPanel>(), obj.transform, out var alreadyOpen, entity, WindowManager.SpecialPosition.None);
            if (!alreadyOpen)
            {
                new ResearchPanelControl().Initialize(panel, entity, _session.TimeManager, _session.StateSync, _session.MsgSender, _session.AssetDB, _session.GameDB, _session.GameState.MainGame.PlayerWatcher, _session);
                var interactionWindow = _session.WindowManager.GetInteractionWindow(obj.transform);
                interactionWindow.SetTitle(panel.GetPanelName());
            }

            return true;
        }

        private bool TryOpenTrashCan(uint entity, GameObject obj)
        {
            if (!_session.StateSync.HasObjectState(entity, StateType.TrashCan))
                return false;

            var panel = OpenPanel(_session.GUIElements.Panels.Get<TrashCanPanel>(), obj.transform, out var alreadyOpen, entity, WindowManager.SpecialPosition.None);
            if (!alreadyOpen)
            {
                new TrashCanPanelController().Initialize(panel, entity, _inventoryInteractions, _session.AssetDB, _session.GameDB, _session.StateSync, _session.MsgSender, _session);
                var interactionWindow = _session.WindowManager.GetInteractionWindow(obj.transform);
                interactionWindow.SetTitle(panel.GetPanelName());
            }

            return true;
        }

        private bool TryOpenInventory(uint entity, GameObject obj)
        {
            // The player's own entity is excluded, so clicking the player character never opens
            // its inventory as an interaction window, and the chain moves on to the later checks.
            if (!_session.StateSync.HasObjectState(entity, StateType.Inventory) || entity == _session.Player.ID)
                return false;

            var panel = OpenPanel(_session.GUIElements.Panels.Get<InventoryPanel>(), obj.transform, out var alreadyOpen, entity, WindowManager.SpecialPosition.None);
            if (!alreadyOpen)
            {
                new InventoryPanelController().Initialize(panel, entity, _inventoryInteractions, _session);
                var interactionWindow = _session.WindowManager.GetInteractionWindow(obj.transform);
                interactionWindow.SetTitle(panel.GetPanelName());
            }

            return true;
        }

        private bool TryOpenBlueprintDesigner(uint entity, GameObject obj)
        {
            if (!_session.StateSync.HasObjectState(entity, StateType.BlueprintDesigner))
                return false;

            var panel = OpenPanel(_session.GUIElements.Panels.Get<BlueprintDesigner>(), obj.transform, out var alreadyOpen, entity, WindowManager.SpecialPosition.None);
            if (!alreadyOpen)
            {
                // The company ID comes from the player's own PartOfCompanyState, not from the
                // clicked object, so the designer is bound to the player's company.
                // GetStateOfObject is called without a presence check, so the player is expected
                // to have that state.
                uint playerID = _session.Player.ID;
                var data = _session.StateSync.GetStateOfObject(playerID, StateType.PartOfCompanyState);

                // The state bytes are parsed as a FlatBuffers PartOfCompanyState root to read the
                // company ID.
                var state = PartOfCompanyState.GetRootAsPartOfCompanyState(data);
                uint cmpID = state.CompanyID;

                new BlueprintDesignerController(panel, cmpID, _session);

                var interactionWindow = _session.WindowManager.GetInteractionWindow(obj.transform);
                interactionWindow.SetTitle(panel.GetPanelName());
            }

            return true;
        }

        private bool TryOpenLogisticsWorkplace(uint entity, GameObject obj)
        {
            if (!_session.StateSync.HasObjectState(entity, StateType.LogisticsWorkplace))
                return false;

            var panel = OpenPanel(_session.GUIElements.Panels.Get<LogisticsWorkplacePanel>(),
                obj.transform, out var alreadyOpen, entity, WindowManager.SpecialPosition.None);

            // This is the same new-window rule as the other panels, written as an early return: an
            // existing window keeps its controller.
            if (alreadyOpen)
                return true;

            var interactionWindow = _session.WindowManager.GetInteractionWindow(obj.transform);
            new LogisticsWorkplacePanelControl(entity, _session, panel);
            interactionWindow.SetTitle(panel.GetPanelName());

            return true;
        }

        private bool TryOpenForSaleBuildingPanel(uint entity, GameObject obj)
        {
            // Both the for-sale point state and the part-of-building state must exist. The second
            // supplies the building ID passed to the controller.
            if (!_session.StateSync.TryGetStateOfObject(entity, StateType.BuildingForSalePointStateType, out var forSaleBuildingData) ||
                !_session.StateSync.TryGetStateOfObject(entity, StateType.PartOfBuildingStateType, out var partOfBuildingData))
                return false;

            var panel = OpenPanel(_session.GUIElements.Panels.Get<BuildingForSalePanel>(),
                obj.transform, out var alreadyOpen, entity);

            if (alreadyOpen)
                return true;

            var partOfBuilding = PartOfBuildingState.GetRootAsPartOfBuildingState(partOfBuildingData);

            new BuildingForSalePanelControl(entity, partOfBuilding.BuildingID, panel, _session);
            var interactionWindow = _session.WindowManager.GetInteractionWindow(obj.transform);
            interactionWindow.SetTitle(panel.GetPanelName());

            return true;
        }

        private bool TryOpenPet(uint entity, GameObject obj)
        {
            // Pets are checked before inventories, so a pet that also has inventory state opens
            // the pet panel.
            if(!_session.StateSync.HasObjectState(entity, StateType.PetStateType))
                return false;

            var panel = OpenPanel(_session.GUIElements.Panels.Get<PetPanel>(), obj.transform, out var alreadyOpen, entity, WindowManager.SpecialPosition.None);
            if (!alreadyOpen)
            {
                new PetPanelControl().Initialize(panel, entity, _session, _inventoryInteractions);
                var interactionWindow = _session.WindowManager.GetInteractionWindow(obj.transform);
                interactionWindow.SetTitle(panel.GetPanelName());
            }

            return true;
        }

        private SessionManager _session;
        private InventoryInteractions _inventoryInteractions;
    }
}
