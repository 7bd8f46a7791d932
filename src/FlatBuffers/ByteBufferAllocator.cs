using System;

namespace FlatBuffers
{

/// <summary>
/// Backing storage for a ByteBuffer. Buffer and Length are set only by subclasses, which also
/// decide how GrowFront enlarges the storage.
/// </summary>
public abstract class ByteBufferAllocator: IDisposable
{
  /// <summary>
  /// Bytebuffer output content
  /// </summary>
  public byte[] Buffer { get; protected set; }

  /// <summary>
  /// Length of the bytebuffer output
  /// </summary>
  public int Length { get; protected set; }
    public abstract void Dispose();

  /// <summary>
  /// This function allows to grow the ByteBuffer in order to satisfy new allocations
  /// </summary>
  /// <param name="newSize">the new size of the bytebuffer output</param>
  public abstract void GrowFront(int newSize);

  /// <summary>
  /// Return the buffer as a byte array
  /// </summary>
    public abstract byte[] ByteArray { get; }
}
}
