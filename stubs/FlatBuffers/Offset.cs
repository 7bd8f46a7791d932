// Stand-in for the FlatBuffers C# runtime (pre-2.0, namespace FlatBuffers): typed offsets into a built buffer.
namespace FlatBuffers
{
    /// <summary>
    /// Offset of a table of type T, counted from the end of the builder's buffer.
    /// </summary>
    public struct Offset<T> where T : struct
    {
        public int Value;

        public Offset(int value)
        {
            Value = value;
        }
    }

    public struct StringOffset
    {
        public int Value;

        public StringOffset(int value)
        {
            Value = value;
        }
    }

    public struct VectorOffset
    {
        public int Value;

        public VectorOffset(int value)
        {
            Value = value;
        }
    }
}
