/*
 * Serves the info browser panel through its IControl interface. It keeps three collections filled
 * from synchronized game state: blueprint models keyed by entity id, and material and module
 * lists. The constructor registers callbacks through PanelStateWatcher for blueprint definition
 * updates, creations and deletions, and for production possibility updates. Blueprint models are
 * built from the definition buffer together with that entity's current market price state.
 * Materials and modules are looked up in the GameDB by the type ids the state lists. Input handler
 * requests from the panel are passed on to the session's input handler stack.
 */
using GalroLio.Assets;
using GalroLio.GUI;
using GalroLio.Utilities;

namespace GalroLio.GUI
{
    public class InfoBrowserControl : InfoBrowserPanel.IControl
    {
        StateSynchronizer _stateSync;
        GameDB _gameDB;
        ModelContainer<BlueprintModel> _allBlueprints;
        ObservedList<CraftingMaterial> _materials;
        ObservedList<Module> _modules;
        SessionManager _session;

        public InfoBrowserControl(InfoBrowserPanel panel, SessionManager session)
        {
            _session = session;
            _stateSync = session.StateSync;
            _gameDB = session.GameDB;
            // The collections start empty and are filled only by the state callbacks registered
            // below.
            _allBlueprints = new ModelContainer<BlueprintModel>();
            _materials = new ObservedList<CraftingMaterial>(32);
            _modules = new ObservedList<Module>(32);

            // Each watcher ties a callback to the panel and to one state type; deletions are
            // registered only for blueprint definitions.
            PanelStateWatcher.WatchUpdates(panel, _stateSync, OnBlueprintDefinitionUpdate, StateType.BlueprintDefinition);
            PanelStateWatcher.WatchCreations(panel, _stateSync, OnBlueprintDefinitionCreated, StateType.BlueprintDefinition);
            PanelStateWatcher.WatchDeletions(panel, _stateSync, OnBlueprintDefinitionRemoved, StateType.BlueprintDefinition);
            PanelStateWatcher.WatchUpdates(panel, _stateSync, OnProductionPossibilitiesUpdated, StateType.ProductionPossibilitiesStateType);
        }

        ModelContainer<BlueprintModel> InfoBrowserPanel.IControl.AvailableBlueprints
        {
            get { return _allBlueprints; }
        }

        ObservedList<CraftingMaterial> InfoBrowserPanel.IControl.AvailableMaterials
        {
            get { return _materials; }
        }

        ObservedList<Module> InfoBrowserPanel.IControl.AvailableModules
        {
            get { return _modules; }
        }

        void OnProductionPossibilitiesUpdated(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            var state = engineflats.ProductionPossibilitiesState.GetRootAsProductionPossibilitiesState(buffer);
            // The lists are changed inside batch updates that are closed by FinishBatchUpdate.
            // Each id in the state's vector is looked up in the GameDB, and the result of Find is
            // added as it is.
            var materialUpdater = _materials.BeginBatchUpdate();
            for (int i = 0; i < state.PossibleMaterialTypesLength; i++)
            {
                materialUpdater.Add(_gameDB.Materials.Find(state.PossibleMaterialTypes(i)));
            }
            materialUpdater.FinishBatchUpdate();
            var moduleUpdater = _modules.BeginBatchUpdate();
            for (int i = 0; i < state.PossibleModuleTypesLength; i++)
            {
                moduleUpdater.Add(_gameDB.Modules.Find(state.PossibleModuleTypes(i)));
            }
            moduleUpdater.FinishBatchUpdate();
        }

        void OnBlueprintDefinitionUpdate(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            // The price is read from the state that is synchronized for the same entity when the
            // definition arrives, so the model holds the price of that moment.
            var marketPriceBuffer = _stateSync.GetStateOfObject(entity, StateType.ProductMarketPriceStateType);
            var model = BlueprintModelBuilder.CreateBlueprintModel(entity, buffer, marketPriceBuffer, _session);
            // This works as an upsert: when UpdateModel returns false, the model is added, so an
            // update for an unknown entity still creates its model.
            if (!_allBlueprints.UpdateModel(model))
                _allBlueprints.AddModel(model);
        }

        void OnBlueprintDefinitionCreated(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            // A creation for an entity already in the container, for example one added by an
            // earlier update, is ignored and does not replace that model.
            if (!_allBlueprints.ContainsModelWithID(entity))
            {
                var marketPriceBuffer = _stateSync.GetStateOfObject(entity, StateType.ProductMarketPriceStateType);
                var model = BlueprintModelBuilder.CreateBlueprintModel(entity, buffer,marketPriceBuffer, _session);
                _allBlueprints.AddModel(model);
            }
        }

        void OnBlueprintDefinitionRemoved(uint entity)
        {
            _allBlueprints.RemoveModelByID(entity);
        }

        GameDB InfoBrowserPanel.IControl.GetGameDB()
        {
            return _gameDB;
        }

        void InfoBrowserPanel.IControl.PopInputHandler(InfoBrowserPanel.HistoryUndoInput inputHandler)
        {
            // The panel's history handler is pushed and popped on the session's input handler
            // stack.
            _session.InputHandler.PopReceiver(inputHandler);
        }

        void InfoBrowserPanel.IControl.PushInputHandler(InfoBrowserPanel.HistoryUndoInput inputHandler)
        {
            _session.InputHandler.PushReceiver(inputHandler);
        }
    }
}
