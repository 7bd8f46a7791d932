// Stand-in for Unity's UnityEngine.UI.Image and RawImage: values are kept; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private int m_FillOrigin;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite != value)
                {
                    m_Sprite = value;
                    SetAllDirty();
                }
            }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (m_FillAmount != clamped)
                {
                    m_FillAmount = clamped;
                    SetVerticesDirty();
                }
            }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set
            {
                if (m_FillOrigin != value)
                {
                    m_FillOrigin = value;
                    SetVerticesDirty();
                }
            }
        }

        // Layout does nothing: no preferred size.
        public virtual float preferredWidth => 0f;

        public virtual float preferredHeight => 0f;

        /// <summary>
        /// Without a sprite this gives null, while Unity falls back to the material's texture or a
        /// white texture.
        /// </summary>
        public override Texture mainTexture => m_Sprite != null ? m_Sprite.texture : null;
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture != value)
                {
                    m_Texture = value;
                    SetVerticesDirty();
                    SetMaterialDirty();
                }
            }
        }

        /// <summary>
        /// A null texture stays null here, where Unity falls back to the material's texture or a
        /// white texture.
        /// </summary>
        public override Texture mainTexture => m_Texture;

        public override void SetNativeSize()
        {
            if (m_Texture != null)
            {
                RectTransform rt = rectTransform;
                rt.anchorMax = rt.anchorMin;
                rt.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
            }
        }
    }
}
