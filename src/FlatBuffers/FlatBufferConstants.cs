/*
 * Holds the FlatBuffers byte lengths of a file identifier and a size prefix, four each.
 */
namespace FlatBuffers
{
    public static class FlatBufferConstants
    {
        public const int FileIdentifierLength = 4;
        public const int SizePrefixLength = 4;
    }
}
