// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: values are kept; nothing is drawn, so the
// dirty marks do nothing and the mesh is never built.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // As Unity's: an object that carries a Graphic gets a RectTransform.
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (!m_Color.Equals(value))
                {
                    m_Color = value;
                    SetVerticesDirty();
                }
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set
            {
                if (m_Material != value)
                {
                    m_Material = value;
                    SetMaterialDirty();
                }
            }
        }

        public virtual Texture mainTexture => null;

        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetNativeSize()
        {
        }

        public virtual void SetAllDirty()
        {
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetVerticesDirty()
        {
        }

        public virtual void SetMaterialDirty()
        {
        }

        // Unity calls this when it rebuilds the canvas; the stand-in draws nothing, so it is never called.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            SetVerticesDirty();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
