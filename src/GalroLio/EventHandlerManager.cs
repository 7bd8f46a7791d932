/*
 * Creates the handlers that turn two backend event types into client feedback. Each handler stores
 * the session and subscribes its callback to the session's EventReceiver in Initialize. Callbacks
 * receive the raw message buffer and the offset at which this event's payload starts.
 */
using UnityEngine;

namespace GalroLio
{
    public class EventHandlerManager
    {
        public ItemsSoldEventHandler ItemsSold;
        public NoddyDialogueEventHandler NoddyDialogue;

        public void Initialize(SessionManager session)
        {
            ItemsSold = new ItemsSoldEventHandler();
            ItemsSold.Initialize(session);

            NoddyDialogue = new NoddyDialogueEventHandler();
            NoddyDialogue.Initialize(session);
        }
    }

    public class ItemsSoldEventHandler
    {
        SessionManager _session;

        public void Initialize(SessionManager session)
        {
            _session = session;
            session.EventReceiver.Subscribe(Backend.EventType.ItemsSold, OnItemsSoldMessage);
        }

        void OnItemsSoldMessage(ushort type, byte[] content, int offset)
        {
            // Decodes a FlatBuffers UIntAndIntMessage starting at offset: the uint is an object ID
            // resolved through IDManager and the int is the amount to show.
            FlatBuffers.ByteBuffer buf = new FlatBuffers.ByteBuffer(content, offset);
            engineflats.UIntAndIntMessage message = engineflats.UIntAndIntMessage.GetRootAsUIntAndIntMessage(buf);

            GameObject obj = _session.IDManager.GetObject(message.UintData);
            // Example: an amount of 25 becomes the green rising text "+ 25" at the object's
            // position.
            string text = "+ " + message.IntData.ToString();
            _session.RisingTexts.CreateRisingTextWithColor(obj.transform.position, text, Color.green);
        }
    }

    public class NoddyDialogueEventHandler
    {
        SessionManager _session;

        public void Initialize(SessionManager session)
        {
            _session = session;
            session.EventReceiver.Subscribe(Backend.EventType.NoddyDialogue, OnNoddyDialogueMessage);
        }

        public void OnNoddyDialogueMessage(ushort type, byte[] content, int offset)
        {
            // This payload is a single byte read directly, without FlatBuffers, and cast to
            // NoddyEventFlags for the news room.
            NoddyEventFlags flags = (NoddyEventFlags)content[offset];
            _session.NewsRoom.PresentNewsRoom(flags);
        }
    }
}
