/*
 * A panel view that shows a trash container's inventory and a remove-trash button. It gets its
 * name, slot prefab, button icon and button action from an IControl controller. SetController must
 * run before UpdateState, because it initializes the inventory bag.
 */
namespace GalroLio.GUI
{
    using System;
    using UnityEngine;

    [GUIElement(Type = ElementType.Panel)]
    public class TrashCanPanel : GUIPanel
    {
        public interface IControl
        {
            string GetInventoryName();

            InventorySlot GetSlotPrefab();
            void RemoveTrashButtonPressed();
            Sprite GetRemoveTrashSprite();
        }

        [SerializeField]
        private InventoryBag _inventoryBag;

        [SerializeField]
        private GUIButton _removeTrashButton;

        private IControl _controller;

        public void SetController(IControl controller)
        {
            _controller = controller;
            // The slot filter accepts every slot.
            _inventoryBag.Initialize(_controller.GetSlotPrefab(), slot => true);
            _removeTrashButton.OnClick.AddListener(_controller.RemoveTrashButtonPressed);
            _removeTrashButton.SetButtonIcon(_controller.GetRemoveTrashSprite());
        }

        public override string GetPanelName()
        {
            // Until a controller is set, the title falls back to a localized default.
            if (_controller != null)
            {
                return _controller.GetInventoryName();
            }
            else
            {
                return global::Utilities.Localization.Localizer.Instance["TITLE_Trash"];
            }
        }

        public void UpdateState(IInventory inventory)
        {
            _inventoryBag.UpdateState(inventory);
        }
    }
}
