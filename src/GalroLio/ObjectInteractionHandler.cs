/*
 * Routes left clicks on world objects, and server requests to open interaction panels, to the
 * panel opener. The OpenInteractable subscription is made in the constructor and stays in place
 * regardless of Activate. Activate and Deactivate only attach and detach the mouse-up listener. A
 * left click on an interactable the player cannot reach walks the player to it. A click in reach,
 * or on an employee or pet, opens its panel.
 */
using engineflats;

using FlatBuffers;

using UnityEngine;

namespace GalroLio
{
    public class ObjectInteractionHandler
    {
        public ObjectInteractionHandler(
            SessionManager session,
            InventoryInteractions inventoryInteractions,
            OpenObjectPanelInteraction panelInteractions,
            ContextInteractionHandler contextInteractions)
        {
            _session = session;
            _openPanelInteractions = panelInteractions;
            _contextInteractions = contextInteractions;

            _session.EventReceiver.Subscribe(Backend.EventType.OpenInteractable, OnOpenPanelMessage);
        }

        public void Activate()
        {
            _session.MouseInput.Events.MouseUp += OnMouseUp;
        }

        public void Deactivate()
        {
            _session.MouseInput.Events.MouseUp -= OnMouseUp;
        }

        private void OnOpenPanelMessage(ushort type, byte[] content, int offset)
        {
            var buffer = new ByteBuffer(content, offset);
            var msg = UIntAndByteMessage.GetRootAsUIntAndByteMessage(buffer);

            // The message carries an ID and a byte, and the panel opens only when the byte is
            // zero.
            if (msg.ByteData == 0)
                _openPanelInteractions.OpenPanel(msg.UintData);
        }

        private void OnMouseUp(MouseState mouseState)
        {
            if (!mouseState.ClickOnWorldObject)
                return;

            var cl = mouseState.ClickObject;
            // Components are looked up on the clicked object and its parents. Interactables take
            // priority over employees, and employees over pets.
            var interaction = cl.GetComponentInParent<InteractableTilesStateRepresentation>();
            var employee = cl.GetComponentInParent<CharacterLookRepresentation>();
            var pet = cl.GetComponentInParent<PetStateRepresentation>();

            var player = _session.Player;
            if (interaction != null)
            {
                // The walk command carries which button was used, as 1 for right and 0 otherwise.
                byte rightclick = (byte)(mouseState.ClickButton == MouseButton.Right ? 1 : 0);
                // Only a left click out of reach triggers the walk. A right click out of reach
                // goes to HandleClickOnInteractableOrEmployee, which opens nothing for it.
                if (!interaction.CanInteract(player.Position, player.InteractionRadius) &&
                    mouseState.ClickButton == MouseButton.Left)
                {
                    _session.GameState.MainGame.PlayerMovement.Sender.SendWalkToInteractable(interaction.ObjectID, rightclick);
                }
                else
                {
                    HandleClickOnInteractableOrEmployee(interaction.ObjectID, mouseState);
                }
            }
            else if (employee != null)
            {
                HandleClickOnInteractableOrEmployee(employee.EntityID, mouseState);
            }
            else if (pet != null)
            {
                HandleClickOnInteractableOrEmployee(pet.EntityID, mouseState);
            }
        }

        private void HandleClickOnInteractableOrEmployee(uint entityID, MouseState mouseState)
        {
            // Opens only when the left button registers as a click on an object, so right clicks
            // end here without effect.
            if (mouseState.Buttons.Left.ClickOnObject)
                _openPanelInteractions.OpenPanel(entityID);
        }

        private SessionManager _session;
        private OpenObjectPanelInteraction _openPanelInteractions;
        private ContextInteractionHandler _contextInteractions;
    }
}
