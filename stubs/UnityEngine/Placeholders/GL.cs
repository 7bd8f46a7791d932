// Stand-in for Unity's GL immediate-mode drawing: nothing is drawn.
namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1;

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void Vertex3(float x, float y, float z)
        {
        }
    }
}
