/*
 * Drives one bar of a market graph. SetValue sets the bar's vertical scale, its color and a value
 * text, either at once or as a half-second DOTween animation, and SetLabel sets the caption.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class MarketGraphBar : MonoBehaviour
    {
        [SerializeField] private RectTransform _barShape;
        [SerializeField] private Image _bar;
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] private TextMeshProUGUI _valueLabel;

        private const float ANIMATION_DURATION = 0.5f;

        public void SetLabel(string label)
        {
            _label.text = label;
        }

        public void SetValue(float value, string labelValue, Color color, bool instant = false)
        {
            // Killing running tweens first stops an earlier animation from overriding the new
            // value.
            _barShape.DOKill();
            _bar.DOKill();
            if (!instant)
            {
                _barShape.DOScaleY(value, ANIMATION_DURATION);
                _bar.DOColor(color, ANIMATION_DURATION);
            }
            else
            {
                _barShape.localScale = new Vector3(1, value, 1);
                _bar.color = color;
            }

            _valueLabel.text = labelValue;
        }
    }
}
