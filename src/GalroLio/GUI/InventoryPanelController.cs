namespace GalroLio.GUI
{
    /// <summary>
    /// Connects an inventory panel to one entity's inventory: the panel shows the inventory while
    /// it is open and closes when the entity's inventory state is deleted.
    /// </summary>
    public class InventoryPanelController : InventoryPanel.IControl
    {
        private uint _entity;
        private InventoryPanel _panel;
        private SessionManager _session;
        private InventorySlot _slotPrefab;
        private OpenInventoryController _openInventory;

        /// <summary>
        /// The slot prefab is fetched before SetController, which asks for it right away.
        /// </summary>
        public void Initialize(InventoryPanel panel, uint entity, InventoryInteractions inventories, SessionManager session)
        {
            _entity = entity;
            _session = session;
            _slotPrefab = session.GUIElements.Widgets.Get<InventorySlot>();

            _panel = panel;
            _panel.SetController(this);

            _openInventory = new OpenInventoryController(panel, entity, inventories, session, UpdatePanel);
            PanelStateDependency.Declare(panel, entity, session.StateSync, StateType.Inventory);
            // Filled once now, later on each update of the inventory.
            UpdatePanel(_openInventory);
        }

        private void UpdatePanel(OpenInventoryController inv)
        {
            _panel.UpdateState(inv.Inventory);
        }

        string InventoryPanel.IControl.GetInventoryName()
        {
            if (_session.StateSync.TryGetStateOfObject(_entity, StateType.Name, out var buffer))
            {
                var state = engineflats.NameState.GetRootAsNameState(buffer);
                return state.Name.LocalizeAndParse();
            }

            return global::Utilities.Localization.Localizer.Instance["G_Inventory"];
        }

        InventorySlot InventoryPanel.IControl.GetSlotPrefab()
        {
            return _slotPrefab;
        }
    }
}
