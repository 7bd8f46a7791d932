using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Shows every slot of one inventory. Variant 0 opens on an object, variant 1 is the player's
    /// inventory bar.
    /// </summary>
    [GUIElement(Type = ElementType.Panel)]
    public class InventoryPanel : GUIPanel
    {
        /// <summary>
        /// Gives the panel its title and slot prefab.
        /// </summary>
        public interface IControl
        {
            string GetInventoryName();
            InventorySlot GetSlotPrefab();
        }

        [SerializeField]
        private InventoryBag _inventoryBag;

        private IControl _controller;

        /// <summary>
        /// Call once per panel; the bag accepts every slot.
        /// </summary>
        public void SetController(IControl controller)
        {
            _controller = controller;
            _inventoryBag.Initialize(_controller.GetSlotPrefab(), slot => true);
        }

        /// <summary>
        /// Before a controller is set, the localized default title is used.
        /// </summary>
        public override string GetPanelName()
        {
            if (_controller != null)
            {
                return _controller.GetInventoryName();
            }

            return global::Utilities.Localization.Localizer.Instance["G_Inventory"];
        }

        public void UpdateState(IInventory inventory)
        {
            _inventoryBag.UpdateState(inventory);
        }
    }
}
