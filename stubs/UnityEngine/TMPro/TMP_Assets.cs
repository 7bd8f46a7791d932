// Stand-in for TextMeshPro's assets (namespace TMPro): font and sprite assets are blank placeholders.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TMP_SpriteAsset : ScriptableObject
    {
    }
}
