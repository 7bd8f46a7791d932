/*
 * Drives a pet panel. Initialize wires the panel, an inventory controller and a watcher on the pet
 * entity's state. Each later pet state update rebuilds a PetModel from the session and passes it
 * through an observed value whose change event is hooked to the panel. Calls coming back from the
 * panel through PetPanel.IControl push outline and highlight changes to the session's managers, or
 * send pet behaviour and name messages. Initialize must run before any other member, because every
 * field it sets starts null.
 */
using engineflats;
using GalroLio.Assets;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio.GUI
{
    public class PetPanelControl : PetPanel.IControl
    {
        /// <summary>
        /// One filter object is reused for the assignment outline, so removing and re-pushing the
        /// outline always refer to the same instance.
        /// </summary>
        private EntityIDFilter _entityFilter = new EntityIDFilter();

        private PetPanel _panel;
        private SessionManager _session;
        private ObservedValue<PetModel> _currentPet;

        private OpenInventoryController _openInventory;

        private Color _assignmentOutlineColor;
        private uint _highlightedEntity;

        private uint _petEntityID;
        
        public PetPanelControl() { }

        public void Initialize(PetPanel panel, uint entityID, SessionManager session, InventoryInteractions inventories)
        {
            _panel = panel;
            _session = session;

            _currentPet = new ObservedValue<PetModel>(null);
            _currentPet.ValueChanged += _panel.UpdatePetModel;
            _petEntityID = entityID;
            
            _openInventory = new OpenInventoryController(panel, entityID, inventories, session, UpdateInventory);
            _panel.InitializePanel(this, entityID, session, session.GameState.MainGame.InteractionState);

            // Panel needs update if pet state changes
            PanelStateDependency.Declare(panel, entityID, session.StateSync, new []{StateType.PetStateType});
            PanelStateWatcher.WatchUpdates(panel, entityID, session.StateSync, OnPetUpdated, StateType.PetStateType);
            // Pushes the controller's inventory to the panel once at the end of setup.
            UpdateInventory(_openInventory);
        }

        private void OnPetUpdated(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            UpdatePetModel(entity);
        }

        private void UpdatePetModel(uint entity)
        {
            var model = PetModelBuilder.CreatePetModel(entity, _session);
            // A null model is ignored, so the panel keeps showing the last pet model it received.
            if (model != null)
                _currentPet.Set(model);
        }

        private void UpdateInventory(OpenInventoryController inv)
        {
            _panel.UpdateInventory(inv.Inventory);
        }
        
        void PetPanel.IControl.SetOutlinesForEntity(uint entity, Color col)
        {
            // The old outline is removed using the old filter contents and color before either is
            // replaced; doing it afterwards would pass the new ones instead.
            _session.ObjLookManager.RemoveFilteredOutlines(_entityFilter, _assignmentOutlineColor);
            _entityFilter.SetFilter(new [] {entity});
            _assignmentOutlineColor = col;
            _session.ObjLookManager.PushFilteredOutlines(_entityFilter, _assignmentOutlineColor);
        }
        
        void PetPanel.IControl.ClearOutlines()
        {
            _session.ObjLookManager.RemoveFilteredOutlines(_entityFilter, _assignmentOutlineColor);
        }
        
        void PetPanel.IControl.HighlightEntity(uint entityID)
        {
            // Zero means no entity. A non-zero ID gets a bright turquoise outline, while zero
            // turns off the outline of the entity remembered from the last call and re-applies the
            // current outlines.
            if (entityID > 0)
            {
                _session.OutlineManager.SetObjectOutline(entityID,true, _session.AssetDB.UIAssets.TurquoiseBright);
            }
            else if(_highlightedEntity > 0)
            {
                _session.OutlineManager.SetObjectOutline(_highlightedEntity, false);
                _session.ObjLookManager.UpdateCurrentOutlines();
            }
            _highlightedEntity = entityID;
        }

        void PetPanel.IControl.SetPetBehaviour(PetBehaviourState petBehaviour)
        {
            _session.MsgSender.SendSetPlayerPetStateMessage(string.Empty, petBehaviour, visible: true);
        }

        void PetPanel.IControl.SendPetName(string newName)
        {
            _session.MsgSender.SendSetNameMessage(_petEntityID, newName);
        }
    }
}
