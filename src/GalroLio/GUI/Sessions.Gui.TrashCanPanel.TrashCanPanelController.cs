/*
 * Controller behind TrashCanPanel that collects the slot prefab and button icon from the session,
 * binds itself to the panel and pushes inventory contents to it. OpenInventoryController receives
 * UpdatePanel as a callback. PanelStateDependency is declared on the TrashCan and Inventory state
 * types for the entity. The order inside Initialize matters, because the panel asks this
 * controller for its data as soon as it is bound.
 */
namespace GalroLio.GUI
{
    using UnityEngine;

    public class TrashCanPanelController : TrashCanPanel.IControl
    {
        private uint _entity;
        private StateSynchronizer _stateSync;
        private TrashCanPanel _panel;
        private InventorySlot _slotPrefab;
        private Sprite _removeTrashSprite;
        private MessageSender _messageSender;
        private OpenInventoryController _openInventory;

        public void Initialize(TrashCanPanel panel, uint entity, InventoryInteractions inventories, GameAssetDB assetDB, GalroLio.Assets.GameDB gameDB, StateSynchronizer stateSync, MessageSender messageSender, SessionManager session)
        {
            _slotPrefab = session.GUIElements.Widgets.Get<InventorySlot>();
            _entity = entity;
            _removeTrashSprite = session.AssetCollection.Sprites.Find("icons_common/trash");
            _messageSender = messageSender;
            _stateSync = stateSync;

            _panel = panel;
            // SetController immediately calls GetSlotPrefab and GetRemoveTrashSprite, so the
            // fields set above must already be assigned.
            _panel.SetController(this);
            
            _openInventory = new OpenInventoryController(panel, entity, inventories, session, UpdatePanel);
            PanelStateDependency.Declare(panel, entity, stateSync, new StateType[] { StateType.TrashCan, StateType.Inventory });
            // Fills the panel once at start.
            UpdatePanel(_openInventory);
        }

        private void UpdatePanel(OpenInventoryController inv)
        {
            _panel.UpdateState(inv.Inventory);
        }

        string TrashCanPanel.IControl.GetInventoryName()
        {
            FlatBuffers.ByteBuffer buffer;
            // Reads the entity's Name state from its FlatBuffers buffer. An entity without a Name
            // state gets a fixed English title that is not localized.
            if (_stateSync.TryGetStateOfObject(_entity, StateType.Name, out buffer))
            {
                var state = engineflats.NameState.GetRootAsNameState(buffer);
                return state.Name.LocalizeAndParse();
            }
            else
            {
                return "Trash can";
            }
        }

        InventorySlot TrashCanPanel.IControl.GetSlotPrefab()
        {
            return _slotPrefab;
        }

        void TrashCanPanel.IControl.RemoveTrashButtonPressed()
        {
            // This only sends a message; the panel is not changed here.
            _messageSender.SendRemoveTrashMessage(_entity);
        }

        Sprite TrashCanPanel.IControl.GetRemoveTrashSprite()
        {
            return _removeTrashSprite;
        }
    }
}
