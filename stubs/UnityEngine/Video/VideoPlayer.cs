// Stand-in for Unity's UnityEngine.Video: the player keeps its source and target; nothing is played.
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public string url { get; set; }

        public RenderTexture targetTexture { get; set; }
    }
}
