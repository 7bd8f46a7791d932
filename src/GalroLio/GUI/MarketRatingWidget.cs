/*
 * Shows a rating as text and as star fill. The value is scaled by the number of stars, rounded to
 * one decimal and capped at 5. A negative result switches the font color and shows the red stars.
 * When effects are requested, the result is compared with the last tracked value to turn on an
 * increase or decrease effect object. OnValidate previews TestValue in the editor.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class MarketRatingWidget : MonoBehaviour
    {
        [SerializeField] private Image[] Stars;
        [SerializeField] private TMP_Text RatingText;
        [SerializeField] private GameObject RedStars;
        
        [SerializeField] private Color FontColorNormal;
        [SerializeField] private Color FontColorNegative;

        [Header("Increase/Decrease FX (optional)")]
        [SerializeField] private GameObject _increaseFX;
        [SerializeField] private GameObject _decreaseFX;

        [Range(-1f, 1f)] public float TestValue;
        private float _cachedValue;

        private void OnValidate()
        {
            SetRatingValue(TestValue);
        }

        public void SetRatingValue(float value, bool playFX = true)
        {
            // A value of 0.74 with five stars gives round(37) / 10 = 3.7. Only the upper end is
            // capped; negative values pass through unchanged.
            var normalised = Mathf.Round(value * Stars.Length * 10.0f) / 10.0f;
            var trimmed = Mathf.Clamp(normalised, float.MinValue, 5);
            if (RatingText != null)
            {
                RatingText.text = trimmed.ToString("0.0");
                RatingText.color = (trimmed >= 0) ? FontColorNormal : FontColorNegative;
            }

            for (var i = 0; i < Stars.Length; i++)
            {
                // InverseLerp clamps to 0..1, so at 3.7 stars 0 to 2 are full, star 3 is 0.7 full
                // and star 4 is empty. Any negative value leaves every star empty.
                Stars[i].fillAmount = Mathf.InverseLerp(i, i + 1, trimmed);
            }

            if (RedStars != null)
            {
                RedStars.SetActive(trimmed < 0);
            }

            if (playFX)
            {
                // The tracked value changes only when playFX is true, so calls with effects off,
                // such as clearing, leave the comparison baseline as it was.
                var oldValue = _cachedValue;
                _cachedValue = trimmed;
                if (_cachedValue > oldValue && _increaseFX != null)
                    _increaseFX.SetActive(true);
                else if (_cachedValue < oldValue && _decreaseFX != null)
                    _decreaseFX.SetActive(true);
            }
        }
    }
}
