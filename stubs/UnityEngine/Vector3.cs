// Stand-in for Unity's engine core (UnityEngine.CoreModule): Vector3. Seed; [unity-core] fills it.
namespace UnityEngine
{
    public partial struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0f;
        }
    }
}
