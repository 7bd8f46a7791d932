/*
 * Numbers the backend event kinds as ushort values 0 through 4.
 */
namespace GalroLio.Backend
{
    public enum EventType : ushort
    {
        ChatMessage = 0,
        OpenInteractable = 1,
        ProcessFinished = 2,
        ItemsSold = 3,
        NoddyDialogue = 4,
    }
}
