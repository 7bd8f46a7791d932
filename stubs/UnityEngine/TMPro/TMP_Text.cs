// Stand-in for TextMeshPro's text components (namespace TMPro): values are kept; no text is laid out or
// drawn, so the preferred width is the text's length at a fixed width per character of the font size, the other
// preferred sizes are zero and the text info holds no characters or links.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 0x101,
        Left = 0x201,
        Center = 0x202,
        Right = 0x204
    }

    [System.Flags]
    public enum TMP_VertexDataUpdateFlags
    {
        None = 0x0,
        Vertices = 0x1,
        Uv0 = 0x2,
        Uv2 = 0x4,
        Uv4 = 0x8,
        Colors32 = 0x10,
        All = 0xFF
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        protected TMP_TextInfo m_textInfo;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value)
                {
                    return;
                }

                m_text = value;
                SetVerticesDirty();
            }
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public virtual Material fontSharedMaterial
        {
            get { return m_sharedMaterial; }
            set { m_sharedMaterial = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public virtual TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }

        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null)
                {
                    m_textInfo = new TMP_TextInfo();
                }

                return m_textInfo;
            }
        }

        // Each character half as wide as the font size.
        public float preferredWidth => (m_text ?? "").Length * m_fontSize * 0.5f;

        public Vector2 GetPreferredValues(string text)
        {
            return Vector2.zero;
        }

        public Vector2 GetPreferredValues(float width, float height)
        {
            return Vector2.zero;
        }

        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            return Vector2.zero;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
        /// <summary>
        /// Does nothing in this stub. In TextMeshPro, it copies the parts of textInfo's mesh info
        /// picked by the flags (such as Colors32) into the drawn meshes. So colours written into
        /// meshInfo here are only stored.
        /// </summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
        }
    }

    public class TMP_SelectionCaret : MaskableGraphic
    {
    }
}
