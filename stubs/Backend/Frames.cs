// Stand-in for the game's native backend (DLLInterface): the frames the game server sends.
using System;
using System.Collections.Generic;
using System.IO;
using FlatBuffers;
using GalroLio.Backend;

namespace BackendStandIn
{
    /// <summary>
    /// A frame is [1 byte MessageType][u32 LE content length][content]; a response's content starts with the
    /// u16 LE request ID, a state sync's content is records [u32 objectID][u16 StateType][u16 size][state].
    /// </summary>
    public static class Frames
    {
        public static byte[] Frame(MessageType type, byte[] content)
        {
            byte[] frame = new byte[5 + content.Length];
            frame[0] = (byte)type;
            BitConverter.TryWriteBytes(new Span<byte>(frame, 1, 4), (uint)content.Length);
            Array.Copy(content, 0, frame, 5, content.Length);
            return frame;
        }

        public static byte[] Response(ushort requestID, byte[] answer)
        {
            byte[] content = new byte[2 + answer.Length];
            BitConverter.TryWriteBytes(new Span<byte>(content, 0, 2), requestID);
            Array.Copy(answer, 0, content, 2, answer.Length);
            return Frame(MessageType.ResponseMessage, content);
        }

        public static byte[] Finished(FlatBufferBuilder builder, int rootTable)
        {
            builder.Finish(rootTable);
            return builder.SizedByteArray();
        }

        public static byte[] TimeSync(float currentTime, byte timescale)
        {
            var builder = new FlatBufferBuilder(32);
            var sync = engineflats.TimeSyncMessage.CreateTimeSyncMessage(builder, currentTime, timescale);
            return Frame(MessageType.TimeSyncMessage, Finished(builder, sync.Value));
        }

        /// <summary>
        /// One record per state of the given entities, in the order given.
        /// </summary>
        public static byte[] StateSync(IEnumerable<KeyValuePair<uint, SortedDictionary<ushort, byte[]>>> entities)
        {
            var content = new MemoryStream();
            var writer = new BinaryWriter(content);
            foreach (var entity in entities)
            {
                foreach (var state in entity.Value)
                {
                    writer.Write(entity.Key);
                    writer.Write(state.Key);
                    writer.Write((ushort)state.Value.Length);
                    writer.Write(state.Value);
                }
            }
            writer.Flush();
            return Frame(MessageType.StateSyncMessage, content.ToArray());
        }
    }
}
