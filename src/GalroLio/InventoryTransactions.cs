/*
 * Turns pointer actions on inventory slots into requests sent through an IControl. A request
 * either auto-transfers to the other open inventories or moves items between the slot and the
 * player's hand. Modifier keys are read from Input when the event arrives: Ctrl halves the amount,
 * and Shift, Ctrl or the right button with an empty hand selects auto-transfer. The choice is made
 * from the client's current slot and hand data. Each request carries a callback that decodes the
 * answer and raises InventoryTransferSuccessful when something moved.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace GalroLio
{
    public class InventoryTransactions
    {
        public delegate void InventoryTransfer();

        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check.
        /// </summary>
        public event InventoryTransfer InventoryTransferSuccessful = () => { };

        public interface IControl
        {
            void InventoryAutoTransferRequest(ResponseReceiver.Receiver receiver, Inventory source, IEnumerable<Inventory> targets, ushort fromSlot, ushort amount);

            ushort SwapWithHandSlotRequest(ResponseReceiver.Receiver receiver, Inventory source, ushort slot);

            ushort PutIntoHandSlotRequest(ResponseReceiver.Receiver receiver, Inventory source, ushort slot, ushort amount);
            
            ushort TakeFromHandSlotRequest(ResponseReceiver.Receiver receiver, Inventory target, ushort slot, ushort amount);
        }

        private readonly OpenInventoryStack _openInventories;
        private readonly PlayerHandState _playerHand;
        private readonly IControl _controller;

        public InventoryTransactions(IControl controller, PlayerHandState playerHand, OpenInventoryStack manager)
        {
            _openInventories = manager;
            _playerHand = playerHand;
            _controller = controller;
        }

        /// <summary>
        /// Holding Ctrl halves the amount, rounding down, with a minimum of 1; for example, 7
        /// becomes 3 and 1 stays 1. Without Ctrl the amount is unchanged.
        /// </summary>
        private ushort GetTransferAmount(ushort amount) 
        {
            bool modifier = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
            return modifier ? (ushort)Mathf.Max(1, amount / 2) : amount;
        }
        
        private void PerformAutoTransfer(int slot, Inventory inventory, PointerEventData ped)
        {
            InventorySlotData origin = inventory[slot].Data;
            // An empty slot sends no request.
            if (origin.IsEmpty)  return;
            ushort amount = GetTransferAmount(origin.Amount);
            // When no halving happened, the amount is replaced by 0 before sending. For example,
            // 20 without Ctrl is sent as 0, and with Ctrl it is sent as 10.
            if (amount == origin.Amount) 
            {
                amount = 0;
            }
            // The targets are all inventories currently open on the stack.
            _controller.InventoryAutoTransferRequest(HandleTransferAnswer, inventory, _openInventories.GetOpenInventories(), (ushort)slot, amount);
        }

        /// <summary>
        /// If both the slot and the hand are empty, nothing happens. An empty hand requests a move
        /// from the slot into the hand. An empty slot, or a slot holding the same material as the
        /// hand, requests a move from the hand into the slot. Anything else, including objects on
        /// both sides, requests a swap.
        /// </summary>
        private void PerformRegularTransfer(int slot, Inventory inventory, PointerEventData ped)
        {
            InventorySlotData origin = inventory[slot].Data;
            if (origin.IsEmpty && _playerHand.Slot.IsEmpty) return;
            if (_playerHand.Slot.IsEmpty) 
            {
                ushort amount = GetTransferAmount(origin.Amount);
                _controller.PutIntoHandSlotRequest(HandleSwapAnswer, inventory, (ushort)slot, amount);
            }
            else if(origin.IsEmpty || origin.IsSameMaterial(_playerHand.Slot)) 
            {
                ushort amount = GetTransferAmount(_playerHand.Slot.Amount);
                _controller.TakeFromHandSlotRequest(HandleOtherAnswer, inventory, (ushort)slot, amount);
            }
            else
            {
                _controller.SwapWithHandSlotRequest(HandleSwapAnswer, inventory, (ushort)slot);
            }
        }
        
        public void SlotClicked(int slot, Inventory inventory, PointerEventData ped)
        {
            bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            bool modifier = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
            bool mouse = ped.button == PointerEventData.InputButton.Right;
            // Auto-transfer happens only with an empty hand. When something is in hand, Shift and
            // the right button are ignored and a regular transfer runs, though Ctrl still halves
            // its amount.
            if (_playerHand.Slot.IsEmpty && (shift || modifier || mouse)) 
            {
                PerformAutoTransfer(slot, inventory, ped);
            }
            else
            {
                PerformRegularTransfer(slot, inventory, ped);
            }
        }
        
        public void SlotBeginDrag(int slot, Inventory inventory, PointerEventData ped) 
        {
            bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
            bool modifier = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
            bool mouse = ped.button == PointerEventData.InputButton.Right;
            // A drag on a non-empty slot without Shift, Ctrl or the right button requests a swap
            // with the hand slot. Any other drag start sends nothing.
            if(!inventory[slot].Data.IsEmpty && (!shift && !modifier && !mouse)) 
            {
                _controller.SwapWithHandSlotRequest(HandleSwapAnswer, inventory, (ushort)slot);
            }
        }

        public void SlotEndDrag(int slot, Inventory inventory, PointerEventData ped) 
        {

        }

        /// <summary>
        /// Does nothing when the hand is empty. The same material moves from the hand using
        /// MaterialAmount, halved if Ctrl is held; anything else is swapped.
        /// </summary>
        public void SlotDrop(int slot, Inventory inventory, PointerEventData ped) 
        {
            if (!_playerHand.Slot.IsEmpty) 
            {
                if (inventory[slot].Data.IsSameMaterial(_playerHand.Slot)) 
                {
                    _controller.TakeFromHandSlotRequest(HandleOtherAnswer, inventory, (ushort)slot, GetTransferAmount(_playerHand.Slot.MaterialAmount));
                }
                else
                {
                    _controller.SwapWithHandSlotRequest(HandleSwapAnswer, inventory, (ushort)slot);
                }
            }
        }
        
        /// <summary>
        /// The answer is a flat InventoryTransferAnswer, and it counts as success only when its
        /// Amount is above 0.
        /// </summary>
        private void HandleTransferAnswer(ushort requestID, byte[] content, int offset) 
        {
            var message = new global::FlatBuffers.ByteBuffer(content, offset);
            var answer = engineflats.InventoryTransferAnswer.GetRootAsInventoryTransferAnswer(message);
            if(answer.Amount > 0) 
            {
                InventoryTransferSuccessful();
            }
        }

        /// <summary>
        /// Only the first byte at the offset is read, and a nonzero value counts as success.
        /// </summary>
        private void HandleSwapAnswer(ushort requestID, byte[] content, int offset) 
        {
            if(content[offset] != 0) 
            {
                InventoryTransferSuccessful();
            }
        }

        private void HandleOtherAnswer(ushort requestID, byte[] content, int offset) 
        {
            // The answer is one byte, nonzero when something moved.
            if(content[offset] != 0) 
            {
                InventoryTransferSuccessful();
            }
        }
        
    }
}
