/*
 * Draws a connection between two logistics widgets as a line image placed between their borders,
 * stretched to their distance and rotated towards the end widget. Initialize stores both widgets
 * and the connection ends, hands itself to the optional options widget with the split value as
 * priority, and lays out the line. UpdateTransform must be called again whenever either widget
 * moves. Button handlers turn options-widget clicks into ConnectionDeleteClicked and
 * ModifyPriority events that carry From and To. Flash fades the line and arrows to transparent. It
 * also marks the line to be raised above its siblings on each relayout until the component is
 * disabled.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Misc)]
    public class LogisticsConnectionLine : MonoBehaviour
    {

        [SerializeField] private RectTransform _rt;

        // holder object for the line graphic, rotated towards b
        [SerializeField] private RectTransform _rtLine;

        [SerializeField] private Material _unidirectionalMaterial;
        [SerializeField] private Material _bidirectionalMaterial;

        [SerializeField] private Image _imageLine;

        [Header("Connection Options Widget")]
        [SerializeField] private RectTransform _rtOptions;
        [SerializeField] private LogisticsConnectionWidget _connectionOptions;

        [Header("Arrow Graphics")]
        [SerializeField] private Image _startArrow;

        [SerializeField] private Image _endArrow;

        public ConnectionEntity From { get; private set; }
        public ConnectionEntity To { get; private set; }
        private LogisticsWidget _startWidget;
        private LogisticsWidget _endWidget;

        private uint _splitValue;

        public event Action<ConnectionEntity, ConnectionEntity> ConnectionDeleteClicked;
        public event Action<ConnectionEntity, ConnectionEntity, int> ModifyPriority;

        /// <summary>
        /// Both widgets must be set before the call ends, because UpdateTransform reads their rect
        /// transforms straight away.
        /// </summary>
        public void Initialize(LogisticsWidget rtStart,
                               LogisticsWidget rtEnd,
                               ConnectionEntity from,
                               ConnectionEntity to,
                               uint splitValue)
        {
            _startWidget = rtStart;
            _endWidget = rtEnd;

            From = from;
            To = to;
            _splitValue = splitValue;

            if (_connectionOptions != null)
            {
                _connectionOptions.Initialize(this);
                _connectionOptions.Priority = splitValue;
            }

            UpdateTransform();
        }

        /// <summary>
        /// Set by Flash and cleared in OnDisable. While it is set, each UpdateTransform moves this
        /// line to the last sibling so that it draws over the other lines.
        /// </summary>
        public bool IsOnTop { get; private set; }

        private void OnDisable()
        {
            IsOnTop = false;
        }

        public void UpdateTransform()
        {
            // transform from border of rtStart to border of rtEnd

            var endBorderInA =
                _startWidget.Rt.rect.GetBorderCoordinateInPointDirection(_endWidget.Rt.position,
                                                                         _startWidget.Rt.position,
                                                                         _startWidget.Rt.lossyScale.x);

            // Border points are found in both directions: on the start widget towards the end
            // widget, and on the end widget towards the start widget. The line then runs between
            // the edges and not between the centres.
            var startBorderInB =
                _endWidget.Rt.rect.GetBorderCoordinateInPointDirection(_startWidget.Rt.position,
                                                                       _endWidget.Rt.position,
                                                                       _endWidget.Rt.lossyScale.x);

            // The root is placed halfway between the two border points; for border points (0,0)
            // and (100,0) it sits at (50,0).
            var midpoint = (endBorderInA + startBorderInB) / 2f;

            _rt.position = midpoint;

            var vecAB = startBorderInB - endBorderInA;

            var newSizeDelta = new Vector2();
            // The world-space distance is divided by the lossy scale to get a local width, so a
            // distance of 200 at scale 2 gives a sizeDelta width of 100. The height is kept.
            newSizeDelta.x = vecAB.magnitude / _rt.lossyScale.x;
            newSizeDelta.y = _rtLine.sizeDelta.y;
            _rtLine.sizeDelta = newSizeDelta;

            vecAB.Normalize();

            // Atan2 gives the direction's angle in radians, which is converted to degrees. A
            // direction of (0,1) gives 90, and the line is rotated that far about the z axis.
            var angle = Mathf.Atan2(vecAB.y, vecAB.x);
            angle *= Mathf.Rad2Deg;

            var axis = new Vector3(0, 0, 1);

            _rtLine.rotation = Quaternion.AngleAxis(angle, axis);

            if (_rtOptions != null)
            {
                // Assigning the world rotation keeps the options widget upright whatever angle the
                // line was just given.
                _rtOptions.rotation = Quaternion.identity;
            }

            if (IsOnTop)
            {
                _rt.SetAsLastSibling();
            }
        }

        public void MakeUnidirectional()
        {

            _imageLine.material = _unidirectionalMaterial;
        }

        public void MakeBidirectional()
        {
            // The bidirectional material is optional. Without it an error is logged and the line
            // keeps whatever material it already had.
            if (_bidirectionalMaterial == null)
            {
                Debug.LogError("This line has no bidirectional material, hence it cannot be a bidirectional line.");
                return;
            }

            _imageLine.material = _bidirectionalMaterial;
        }

        public void OnDeleteClicked()
        {
            ConnectionDeleteClicked?.Invoke(From, To);
        }

        public void OnPriorityIncreased()
        {
            // Raising priority sends -1 and lowering it sends +1, so a smaller number means a
            // higher priority. This matches the options widget, which gives values below 5 the
            // high colour.
            ModifyPriority?.Invoke(From, To, -1);
        }

        public void OnPriorityDecreased()
        {
            ModifyPriority?.Invoke(From, To, 1);
        }

        #region Flash

        /// <summary>
        /// Length of the fade in seconds, shared by the line and both arrows.
        /// </summary>
        private const float FLASH_DURATION = 1f;

        public bool IsFlashing { get; private set; }

        // onComplete gives the consumer the option to do something after the flash has been completed.
        public void Flash(Action onComplete = null)
        {
            IsOnTop = true;

            // The fade target is the line's current colour with alpha zero. Both arrows fade to
            // this same colour, including its RGB.
            var targetColor = _imageLine.color;
            targetColor.a = 0f;

            if (_startArrow != null)
            {
                // SetUpdate(true) runs the tween on unscaled time, so the fade still plays when
                // the time scale is zero.
                _startArrow.DOColor(targetColor, FLASH_DURATION).SetUpdate(true);
            }

            if (_endArrow != null)
            {
                _endArrow.DOColor(targetColor, FLASH_DURATION).SetUpdate(true);
            }

            IsFlashing = true;
            // Only the line tween's completion clears IsFlashing and runs onComplete. The arrow
            // tweens have the same duration.
            _imageLine.DOColor(targetColor, FLASH_DURATION)
                      .OnComplete(() =>
                       {
                           IsFlashing = false;
                           onComplete?.Invoke();
                       })
                      .SetUpdate(true);
        }

        #endregion

    }
}
