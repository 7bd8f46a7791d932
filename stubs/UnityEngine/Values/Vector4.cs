// Stand-in for Unity's engine core (UnityEngine.CoreModule): Vector4.
namespace UnityEngine
{
    public partial struct Vector4
    {
        public static Vector4 zero => new Vector4(0f, 0f, 0f, 0f);
    }
}
