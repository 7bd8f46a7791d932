/*
 * Pairs a byte buffer with an offset into it, locating one FlatBuffers struct.
 */
namespace FlatBuffers
{
    public struct Struct
    {
        public int bb_pos;
        public ByteBuffer bb;
    }
}
