// Stand-in for Unity's UI module types in namespace UnityEngine: Canvas, CanvasGroup, RectTransformUtility.
// Nothing is drawn; a canvas is a screen space overlay, whose world units are the screen's pixels.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        private float m_ScaleFactor = 1f;

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = value; }
        }

        // A root canvas has no canvas above it.
        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    if (t.GetComponent<Canvas>() != null)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }

    public static class RectTransformUtility
    {
        // The screen point in the rect's plane (as on an overlay canvas, whatever the camera), in its local space or
        // in the world.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam,
            out Vector2 localPoint)
        {
            Vector3 worldPoint;
            ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint);
            localPoint = rect.InverseTransformPoint(worldPoint);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam,
            out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}
