/*
 * Enums for the kind of interactable and for interaction priority, whose values rise from Lowest
 * (0).
 */
namespace GalroLio
{
    public enum InteractableType
    {
        Default = 0,
        Character = 1,
    }

    public enum InteractionPriority
    {
        Lowest = 0,
        Characters = 1,
        InteractionNodes = 2,
    }
}
