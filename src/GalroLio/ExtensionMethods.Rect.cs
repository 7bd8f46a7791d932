using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// The extension methods on rects.
    /// </summary>
    public static partial class ExtensionMethods
    {
        /// <summary>
        /// The point where the line from the rect's centre towards point leaves the rect. The rect is
        /// in local units around pivot (its world position) and is scaled by scale; for a 100 x 50
        /// rect at (0, 0) with scale 1, a point at (200, 0) gives (50, 0); z is the pivot's.
        /// </summary>
        public static Vector3 GetBorderCoordinateInPointDirection(this Rect rect, Vector3 point, Vector3 pivot, float scale)
        {
            Vector2 center = (Vector2)pivot + rect.center * scale;
            Vector2 direction = (Vector2)point - center;

            float halfWidth = rect.width * 0.5f * scale;
            float halfHeight = rect.height * 0.5f * scale;

            float factorX = direction.x != 0f ? halfWidth / Mathf.Abs(direction.x) : float.PositiveInfinity;
            float factorY = direction.y != 0f ? halfHeight / Mathf.Abs(direction.y) : float.PositiveInfinity;
            float factor = Mathf.Min(factorX, factorY);

            // A point on the centre has no direction: the centre is returned.
            if (float.IsInfinity(factor))
            {
                factor = 0f;
            }

            Vector2 border = center + direction * factor;
            return new Vector3(border.x, border.y, pivot.z);
        }
    }
}
