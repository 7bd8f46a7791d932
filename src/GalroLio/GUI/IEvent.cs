using FlatBuffers;

namespace GalroLio.GUI
{
    /// <summary>
    /// A message prepared by the UI that writes itself into a builder when it is sent.
    /// </summary>
    public interface IEvent
    {
        void DoEvent(FlatBufferBuilder builder);
    }
}
