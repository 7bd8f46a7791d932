// Stand-in for the FlatBuffers C# runtime (pre-2.0, namespace FlatBuffers): builds a buffer back to front, with
// vtables, alignment, vectors and strings.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FlatBuffers
{
    public class FlatBufferBuilder
    {
        private int _space;
        private ByteBuffer _bb;
        private int _minAlign = 1;
        private int[] _vtable = new int[16];
        private int _vtableSize = -1;
        private int _objectStart;
        private int[] _vtables = new int[16];
        private int _numVtables = 0;
        private int _vectorNumElems = 0;

        public FlatBufferBuilder(int initialSize)
        {
            if (initialSize <= 0)
            {
                throw new ArgumentOutOfRangeException("initialSize", initialSize, "Must be greater than zero");
            }
            _space = initialSize;
            _bb = new ByteBuffer(initialSize);
        }

        public void Clear()
        {
            _space = _bb.Length;
            _bb.Reset();
            _minAlign = 1;
            while (_vtableSize > 0)
            {
                _vtable[--_vtableSize] = 0;
            }
            _vtableSize = -1;
            _objectStart = 0;
            _numVtables = 0;
            _vectorNumElems = 0;
        }

        public int Offset
        {
            get { return _bb.Length - _space; }
        }

        public ByteBuffer DataBuffer
        {
            get { return _bb; }
        }

        public void Pad(int size)
        {
            _bb.PutByte(_space -= size, 0, size);
        }

        private void GrowBuffer()
        {
            _bb.GrowFront(_bb.Length << 1);
        }

        /// <summary>
        /// Makes room for size bytes after additionalBytes, aligned to size, growing the buffer as needed.
        /// </summary>
        public void Prep(int size, int additionalBytes)
        {
            if (size > _minAlign)
            {
                _minAlign = size;
            }
            int alignSize = ((~(_bb.Length - _space + additionalBytes)) + 1) & (size - 1);
            while (_space < alignSize + size + additionalBytes)
            {
                int oldBufSize = _bb.Length;
                GrowBuffer();
                _space += _bb.Length - oldBufSize;
            }
            if (alignSize > 0)
            {
                Pad(alignSize);
            }
        }

        public void PutBool(bool x)
        {
            _bb.PutByte(_space -= sizeof(byte), (byte)(x ? 1 : 0));
        }

        public void PutSbyte(sbyte x)
        {
            _bb.PutSbyte(_space -= sizeof(sbyte), x);
        }

        public void PutByte(byte x)
        {
            _bb.PutByte(_space -= sizeof(byte), x);
        }

        public void PutShort(short x)
        {
            _bb.PutShort(_space -= sizeof(short), x);
        }

        public void PutUshort(ushort x)
        {
            _bb.PutUshort(_space -= sizeof(ushort), x);
        }

        public void PutInt(int x)
        {
            _bb.PutInt(_space -= sizeof(int), x);
        }

        public void PutUint(uint x)
        {
            _bb.PutUint(_space -= sizeof(uint), x);
        }

        public void PutLong(long x)
        {
            _bb.PutLong(_space -= sizeof(long), x);
        }

        public void PutFloat(float x)
        {
            _bb.PutFloat(_space -= sizeof(float), x);
        }

        public void PutDouble(double x)
        {
            _bb.PutDouble(_space -= sizeof(double), x);
        }

        /// <summary>
        /// Adds a block of scalars to the vector being built; elements end up in array order.
        /// </summary>
        public void Add<T>(T[] x) where T : struct
        {
            if (x == null)
            {
                throw new ArgumentNullException("Cannot add a null array");
            }
            if (x.Length == 0)
            {
                return;
            }
            // Marshal.SizeOf gives the marshalled size, so a bool[] is prepped here as 4-byte
            // elements, where the FlatBuffers runtime takes 1 from its own size table. The runtime
            // also first throws an ArgumentException for element types its ByteBuffer does not
            // support, and this stub has no such check.
            int size = Marshal.SizeOf<T>();
            Prep(size, size * (x.Length - 1));
            _space = _bb.Put(_space, x);
        }

        public void AddBool(bool x) { Prep(sizeof(byte), 0); PutBool(x); }
        public void AddSbyte(sbyte x) { Prep(sizeof(sbyte), 0); PutSbyte(x); }
        public void AddByte(byte x) { Prep(sizeof(byte), 0); PutByte(x); }
        public void AddShort(short x) { Prep(sizeof(short), 0); PutShort(x); }
        public void AddUshort(ushort x) { Prep(sizeof(ushort), 0); PutUshort(x); }
        public void AddInt(int x) { Prep(sizeof(int), 0); PutInt(x); }
        public void AddUint(uint x) { Prep(sizeof(uint), 0); PutUint(x); }
        public void AddLong(long x) { Prep(sizeof(long), 0); PutLong(x); }
        public void AddFloat(float x) { Prep(sizeof(float), 0); PutFloat(x); }
        public void AddDouble(double x) { Prep(sizeof(double), 0); PutDouble(x); }

        /// <summary>
        /// Adds an offset, relative to where it will be written.
        /// </summary>
        public void AddOffset(int off)
        {
            Prep(sizeof(int), 0);
            if (off > Offset)
            {
                throw new ArgumentException();
            }
            off = Offset - off + sizeof(int);
            PutInt(off);
        }

        public void StartVector(int elemSize, int count, int alignment)
        {
            NotNested();
            _vectorNumElems = count;
            Prep(sizeof(int), elemSize * count);
            Prep(alignment, elemSize * count);
        }

        public VectorOffset EndVector()
        {
            PutInt(_vectorNumElems);
            return new VectorOffset(Offset);
        }

        private void NotNested()
        {
            if (_vtableSize >= 0)
            {
                throw new Exception("FlatBuffers: object serialization must not be nested.");
            }
        }

        private void Nested(int obj)
        {
            if (obj != Offset)
            {
                throw new Exception("FlatBuffers: struct must be serialized inline.");
            }
        }

        public void StartObject(int numfields)
        {
            if (numfields < 0)
            {
                throw new ArgumentOutOfRangeException("Flatbuffers: invalid numfields");
            }
            NotNested();
            if (_vtable.Length < numfields)
            {
                _vtable = new int[numfields];
            }
            _vtableSize = numfields;
            _objectStart = Offset;
        }

        public void Slot(int voffset)
        {
            if (voffset >= _vtableSize)
            {
                throw new IndexOutOfRangeException("Flatbuffers: invalid voffset");
            }
            _vtable[voffset] = Offset;
        }

        public void AddBool(int o, bool x, bool d) { if (x != d) { AddBool(x); Slot(o); } }
        public void AddSbyte(int o, sbyte x, sbyte d) { if (x != d) { AddSbyte(x); Slot(o); } }
        public void AddByte(int o, byte x, byte d) { if (x != d) { AddByte(x); Slot(o); } }
        public void AddUshort(int o, ushort x, ushort d) { if (x != d) { AddUshort(x); Slot(o); } }
        public void AddInt(int o, int x, int d) { if (x != d) { AddInt(x); Slot(o); } }
        public void AddUint(int o, uint x, uint d) { if (x != d) { AddUint(x); Slot(o); } }
        public void AddLong(int o, long x, long d) { if (x != d) { AddLong(x); Slot(o); } }
        public void AddFloat(int o, float x, double d) { if (x != d) { AddFloat(x); Slot(o); } }
        public void AddDouble(int o, double x, double d) { if (x != d) { AddDouble(x); Slot(o); } }
        public void AddOffset(int o, int x, int d) { if (x != d) { AddOffset(x); Slot(o); } }

        /// <summary>
        /// Records a struct that was just written inline as the field in slot o.
        /// </summary>
        public void AddStruct(int voffset, int x, int d)
        {
            if (x != d)
            {
                Nested(x);
                Slot(voffset);
            }
        }

        public StringOffset CreateString(string s)
        {
            if (s == null)
            {
                return new StringOffset(0);
            }
            NotNested();
            AddByte(0);
            int utf8StringLen = Encoding.UTF8.GetByteCount(s);
            StartVector(1, utf8StringLen, 1);
            _bb.PutStringUTF8(_space -= utf8StringLen, s);
            return new StringOffset(EndVector().Value);
        }

        /// <summary>
        /// Writes the vtable (shared with an identical earlier one where possible) and returns the table's offset.
        /// </summary>
        public int EndObject()
        {
            if (_vtableSize < 0)
            {
                throw new InvalidOperationException("Flatbuffers: calling EndObject without a StartObject");
            }
            AddInt(0);
            int vtableLoc = Offset;
            int i = _vtableSize - 1;
            for (; i >= 0 && _vtable[i] == 0; i--)
            {
            }
            int trimmedSize = i + 1;
            for (; i >= 0; i--)
            {
                short off = (short)(_vtable[i] != 0 ? vtableLoc - _vtable[i] : 0);
                AddShort(off);
                _vtable[i] = 0;
            }
            const int standardFields = 2;
            AddShort((short)(vtableLoc - _objectStart));
            AddShort((short)((trimmedSize + standardFields) * sizeof(short)));

            int existingVtable = 0;
            for (i = 0; i < _numVtables; i++)
            {
                int vt1 = _bb.Length - _vtables[i];
                int vt2 = _space;
                short len = _bb.GetShort(vt1);
                if (len == _bb.GetShort(vt2))
                {
                    bool same = true;
                    for (int j = sizeof(short); j < len; j += sizeof(short))
                    {
                        if (_bb.GetShort(vt1 + j) != _bb.GetShort(vt2 + j))
                        {
                            same = false;
                            break;
                        }
                    }
                    if (same)
                    {
                        existingVtable = _vtables[i];
                        break;
                    }
                }
            }

            if (existingVtable != 0)
            {
                _space = _bb.Length - vtableLoc;
                _bb.PutInt(_space, existingVtable - vtableLoc);
            }
            else
            {
                if (_numVtables == _vtables.Length)
                {
                    int[] newvtables = new int[_numVtables * 2];
                    Array.Copy(_vtables, newvtables, _vtables.Length);
                    _vtables = newvtables;
                }
                _vtables[_numVtables++] = Offset;
                _bb.PutInt(_bb.Length - vtableLoc, Offset - vtableLoc);
            }

            _vtableSize = -1;
            return vtableLoc;
        }

        public void Finish(int rootTable)
        {
            Prep(_minAlign, sizeof(int));
            AddOffset(rootTable);
            _bb.Position = _space;
        }

        /// <summary>
        /// Copies the finished part of the buffer, from the root offset to the end.
        /// </summary>
        public byte[] SizedByteArray()
        {
            return _bb.ToSizedArray();
        }
    }
}
