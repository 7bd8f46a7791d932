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
        // The playback position in seconds, kept as set.
        public float time { get; set; }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        // Length in seconds; a blank clip has none.
        public float length { get; set; }
    }
}
