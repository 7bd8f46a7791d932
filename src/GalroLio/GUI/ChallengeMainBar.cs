/*
 * Drives the challenge's main progress bar: three trophy markers at fixed tier anchors, three tier
 * labels, and a filled Image. Initialize must run first. It measures the bar, creates one trophy
 * per tier anchor and forwards the flyout toggle's changes through FlyoutToggled. UpdateMainBar
 * lights each marker against its tier, then maps the progress onto the bar, using each marker's
 * position as a waypoint. It handles normal metrics and reversed ones separately.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace GalroLio.GUI
{
    public class ChallengeMainBar : MonoBehaviour
    {
       [SerializeField] private ChallengeTrophyItem _challangeTierItemPrefab;
       [SerializeField] private Image _mainBarProgressBar;
       [SerializeField] private GUIToggle_Flyout _toggleFlyout;

       [Header("Texts")]
       [SerializeField] private TMP_Text _mainBarText_T1;
       [SerializeField] private TMP_Text _mainBarText_T2;
       [SerializeField] private TMP_Text _mainBarText_T3;

       [Header("Positions")]
       [SerializeField] private RectTransform _mainBarPos_T1;
       [SerializeField] private RectTransform _mainBarPos_T2;
       [SerializeField] private RectTransform _mainBarPos_T3;     
       
       /// <summary>
       /// Starts with an empty handler, so invoking it needs no null check.
       /// </summary>
       public event Action<bool, GUIToggle.ToggleReason> FlyoutToggled = (a,b) => {};       
       
       private ChallengeTrophyItem _mainBarItemTier1;
       private ChallengeTrophyItem _mainBarItemTier2;
       private ChallengeTrophyItem _mainBarItemTier3;
       /// <summary>
       /// Bar width and right offset, captured once in Initialize. A later resize is not picked up.
       /// </summary>
       private float _barLength;
       private float _barRightSpace;

       public void Initialize()
       {
            // Throughout UpdateMainBar, _barLength plus a marker's anchoredPosition.x is treated
            // as that marker's distance along the bar.
            _barLength = _mainBarProgressBar.rectTransform.rect.width;
            _barRightSpace = _mainBarProgressBar.rectTransform.offsetMax.x;

            // Each trophy is parented to its tier anchor, reset to the anchor's origin at unit
            // scale, and starts unlit.
            _mainBarItemTier1 = Instantiate(_challangeTierItemPrefab, _mainBarPos_T1);
            _mainBarItemTier1.transform.localPosition = Vector3.zero;
            _mainBarItemTier1.transform.localScale = Vector3.one;
            _mainBarItemTier1.SetState(false);
            
            _mainBarItemTier2 = Instantiate(_challangeTierItemPrefab, _mainBarPos_T2);
            _mainBarItemTier2.transform.localPosition = Vector3.zero;
            _mainBarItemTier2.transform.localScale = Vector3.one;
            _mainBarItemTier2.SetState(false);
            
            _mainBarItemTier3 = Instantiate(_challangeTierItemPrefab, _mainBarPos_T3);
            _mainBarItemTier3.transform.localPosition = Vector3.zero;
            _mainBarItemTier3.transform.localScale = Vector3.one;
            _mainBarItemTier3.SetState(false);

            // Re-raises the toggle's changes to this bar's subscribers.
            _toggleFlyout.onValueChanged.AddListener((bool toggled, GUIToggle.ToggleReason reason) =>
            {
                FlyoutToggled(toggled, reason);
            });
       }
       
       /// <summary>
       /// Expects at least three strings, in tier order; index 0 labels tier 1.
       /// </summary>
       public void SetTierLabels(string[] tierLabelStrings)
       {          
            _mainBarText_T1.text = tierLabelStrings[0];
            _mainBarText_T2.text = tierLabelStrings[1];
            _mainBarText_T3.text = tierLabelStrings[2];              
       }

        public void UpdateMainBar(global::engineflats.ProgressState progress, bool reverse)
        {            
            // The gaps from tier 1 to tiers 2 and 3, used only for the reversed marker states.
            float progressBetweenTier1and2 = progress.Tiers(1) - progress.Tiers(0);
            float progressBetweenTier1and3 = progress.Tiers(2) - progress.Tiers(0);
                        
            if (reverse == true)
            {
                // Reversed: tier 1 lights above 0, and tier 2 lights once the current value
                // exceeds Tiers(0) - Tiers(1). For example, tiers 60 and 40 light tier 2 above 20.
                _mainBarItemTier1.SetState(progress.CurrentProgress > 0);
                _mainBarItemTier2.SetState((progress.CurrentProgress + progressBetweenTier1and2) > 0);
                _mainBarItemTier3.SetState((progress.CurrentProgress + progressBetweenTier1and3) > 0);
            }
            else
            {
                // Normal: a marker lights once the current value reaches its tier threshold.
                _mainBarItemTier1.SetState(progress.CurrentProgress >= progress.Tiers(0));
                _mainBarItemTier2.SetState(progress.CurrentProgress >= progress.Tiers(1));
                _mainBarItemTier3.SetState(progress.CurrentProgress >= progress.Tiers(2));
            }
                       
            // Every branch goes through Mathf.InverseLerp, which clamps, so the fill stays within
            // 0 to 1.
            float barFillValue = 0.0f;

            //reversed metrics this is handling inverted metrics like throughput time or current throughput time
            if (reverse == true)
            {               
                // Measures the current value from the tier-1 threshold. The result is compared
                // against the tiers, checking the tier-3 band first.
                float tierProgress = progress.Tiers(0) - progress.CurrentProgress;

                //Handle value between Star 3 (0%) & Star 2 (0%)
                if (tierProgress < progress.Tiers(2))
                {
                    // Fills from marker 3 toward the full bar, less the right offset, as
                    // tierProgress falls toward 0.
                    float progressBetweenThreshhold = 1 - Mathf.InverseLerp(0, progress.Tiers(2), tierProgress);       
                    float sizeAccordingToThreshhold = (_barLength + _mainBarPos_T3.anchoredPosition.x) - _barRightSpace;                                 
                    float sizeAccordingToProgress = _barLength - sizeAccordingToThreshhold;
                                                            
                    barFillValue = Mathf.InverseLerp(0, _barLength, sizeAccordingToThreshhold + (sizeAccordingToProgress * progressBetweenThreshhold));
                }
                //Handle value between Star 2 (0%) & Star 1 (0%)
                else if (tierProgress < progress.Tiers(1))
                {
                    // Interpolates between marker 2 and marker 3. For example, with tiers 60, 40
                    // and 20 and a current value of 30, tierProgress is 30 and p = 1 - (30 - 20) /
                    // (40 - 20) = 0.5, so the fill edge sits halfway between the two markers.
                    float progressBetweenThreshhold = 1 - Mathf.InverseLerp(progress.Tiers(2), progress.Tiers(1), tierProgress);
                    float sizeAccordingToThreshhold = (_barLength + _mainBarPos_T2.anchoredPosition.x) - _barRightSpace;
                    float sizeAccordingToProgress = (_barLength + _mainBarPos_T3.anchoredPosition.x) - sizeAccordingToThreshhold - _barRightSpace;

                    barFillValue = Mathf.InverseLerp(0, _barLength, sizeAccordingToThreshhold + (sizeAccordingToProgress * progressBetweenThreshhold));                  
                }
                //Handle value between Star 1 (0%) & Star 1 (100%)
                else if (tierProgress < progress.Tiers(0))
                {
                    // Interpolates between marker 1 and marker 2 while tierProgress lies between
                    // Tiers(1) and Tiers(0).
                    float progressBetweenThreshhold = 1 - Mathf.InverseLerp(progress.Tiers(1), progress.Tiers(0), tierProgress);
                    float sizeAccordingToThreshhold = (_barLength + _mainBarPos_T1.anchoredPosition.x) - _barRightSpace;
                    float sizeAccordingToProgress = (_barLength + _mainBarPos_T2.anchoredPosition.x) - sizeAccordingToThreshhold - _barRightSpace;
                    barFillValue = Mathf.InverseLerp(0, _barLength, sizeAccordingToThreshhold + (sizeAccordingToProgress * progressBetweenThreshhold));
                }
                //Star 1 (100%) Reached
                else
                {
                    // At or past Tiers(0), the fill stops at marker 1. Unlike the other reversed
                    // branches, the right offset is not subtracted here.
                    barFillValue = Mathf.InverseLerp(0, _barLength, _barLength + _mainBarPos_T1.anchoredPosition.x);
                }                                    
            }
            else
            {
                //Handle value between Star 1 (0%) & Star 1 (100%)
                if (progress.CurrentProgress < progress.Tiers(0))
                {
                    // Scales from empty to marker 1. For example, with _barLength 400, marker x of
                    // -300, Tiers(0) 10 and current 5, the size is 100 * 0.5 = 50, giving a fill
                    // of 0.125.
                    float progressBetweenThreshhold = Mathf.InverseLerp(0, progress.Tiers(0), progress.CurrentProgress);
                    float sizeAccordingToThreshhold = (_barLength + _mainBarPos_T1.anchoredPosition.x);

                    barFillValue = Mathf.InverseLerp(0, _barLength, sizeAccordingToThreshhold * progressBetweenThreshhold);
                }
                //Handle value between Star 2 (0%) & Star 1 (0%)
                else if (progress.CurrentProgress < progress.Tiers(1))
                {
                    // Scales from empty to marker 2 by current / Tiers(1), not from marker 1.
                    float progressBetweenThreshhold = Mathf.InverseLerp(0, progress.Tiers(1), progress.CurrentProgress);
                    float sizeAccordingToThreshhold = (_barLength + _mainBarPos_T2.anchoredPosition.x);
                    
                    barFillValue = Mathf.InverseLerp(0, _barLength, sizeAccordingToThreshhold * progressBetweenThreshhold);
                }
                //Handle value between Star 3 (0%) & Star 2 (0%)
                else if (progress.CurrentProgress < progress.Tiers(2))
                {
                    // Scales from empty to marker 3 by current / Tiers(2).
                    float progressBetweenThreshhold = Mathf.InverseLerp(0, progress.Tiers(2), progress.CurrentProgress);
                    float sizeAccordingToThreshhold = (_barLength + _mainBarPos_T3.anchoredPosition.x);
                   
                    barFillValue = Mathf.InverseLerp(0, _barLength, sizeAccordingToThreshhold * progressBetweenThreshhold);
                }
                //Handle value between Star 3 (0%) & Star 3 (100%)
                else if (progress.CurrentProgress < progress.Tiers(2) + (progress.Tiers(2) * 0.1f))
                {
                    // Past tier 3, the bar fills toward 100% over a 10% overshoot. For example,
                    // with Tiers(2) at 100 and current 105, the fill is 105 / 110, about 0.95.
                    float progressBetweenThreshhold = Mathf.InverseLerp(0, progress.Tiers(2) + (progress.Tiers(2) * 0.1f), progress.CurrentProgress);
                    barFillValue = Mathf.InverseLerp(0, _barLength, _barLength * progressBetweenThreshhold);
                }
                //Star 3 (100%) Reached
                else
                {
                    barFillValue = 1;
                }
            }            
          
            // Only the image's fill amount changes. The bar's rect stays as it is.
            _mainBarProgressBar.fillAmount = barFillValue;
        }

        /// <summary>
        /// Sets the flyout toggle from code; ChallengePanel uses this when Cancel closes the
        /// details.
        /// </summary>
        public void SetFlyoutToggleState(bool state)
        {
            _toggleFlyout.isOn = state;
        }
    }
}
