// Stand-in for the FlatBuffers C# runtime (pre-2.0, namespace FlatBuffers): little-endian reads and writes on a byte
// array, with the position-advancing PutLong(long)/GetLong() that the game's TimeSyncData uses.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FlatBuffers
{
    /// <summary>
    /// Keeps its bytes at the end of the array when it grows, as the builder writes back to front.
    /// </summary>
    public class ByteArrayAllocator : ByteBufferAllocator
    {
        private byte[] _buffer;

        public ByteArrayAllocator(byte[] buffer)
        {
            _buffer = buffer;
            Buffer = buffer;
            Length = buffer.Length;
        }

        public override void GrowFront(int newSize)
        {
            if ((Length & 0xC0000000) != 0)
            {
                throw new Exception("ByteBuffer: cannot grow buffer beyond 2 gigabytes.");
            }
            if (newSize < Length)
            {
                throw new Exception("ByteBuffer: cannot truncate buffer.");
            }
            byte[] newBuffer = new byte[newSize];
            System.Buffer.BlockCopy(_buffer, 0, newBuffer, newSize - Length, Length);
            _buffer = newBuffer;
            Buffer = newBuffer;
            Length = newSize;
        }

        public override byte[] ByteArray
        {
            get { return _buffer; }
        }

        public override void Dispose()
        {
        }
    }

    public class ByteBuffer
    {
        private ByteBufferAllocator _buffer;
        private int _pos;

        public ByteBuffer(int size) : this(new byte[size])
        {
        }

        public ByteBuffer(byte[] buffer) : this(buffer, 0)
        {
        }

        public ByteBuffer(byte[] buffer, int pos)
        {
            _buffer = new ByteArrayAllocator(buffer);
            _pos = pos;
        }

        public int Position
        {
            get { return _pos; }
            set { _pos = value; }
        }

        public int Length
        {
            get { return _buffer.Length; }
        }

        public void Reset()
        {
            _pos = 0;
        }

        public void GrowFront(int newSize)
        {
            _buffer.GrowFront(newSize);
        }

        public T[] ToArray<T>(int pos, int len) where T : struct
        {
            AssertOffsetAndLength(pos, len);
            T[] array = new T[len / Marshal.SizeOf<T>()];
            System.Buffer.BlockCopy(_buffer.Buffer, pos, array, 0, len);
            return array;
        }

        public byte[] ToSizedArray()
        {
            return ToArray<byte>(Position, Length - Position);
        }

        public ArraySegment<byte> ToArraySegment(int pos, int len)
        {
            return new ArraySegment<byte>(_buffer.Buffer, pos, len);
        }

        /// <summary>
        /// Copies an array of scalars so that it ends at offset; returns the offset of its first byte.
        /// </summary>
        public int Put<T>(int offset, T[] x) where T : struct
        {
            if (x == null)
            {
                throw new ArgumentNullException("Cannot put a null array");
            }
            if (x.Length == 0)
            {
                throw new ArgumentException("Cannot put an empty array");
            }
            // This stub accepts an array of any struct type. The FlatBuffers runtime instead
            // throws an ArgumentException when T is not one of its supported scalar types, such as
            // bool, the integer types, float or double.
            int numBytes = x.Length * Marshal.SizeOf<T>();
            offset -= numBytes;
            AssertOffsetAndLength(offset, numBytes);
            System.Buffer.BlockCopy(x, 0, _buffer.Buffer, offset, numBytes);
            return offset;
        }

        public void PutSbyte(int offset, sbyte value)
        {
            AssertOffsetAndLength(offset, sizeof(sbyte));
            _buffer.Buffer[offset] = (byte)value;
        }

        public void PutByte(int offset, byte value)
        {
            AssertOffsetAndLength(offset, sizeof(byte));
            _buffer.Buffer[offset] = value;
        }

        public void PutByte(int offset, byte value, int count)
        {
            AssertOffsetAndLength(offset, sizeof(byte) * count);
            for (int i = 0; i < count; ++i)
            {
                _buffer.Buffer[offset + i] = value;
            }
        }

        public void PutShort(int offset, short value)
        {
            PutUlong(offset, (ulong)value, sizeof(short));
        }

        public void PutUshort(int offset, ushort value)
        {
            PutUlong(offset, value, sizeof(ushort));
        }

        public void PutInt(int offset, int value)
        {
            PutUlong(offset, (ulong)value, sizeof(int));
        }

        public void PutUint(int offset, uint value)
        {
            PutUlong(offset, value, sizeof(uint));
        }

        public void PutLong(int offset, long value)
        {
            PutUlong(offset, (ulong)value, sizeof(long));
        }

        public void PutFloat(int offset, float value)
        {
            PutUint(offset, BitConverter.SingleToUInt32Bits(value));
        }

        public void PutDouble(int offset, double value)
        {
            PutLong(offset, BitConverter.DoubleToInt64Bits(value));
        }

        public void PutStringUTF8(int offset, string value)
        {
            AssertOffsetAndLength(offset, value.Length);
            Encoding.UTF8.GetBytes(value, 0, value.Length, _buffer.Buffer, offset);
        }

        /// <summary>
        /// Writes at Position and moves Position past the written long.
        /// </summary>
        public void PutLong(long value)
        {
            PutLong(_pos, value);
            _pos += sizeof(long);
        }

        public sbyte GetSbyte(int index)
        {
            AssertOffsetAndLength(index, sizeof(sbyte));
            return (sbyte)_buffer.Buffer[index];
        }

        public byte Get(int index)
        {
            AssertOffsetAndLength(index, sizeof(byte));
            return _buffer.Buffer[index];
        }

        public short GetShort(int index)
        {
            return (short)GetUlong(index, sizeof(short));
        }

        public ushort GetUshort(int index)
        {
            return (ushort)GetUlong(index, sizeof(ushort));
        }

        public int GetInt(int index)
        {
            return (int)GetUlong(index, sizeof(int));
        }

        public uint GetUint(int index)
        {
            return (uint)GetUlong(index, sizeof(uint));
        }

        public long GetLong(int index)
        {
            return (long)GetUlong(index, sizeof(long));
        }

        public float GetFloat(int index)
        {
            return BitConverter.UInt32BitsToSingle(GetUint(index));
        }

        public double GetDouble(int index)
        {
            return BitConverter.Int64BitsToDouble(GetLong(index));
        }

        /// <summary>
        /// Reads at Position and moves Position past the read long.
        /// </summary>
        public long GetLong()
        {
            long value = GetLong(_pos);
            _pos += sizeof(long);
            return value;
        }

        public string GetStringUTF8(int startPos, int len)
        {
            AssertOffsetAndLength(startPos, len);
            return Encoding.UTF8.GetString(_buffer.Buffer, startPos, len);
        }

        private void PutUlong(int offset, ulong value, int count)
        {
            AssertOffsetAndLength(offset, count);
            for (int i = 0; i < count; i++)
            {
                _buffer.Buffer[offset + i] = (byte)(value >> (i * 8));
            }
        }

        private ulong GetUlong(int offset, int count)
        {
            AssertOffsetAndLength(offset, count);
            ulong value = 0;
            for (int i = 0; i < count; i++)
            {
                value |= (ulong)_buffer.Buffer[offset + i] << (i * 8);
            }
            return value;
        }

        private void AssertOffsetAndLength(int offset, int length)
        {
            if (offset < 0 || offset > _buffer.Length - length)
            {
                throw new ArgumentOutOfRangeException();
            }
        }
    }
}
