// Stand-in for Unity's DepthTextureMode: which depth textures a camera would render.
using System;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
    }
}
