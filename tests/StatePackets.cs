using System;
using System.IO;
using System.Linq;
using FlatBuffers;

namespace Tests
{
    /// <summary>
    /// State packets as the backend sends them: records of [u32 object id][u16 state type][u16 size][finished
    /// flatbuffer]; deletion packets carry [u32 object id][u16 state type] only.
    /// </summary>
    static class StatePackets
    {
        public static byte[] Record(uint objectId, StateType type, byte[] payload)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(objectId);
            writer.Write((ushort)type);
            writer.Write((ushort)payload.Length);
            writer.Write(payload);
            return stream.ToArray();
        }

        public static byte[] Deletion(uint objectId, StateType type)
        {
            return BitConverter.GetBytes(objectId).Concat(BitConverter.GetBytes((ushort)type)).ToArray();
        }

        public static byte[] Packet(params byte[][] records)
        {
            return records.SelectMany(record => record).ToArray();
        }

        /// <summary>
        /// Builds one table with the generated code and finishes it.
        /// </summary>
        public static byte[] Table<T>(Func<FlatBufferBuilder, Offset<T>> build) where T : struct
        {
            var builder = new FlatBufferBuilder(64);
            builder.Finish(build(builder).Value);
            return builder.SizedByteArray();
        }
    }
}
