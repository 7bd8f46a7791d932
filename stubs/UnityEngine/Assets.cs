// Stand-in for Unity's engine core: asset types (art is a blank placeholder). Seed shells; [unity-core] fills them.
namespace UnityEngine
{
    public partial class Texture : Object
    {
    }

    public partial class Texture2D : Texture
    {
    }

    public partial class Sprite : Object
    {
    }

    public partial class Material : Object
    {
    }

    public partial class Shader : Object
    {
    }
}
