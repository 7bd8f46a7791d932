// Stand-in for TextMeshPro's text info (namespace TMPro): no text is laid out, so it holds no characters,
// links or meshes, and no screen point meets a link.
using UnityEngine;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];

        public void Clear()
        {
        }
    }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
    }

    public struct TMP_LinkInfo
    {
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;
        public string GetLinkID()
        {
            return string.Empty;
        }
    }

    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }

    public static class TMP_TextUtilities
    {
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            return -1;
        }
    }
}
