/*
 * Plays the news-room result screen for a finished challenge. ShowResults is the entry point. It
 * works out each tier bar's fill target and the trophy materials, then calls Reset to hide
 * everything, and fades in the title block and the description on staggered DOTween delays. Only
 * on success does the end of the description fade start a chain of three tier bars. Each bar fills
 * in turn, reveals its trophies and then starts the next bar. The three _tierNProgress fields
 * carry the fill targets from ShowResults to those delayed callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using AdvancedCoroutines;
using TMPro;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public class NewsRoomScreen_Challenge : MonoBehaviour
    {
        #region SERIALIZE_FIELDS
        [Header("ConclusionTexts")]
        [SerializeField] private TMP_Text _title;
        [SerializeField] private TMP_Text _name;
        [SerializeField] private Image _nameBG;
        [SerializeField] private TMP_Text _description;

        [Header("Misc")]

        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private Image _trophyIcon;
        [SerializeField] private Sprite _trophySprite;
        [SerializeField] private Sprite _sobbingSprite;

        [Header("MetricBars")]
        [SerializeField] private Image _metricsBG;
        [SerializeField] private ProgressBar _tier1Bar;
        [SerializeField] private ProgressBar _tier2Bar;
        [SerializeField] private ProgressBar _tier3Bar;

        [SerializeField] private Image[] _tier1Trophies;
        [SerializeField] private Image[] _tier2Trophies;
        [SerializeField] private Image[] _tier3Trophies;
        /// <summary>
        /// Fill targets for the three tier bars, set in ShowResults and read by the bar callbacks
        /// when they run, not when they are created.
        /// </summary>
        float _tier1Progress;
        float _tier2Progress;
        float _tier3Progress;

        [Header("UI Resources")]
        [SerializeField] private UITheme _theme;
        [SerializeField] private Material _screenmaterialNormal, _screenmaterialTinted;

        [Header("Colored Backgroud")]
        [SerializeField] private Image _background;
        [SerializeField] private Color _normalBackgroundColor;
        [SerializeField] private Color _failureBackgroundColor;
        #endregion

        #region CONSTANTS
        /// <summary>
        /// Seconds each tier bar takes to fill, so later tiers animate more slowly: 1, 2 and 3.
        /// </summary>
        private const float TIER1_DURATION = 1f;
        private const float TIER2_DURATION = 2f;
        private const float TIER3_DURATION = 3f;
        #endregion

        #region PUBLIC_VOIDS
        public void ShowResults(LevelData pChallengeData, engineflats.ProgressState pProgressState)
        {
            bool bSuccess = (pProgressState.CurrentState == engineflats.ChallengeState.Success);
            
            _background.color = bSuccess ? _normalBackgroundColor : _failureBackgroundColor;

            // A positive metric Direction switches the whole screen to reverse mode, where bars 2
            // and 3 are offset and a trophy counts as earned whenever its adjusted progress is
            // above zero.
            bool reverse = pChallengeData.Metrics.Direction > 0;
            string tierunit = pChallengeData.Metrics.Unit;

            _tier1Progress = pProgressState.CurrentProgress;
            _tier2Progress = pProgressState.CurrentProgress;
            _tier3Progress = pProgressState.CurrentProgress;
            // Tier gaps measured from the first tier; in reverse mode they shift the current
            // progress for bars 2 and 3.
            float dif1 = pProgressState.Tiers(1) - pProgressState.Tiers(0);
            float dif2 = pProgressState.Tiers(2) - pProgressState.Tiers(0);

            // A label turns white once the progress has reached that tier's threshold, and dark
            // otherwise; reverse mode recomputes bars 2 and 3 below.
            _tier1Bar.SetLabelColor(pProgressState.CurrentProgress >= pProgressState.Tiers(0) ? _theme.White : _theme.Dark);
            _tier2Bar.SetLabelColor(pProgressState.CurrentProgress >= pProgressState.Tiers(1) ? _theme.White : _theme.Dark);
            _tier3Bar.SetLabelColor( pProgressState.CurrentProgress >= pProgressState.Tiers(2) ? _theme.White : _theme.Dark);
            if (reverse)
            {
                // Example in reverse mode: tiers 10, 6 and 2 give dif1 = -4 and dif2 = -8, so a
                // progress of 5 fills bars to 5, 1 and -3, and only the third tier's trophies are
                // tinted.
                _tier1Progress = pProgressState.CurrentProgress;
                _tier2Progress = pProgressState.CurrentProgress + dif1;
                _tier3Progress = pProgressState.CurrentProgress + dif2;

                _tier1Bar.SetLabelColor(pProgressState.CurrentProgress >= pProgressState.Tiers(0) ? _theme.White : _theme.Dark);
                _tier2Bar.SetLabelColor((pProgressState.CurrentProgress + dif1) >= pProgressState.Tiers(1) ? _theme.White : _theme.Dark);
                _tier3Bar.SetLabelColor((pProgressState.CurrentProgress + dif2) >= pProgressState.Tiers(2) ? _theme.White : _theme.Dark);
            }


            // Trophy materials are chosen here while the trophies are still hidden. ShowTierBar
            // applies the same rule again when it reveals them.
            for (int i = 0; i < _tier1Trophies.Length; i++)
            {
                _tier1Trophies[i].material = ((!reverse && pProgressState.CurrentProgress >= pProgressState.Tiers(0)) || (reverse && pProgressState.CurrentProgress > 0f)) ? _screenmaterialNormal : _screenmaterialTinted;
            }
            for (int i = 0; i < _tier2Trophies.Length; i++)
            {
                _tier2Trophies[i].material = ((!reverse && pProgressState.CurrentProgress >= pProgressState.Tiers(1)) || (reverse && (pProgressState.CurrentProgress + dif1) > 0f)) ? _screenmaterialNormal : _screenmaterialTinted;
            }
            for (int i = 0; i < _tier3Trophies.Length; i++)
            {
                _tier3Trophies[i].material = ((!reverse && pProgressState.CurrentProgress >= pProgressState.Tiers(2)) || (reverse && (pProgressState.CurrentProgress + dif2) > 0f)) ? _screenmaterialNormal : _screenmaterialTinted;
            }

            // The callbacks are built in reverse order so that each can hand the next one on: bar
            // 1, then bar 2, then bar 3, and a null callback ends the chain.
            Action barsCallback3 = () => { ShowTierBar(_tier3Bar, pProgressState.Tiers(2), _tier3Progress, TIER3_DURATION, $"{pProgressState.Tiers(2)} {tierunit}", _tier3Trophies, reverse, null); };
            Action barsCallback2 = () => { ShowTierBar(_tier2Bar, pProgressState.Tiers(1), _tier2Progress, TIER2_DURATION, $"{pProgressState.Tiers(1)} {tierunit}", _tier2Trophies, reverse, barsCallback3); };
            Action callback = () =>
            {
                // Dims the metrics backdrop to 20% alpha before the first bar fills.
                _metricsBG.DOFade(0.2f, 0.4f);
                ShowTierBar(_tier1Bar, pProgressState.Tiers(0), _tier1Progress, TIER1_DURATION, $"{pProgressState.Tiers(0)} {tierunit}", _tier1Trophies, reverse, barsCallback2);
            };

            // Reset must run before the fades start, because it zeroes every alpha that the tweens
            // below fade back up.
            Reset();
            _canvasGroup.DOFade(1, 1f);
            ShowTitle(bSuccess ? Localizer.Instance["NR_ChallengeComplete"] : Localizer.Instance["NR_ChallengeFailed"], pChallengeData.Title, bSuccess ? _trophySprite : _sobbingSprite);
            // Success text is formatted with the progress in bold, or with Tiers[0] minus the
            // progress when Direction is positive. On failure, the Bankruptcy state picks
            // BankruptcyText and every other failure picks FailureText, and no bar chain starts.
            ShowDescription(bSuccess ? string.Format(pChallengeData.SuccessText, pChallengeData.Metrics.Direction <= 0 ? ("<b>" + pProgressState.CurrentProgress + "</b>") : ("<b>" + (pChallengeData.Metrics.Tiers[0] - pProgressState.CurrentProgress) + "</b>")) : ((pProgressState.CurrentState != engineflats.ChallengeState.Bankruptcy) ? pChallengeData.FailureText : pChallengeData.BankruptcyText), bSuccess ? callback : null);
        }

        /// <summary>
        /// Hides the screen by zeroing the alpha of the canvas group and of each graphic while
        /// keeping their RGB. It also deactivates all bars and trophies, so they stay hidden until
        /// ShowTierBar turns them on.
        /// </summary>
        public void Reset()
        {
            _canvasGroup.alpha = 0;
            _title.color = new Color(_title.color.r, _title.color.g, _title.color.b, 0);
            _name.color = new Color(_name.color.r, _name.color.g, _name.color.b, 0);
            _nameBG.color = new Color(_nameBG.color.r, _nameBG.color.g, _nameBG.color.b, 0);
            _description.color = new Color(_description.color.r, _description.color.g, _description.color.b, 0);
            _trophyIcon.color = new Color(_trophyIcon.color.r, _trophyIcon.color.g, _trophyIcon.color.b, 0);
            _metricsBG.color = new Color(_metricsBG.color.r, _metricsBG.color.g, _metricsBG.color.b, 0);

            _tier1Bar.gameObject.SetActive(false);
            _tier2Bar.gameObject.SetActive(false);
            _tier3Bar.gameObject.SetActive(false);

            for(int i = 0; i < _tier1Trophies.Length; i++)
            {
                _tier1Trophies[i].gameObject.SetActive(false);
            }
            for(int i = 0; i < _tier2Trophies.Length; i++)
            {
                _tier2Trophies[i].gameObject.SetActive(false);
            }
            for(int i = 0; i < _tier3Trophies.Length; i++)
            {
                _tier3Trophies[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reveals the icon, then the title, then the name over staggered delays of 1.5 s, 1.8 s
        /// and 2 s. Each of the icon, title and name background starts at 75% scale and springs to
        /// full size with an elastic ease.
        /// </summary>
        public void ShowTitle(string text, string pName, Sprite icon)
        {
            _title.text = text;
            _name.text = pName;
            _trophyIcon.sprite = icon;
            _trophyIcon.DOFade( 1, 0.6f).SetDelay(1.5f);
            RectTransform tray = _trophyIcon.GetComponent<RectTransform>();
            tray.localScale = Vector3.one * 0.75f;
            tray.DOScale(Vector3.one, 1).SetDelay(1.5f).SetEase(Ease.OutElastic);

            _title.DOFade( 1, 1f).SetDelay(1.8f);
            RectTransform tt1 = _title.GetComponent<RectTransform>();
            tt1.localScale = Vector3.one * 0.75f;
            tt1.DOScale(Vector3.one, 1).SetDelay(1.8f).SetEase(Ease.OutElastic);

            _nameBG.DOFade( 1, 1f).SetDelay(2f);
            _name.DOFade( 1, 1f).SetDelay(2f);
            RectTransform tt2 = _nameBG.GetComponent<RectTransform>();
            tt2.localScale = Vector3.one * 0.75f;
            tt2.DOScale(Vector3.one, 1).SetDelay(2f).SetEase(Ease.OutElastic);
        }

        /// <summary>
        /// Sets the text and fades it in after 2.5 s. onComplete fires when the fade ends, about
        /// 3.5 s after the call, and may be null.
        /// </summary>
        public void ShowDescription(string description, Action onComplete)
        {
            _description.text = description;
            _description.DOFade(1, 1f).SetDelay(2.5f).OnComplete(() => { onComplete?.Invoke(); });
        }

        /// <summary>
        /// Sets the label and starts the bar empty, then tweens a local value from 0 to
        /// reachedMetric over fillUpDuration and redraws the bar at each step. When the tween
        /// completes it shows the trophies with the earned or tinted material and invokes
        /// callAfterFinished, if there is one.
        /// </summary>
        public void ShowTierBar(ProgressBar bar, float maxMetric, float reachedMetric, float fillUpDuration, string tierText, Image[] trophies, bool isReverseMetric, Action callAfterFinished)
        {
            bar.SetLabel(tierText);
            bar.SetProgress(0, maxMetric, showIndicatorLabel: true);
            bar.gameObject.SetActive(true);

            float progress = 0;
            DOTween.To(() => progress, x => { progress = x; bar.SetProgress(progress, maxMetric, showIndicatorLabel: true); }, reachedMetric, fillUpDuration).SetEase(Ease.OutSine).OnComplete(
                () => 
                {
                    for(int i = 0; i < trophies.Length; i++)
                    {
                        trophies[i].gameObject.SetActive(true);
                        // Same rule as in ShowResults: outside reverse mode the bar must reach
                        // maxMetric, and in reverse mode any value above zero counts.
                        trophies[i].material = ((!isReverseMetric && reachedMetric >= maxMetric) || (isReverseMetric && reachedMetric > 0f)) ? _screenmaterialNormal : _screenmaterialTinted;
                    }
                    callAfterFinished?.Invoke(); 
                }
            );
        }
        #endregion
    }
}
