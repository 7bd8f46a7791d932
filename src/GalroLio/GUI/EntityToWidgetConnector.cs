using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The line from a world widget to the screen position of the entity it belongs to.
    /// </summary>
    public class EntityToWidgetConnector : MonoBehaviour
    {
        // holder of the line graphic: pivot in its middle, rotated towards the entity
        [SerializeField] private RectTransform _rtLine = default;

        /// <summary>
        /// Spans the line from the widget's position to the entity's screen position.
        /// </summary>
        public void UpdateLine(RectTransform widget, Vector2 entityScreenPosition)
        {
            Vector2 start = widget.position;
            Vector2 vec = entityScreenPosition - start;

            _rtLine.position = start + vec / 2f;

            Vector2 size = _rtLine.sizeDelta;
            // sizeDelta is in local units, so the screen length is divided by the scale.
            size.x = vec.magnitude / _rtLine.lossyScale.x;
            _rtLine.sizeDelta = size;

            float angle = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;
            _rtLine.rotation = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
        }
    }
}
