/*
 * Sets up a fixed set of profile slots, giving each one its array position as its slot index. It
 * re-raises their select and edit presses as SlotSelected and SlotEditPressed.
 */
using System;
using UnityEngine;

namespace GalroLio.GUI
{
	public class ProfileList : MonoBehaviour
	{
        public event Action<int> SlotSelected = delegate {};
        public event Action<int> SlotEditPressed = delegate {};

        [SerializeField] ProfileSlot[] _slots;

        public void Initialize(GameAssetDB gameAssetDB, DynamicImageGenerator characterImageGenerator)
        {
            for (int i = 0; i < _slots.Length; i++)
            {
                var slot = _slots[i];
                slot.Initialize(i, gameAssetDB, characterImageGenerator);
                slot.OnSlotSelected = OnSlotSelected;
                slot.OnSlotEditPressed = OnSlotEditPressed;
            }
        }

        /// <summary>
        /// Disables only the given slot's delete button. With three slots, SetCurrentSlot(1)
        /// disables slot 1 and enables slots 0 and 2, while -1 enables all of them.
        /// </summary>
        public void SetCurrentSlot(int slotIndex)
        {
            for (int i = 0; i < _slots.Length; i++)
            {
                _slots[i].DeleteButtonInteractable = i != slotIndex;
            }
        }

        /// <summary>
        /// Each refresh activates that slot's profile when it exists, so the active profile can
        /// change here.
        /// </summary>
        public void UpdateList()
        {
            foreach (var slot in _slots)
                slot.UpdateSlotData();
        }

        void OnSlotSelected(int slotIndex) => SlotSelected(slotIndex);

        void OnSlotEditPressed(int slotIndex) => SlotEditPressed(slotIndex);
	}
}
