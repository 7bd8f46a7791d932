/*
 * Lets a FlatBuffers accessor be bound to a position in a byte buffer and expose that buffer.
 */
namespace FlatBuffers
{
    public interface IFlatbufferObject
    {
        void __init(int _i, ByteBuffer _bb);

        ByteBuffer ByteBuffer { get; }
    }
}
