// Stand-in for Unity's audio: nothing is played.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2,
    }

    public sealed class AudioSource : Behaviour
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
