using DG.Tweening;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// GUI for the Time display
    /// </summary>
    public class TimeDisplay : MonoBehaviour
    {
        /// <summary>
        /// Text area for the date display
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI _textDate;

        /// <summary>
        /// Text are for the weekday display
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI _textWeekday;

        /// <summary>
        /// radial fill element to display the current day progress
        /// </summary>
        [SerializeField]
        private Image _fillDay;

        /// <summary>
        /// radial fill element to display the current week's progress
        /// </summary>
        [SerializeField]
        private Image _fillWeek;

        /// <summary>
        /// element to trigger post animation
        /// </summary>
        [SerializeField]
        private Image _dayFX = null;

        /// <summary>
        /// animation curve for the fading of the flash effect
        /// </summary>
        [SerializeField]
        private AnimationCurve _dayFXFadeAnim = null;

        /// <summary>
        /// Update GUI with the information of the current day passed
        /// </summary>
        /// <param name="dayTime">Value between 0 and 1 representing how far inside the day we are</param>
        public void SetDayTime(float dayTime)
        {
            // dayTime runs from 0 to 1 and maps directly to the radial fill.
            _fillDay.fillAmount = dayTime;
        }

        /// <summary>
        /// Update GUI with the state information of the global game time
        /// </summary>
        /// <param name="day">index of the current day</param>
        /// <param name="pFirstDayChangeAfterCreation">true when changing day after level load.</param>
        public void SetDay(uint day, bool pFirstDayChangeAfterCreation)
        {
            _textDate.text = day.ToDateString();
            _textWeekday.text = day.ToDayOfTheWeek();

            // The week fill is never empty: day 0 gives 1/7, day 6 gives 7/7, day 7 gives 1/7
            // again.
            _fillWeek.fillAmount = (1 + (day % 7)) / 7f;
            _fillDay.fillAmount = 0f;

            // FX
            _dayFX.transform.DOKill(false);
            _dayFX.DOKill(false);

            _dayFX.color = new Color(1, 1, 1, 0);
            _dayFX.transform.localScale = Vector3.one * 0.75f;

            // The flash is skipped for the first day set after creation, so loading a level does
            // not play it.
            if (!pFirstDayChangeAfterCreation)
            {
                _dayFX.transform.DOScale(1.8f, 1.25f);
                _dayFX.DOFade(0.75f, 1f).SetEase(_dayFXFadeAnim);
            }

        }
    }
}
