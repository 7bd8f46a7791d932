// Stand-in for Unity's engine core (UnityEngine.CoreModule): Quaternion. Seed; [unity-core] fills it.
namespace UnityEngine
{
    public partial struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }
}
