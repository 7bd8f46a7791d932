/*
 * Holds one received message: its type, its raw bytes and an int ReceivedAt value.
 */
using GalroLio.Backend;


public struct BytePackage
    {
        public MessageType Type;
        public byte[] Content;
        public int ReceivedAt;
    }
