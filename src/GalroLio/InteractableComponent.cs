/*
 * Base interactable component that by default allows interaction from any position and range, with
 * the lowest priority and the default type.
 */
using UnityEngine;

namespace GalroLio
{
    public class InteractableComponent : MonoBehaviour
    {
        public virtual bool CanInteract(Vector2 fromPosition, float range) { return true; }
        public virtual InteractionPriority GetPriority() { return InteractionPriority.Lowest; }
        public virtual InteractableType GetInteractableType() { return InteractableType.Default; }
    }
}
