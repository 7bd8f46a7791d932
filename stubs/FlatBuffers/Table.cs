// Stand-in for the FlatBuffers C# runtime (pre-2.0, namespace FlatBuffers): field access of a table through its vtable.
using System;

namespace FlatBuffers
{
    public struct Table
    {
        public int bb_pos;
        public ByteBuffer bb;

        /// <summary>
        /// Offset of a field relative to the table start, or 0 when the vtable has no such slot.
        /// </summary>
        public int __offset(int vtableOffset)
        {
            int vtable = bb_pos - bb.GetInt(bb_pos);
            return vtableOffset < bb.GetShort(vtable) ? (int)bb.GetShort(vtable + vtableOffset) : 0;
        }

        public int __indirect(int offset)
        {
            return offset + bb.GetInt(offset);
        }

        public string __string(int offset)
        {
            offset += bb.GetInt(offset);
            int len = bb.GetInt(offset);
            int startPos = offset + sizeof(int);
            return bb.GetStringUTF8(startPos, len);
        }

        public int __vector_len(int offset)
        {
            offset += bb_pos;
            offset += bb.GetInt(offset);
            return bb.GetInt(offset);
        }

        /// <summary>
        /// Position of the first element of the vector whose offset is stored in the given field.
        /// </summary>
        public int __vector(int offset)
        {
            offset += bb_pos;
            return offset + bb.GetInt(offset) + sizeof(int);
        }

        public ArraySegment<byte>? __vector_as_arraysegment(int offset)
        {
            int o = __offset(offset);
            if (o == 0)
            {
                return null;
            }
            int pos = __vector(o);
            int len = __vector_len(o);
            return bb.ToArraySegment(pos, len);
        }

        public T[] __vector_as_array<T>(int offset) where T : struct
        {
            int o = __offset(offset);
            if (o == 0)
            {
                return null;
            }
            int pos = __vector(o);
            int len = __vector_len(o);
            return bb.ToArray<T>(pos, len * System.Runtime.InteropServices.Marshal.SizeOf<T>());
        }
    }
}
