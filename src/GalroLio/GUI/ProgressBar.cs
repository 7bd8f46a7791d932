using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// A filled bar with a label, a progress text on the bar and an indicator label for the
    /// current value. Clicking the bar reports where it was clicked.
    /// </summary>
    public class ProgressBar : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// A filled image; its fill amount is the progress.
        /// </summary>
        [SerializeField] private Image _fill;
        [SerializeField] private TMP_Text _label;
        [SerializeField] private TMP_Text _progressText;
        [SerializeField] private TMP_Text _indicatorLabel;

        /// <summary>
        /// Raised on a click on the bar with the clicked position, 0 at the left end and 1 at the
        /// right end.
        /// </summary>
        public event Action<float> buttonClickDelegate;

        /// <summary>
        /// Progress from 0 to 1.
        /// </summary>
        public void SetProgress(float progress)
        {
            SetFill(progress);
        }

        /// <summary>
        /// The bar is filled by progress / maxProgress; with showIndicatorLabel the indicator
        /// label shows the progress value, otherwise it is hidden.
        /// </summary>
        public void SetProgress(float progress, float maxProgress, bool showIndicatorLabel = false)
        {
            SetFill(GetFraction(progress, maxProgress));

            if (_indicatorLabel != null)
            {
                _indicatorLabel.gameObject.SetActive(showIndicatorLabel);
                if (showIndicatorLabel)
                {
                    _indicatorLabel.text = Mathf.RoundToInt(progress).ToString();
                }
            }
        }

        /// <summary>
        /// Time in seconds: the bar is filled by time / duration and the progress text shows both
        /// as minutes and seconds.
        /// </summary>
        public void SetTime(float time, float duration)
        {
            SetFill(GetFraction(time, duration));
            SetProgressText(string.Format("{0} / {1}", FormatTime(time), FormatTime(duration)));
        }

        /// <summary>
        /// The bar is filled by count / maxCount and the progress text shows "count/maxCount".
        /// </summary>
        public void SetCounter(int count, int maxCount)
        {
            SetFill(GetFraction(count, maxCount));
            SetProgressText(string.Format("{0}/{1}", count, maxCount));
        }

        public void SetLabel(string label)
        {
            if (_label != null)
            {
                _label.text = label;
            }
        }

        public void SetLabelColor(Color color)
        {
            if (_label != null)
            {
                _label.color = color;
            }
        }

        /// <summary>
        /// Replaces the text on the bar, such as the one written by SetTime or SetCounter.
        /// </summary>
        public void SetProgressText(string text)
        {
            if (_progressText != null)
            {
                _progressText.text = text;
            }
        }

        public void SetProgressFillColor(Color color)
        {
            if (_fill != null)
            {
                _fill.color = color;
            }
        }

        /// <summary>
        /// Colours the progress text and the indicator label; the label has SetLabelColor.
        /// </summary>
        public void SetTextColor(Color color)
        {
            if (_progressText != null)
            {
                _progressText.color = color;
            }

            if (_indicatorLabel != null)
            {
                _indicatorLabel.color = color;
            }
        }

        public void SetTextAlignment(TextAlignmentOptions alignment)
        {
            if (_progressText != null)
            {
                _progressText.alignment = alignment;
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (buttonClickDelegate == null)
            {
                return;
            }

            RectTransform rectTransform = (RectTransform)transform;
            Vector2 localPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, null, out localPoint))
            {
                Rect rect = rectTransform.rect;
                buttonClickDelegate(Mathf.Clamp01((localPoint.x - rect.xMin) / rect.width));
            }
        }

        private void SetFill(float fraction)
        {
            if (_fill != null)
            {
                _fill.fillAmount = Mathf.Clamp01(fraction);
            }
        }

        /// <summary>
        /// A maximum of zero or less gives an empty bar.
        /// </summary>
        private static float GetFraction(float value, float maxValue)
        {
            return maxValue > 0f ? value / maxValue : 0f;
        }

        private static string FormatTime(float seconds)
        {
            int totalSeconds = Mathf.Max(0, Mathf.FloorToInt(seconds));
            return string.Format("{0}:{1:00}", totalSeconds / 60, totalSeconds % 60);
        }
    }
}
