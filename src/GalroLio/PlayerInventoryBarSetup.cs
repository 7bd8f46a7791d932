/*
 * Opens the player's inventory bar window once the player's inventory state exists. Activate
 * checks the synchronized state; if the state is missing, it waits on inventory updates until one
 * arrives for the player, then unregisters and builds the panel. SetupInventory opens panel 1 in a
 * window, wires an InventoryPanelController to the player's inventory, titles the window and
 * initializes any child mover. SetVisibility does nothing before the panel exists.
 */
using FlatBuffers;

namespace GalroLio
{
    /// <summary>
    /// Provides logic for setting up the player's inventory bar.
    /// </summary>
    public class PlayerInventoryBarSetup
    {
        private readonly SessionManager _session;
        private readonly InventoryInteractions _inventoryInteractions;
        private GUI.InventoryPanel _panel;

        public PlayerInventoryBarSetup(SessionManager session, InventoryInteractions inventoryInteractions)
        {
            _session = session;
            _inventoryInteractions = inventoryInteractions;
        }

        public void Activate()
        {
            SetPlayer(_session.Player);
        }

        private void SetPlayer(PlayerData player)
        {
            // Check if the player's inventory state is already there
            ByteBuffer _;
            if (_session.StateSync.TryGetStateOfObject(player.ID, StateType.Inventory, out _))
            {
                SetupInventory();
            }
            else
            {
                _session.StateSync.RegisterStateUpdateCallback(StateType.Inventory, InventoryStateUpdated);
            }
        }

        private void InventoryStateUpdated(uint entity, ByteBuffer buffer)
        {
            // Updates for other entities are ignored and keep the callback registered.
            if (entity != _session.Player.ID)
            {
                return;
            }

            // Unregistering before setup means this path builds the panel once, even if more
            // updates arrive.
            _session.StateSync.UnregisterStateUpdateCallback(StateType.Inventory, InventoryStateUpdated);
            SetupInventory();
        }

        private void SetupInventory()
        {
            byte panelId;
            _panel = _session.WindowManager.OpenWindowWithPanel(
                _session.GUIElements.Panels.Get<GUI.InventoryPanel>(1),
                out panelId,
                GUI.WindowManager.SpecialPosition.None);
            new GUI.InventoryPanelController().Initialize(_panel, _session.Player.ID, _inventoryInteractions, _session);
            _session.WindowManager.GetWindow(panelId).SetTitle(_panel.GetPanelName());
            var tweener = _panel.GetComponentInChildren<GUIFX_SimpleMover>();
            if (tweener != null)
            {
                tweener.Initialize(false);
            }
        }

        public void SetVisibility(bool visible)
        {
            if (_panel != null)
            {
                _panel.gameObject.SetActive(visible);
            }
        }
    }
}
