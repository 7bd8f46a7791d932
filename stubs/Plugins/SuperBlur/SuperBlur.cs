// Stand-in for the SuperBlur camera effect (SuperBlur.SuperBlur): keeps its blend amount; blurs nothing.
using UnityEngine;

namespace SuperBlur
{
    public class SuperBlur : MonoBehaviour
    {
        // 0 shows the sharp image, 1 the fully blurred one.
        public float interpolation = 1f;
    }
}
