/*
 * Payload for time sync made of a sequence ID and a time. Both are 64-bit values written to and
 * read from a ByteBuffer, and two payloads are compared by value.
 */
using GalroLio.Backend;
using FlatBuffers;
using UnityEngine;
using UnityEngine.Serialization;

namespace GalroLio
{
    public struct TimeSyncData : System.IEquatable<TimeSyncData>
    {
        /// <summary>
        /// Deserialize reads the two longs back in this same order, so the order of these writes
        /// has to match it.
        /// </summary>
        public void Serialize(ByteBuffer writeToBuffer)
        {
            writeToBuffer.PutLong(SequenceID);
            writeToBuffer.PutLong(Time);
        }

        public static TimeSyncData Deserialize(ByteBuffer source)
        {
            TimeSyncData updateData = new TimeSyncData();
            updateData.SequenceID = source.GetLong();
            updateData.Time = source.GetLong();
            return updateData;
        }

        public bool Equals(TimeSyncData other)
        {
            return SequenceID.Equals(other.SequenceID) &&
                   Time.Equals(other.Time);
        }

        public long SequenceID;
        public long Time;
    }
}
