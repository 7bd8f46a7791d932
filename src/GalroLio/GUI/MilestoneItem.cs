/*
 * Drives the look of one milestone icon. SetState switches between completed, in-progress and
 * locked visuals with DOTween animations, and SetSelectedState recolours the border. SetTooltip
 * stores the tooltip string IDs that TooltipTitle and TooltipBody read back. Clicks on the button
 * raise OnItemClicked with the index given to Initialize.
 */
using GalroLio.GUI;
using JetBrains.Annotations;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class MilestoneItem : MonoBehaviour
    {
        [SerializeField] private Image _border;

        [SerializeField] private Image _tickIcon;
        [SerializeField] private GameObject _lockIcon;
        [SerializeField] private Image _tickBox;
        [SerializeField] private Image _background;
        [SerializeField] private Image _activityIndicator;

        [SerializeField] private GUIButtonSimple _button;
    	[SerializeField] private UITheme _theme;

    	[SerializeField] private TooltipBodyAndTitle _tooltip;

        private MilestoneItemState _currentMilestoneState;

        public string TooltipTitle => _tooltip.TooltipTitleStringID;
        public string TooltipBody => _tooltip.TooltipBodyStringID;

        public delegate void ClickAction([UsedImplicitly] int milestoneIndex);
        public event ClickAction OnItemClicked;
        public enum MilestoneItemState
        {
            completed,
            inProgress,
            locked
        }

        public void Initialize(int milestoneIndex)
        {
            // The lambda captures milestoneIndex, so each item reports the index it was
            // initialized with.
            _button.OnClick.AddListener(() => OnItemClicked(milestoneIndex));
        }

        public void SetSelectedState(bool sel)
        {
            _border.color = sel ? _theme.Selection : _theme.GetFadedColor(_theme.Black, 0.8f);
    	}

        public void SetTooltip(string tooltipTitleLocaID, string tooltipBodyLocaID)
        {
            _tooltip.TooltipTitleStringID = tooltipTitleLocaID;
            _tooltip.TooltipBodyStringID = tooltipBodyLocaID;
            _tooltip.UpdateTooltip();
        }

        public void SetState(MilestoneItemState newState)
        {
            // Re-applying the current state is skipped so the running animations are not
            // restarted.
            if (newState == _currentMilestoneState)
            {
                return;
            }
            switch (newState)
            {
                case MilestoneItemState.completed:
                    _background.color = _theme.Highlight;
                    _lockIcon.SetActive(false);

                    // Tweens on the image and its transform are killed before new ones start, so
                    // repeated state changes do not stack animations.
                    _tickBox.DOKill();
                    _tickBox.transform.DOKill();
                    _tickBox.gameObject.SetActive(true);
                    _tickBox.color = _theme.GetFadedColor(_theme.White, 0);
                    // The tick box starts transparent at double size, reaches full opacity in 0.1s
                    // and normal size in 0.4s.
                    _tickBox.DOFade(1f, 0.1f);
                    _tickBox.transform.localScale = Vector3.one * 2;
                    _tickBox.transform.DOScale(1f, 0.4f).SetDelay(0f);

                    _tickIcon.DOKill();
                    _tickIcon.transform.DOKill();
                    _tickIcon.gameObject.SetActive(true);
                    _tickIcon.color = _theme.GetFadedColor(_theme.White, 0);
                    // The tick icon repeats the same pop 0.3s later, so it appears while the box
                    // is still shrinking.
                    _tickIcon.DOFade(1f, 0.1f).SetDelay(0.3f);
                    _tickIcon.transform.localScale = Vector3.one * 2;
                    _tickIcon.transform.DOScale(1f, 0.4f).SetDelay(0.3f);

                    _activityIndicator.DOKill();
                    _activityIndicator.gameObject.SetActive(false);
                    break;

                case MilestoneItemState.inProgress:
                    _background.color = _theme.Highlight;
                    _lockIcon.gameObject.SetActive(false);
                    _tickBox.gameObject.SetActive(false);

                    _tickBox.DOKill();
                    _tickBox.transform.DOKill();
                    _tickIcon.gameObject.SetActive(false);
                    _tickIcon.DOKill();
                    _tickIcon.transform.DOKill();

                    _activityIndicator.gameObject.SetActive(true);
                    _activityIndicator.DOKill();
                    _activityIndicator.fillAmount = 0;
                    
                    // A loop count of -1 repeats the 1.4s fill forever, restarting from 0 each
                    // cycle.
                    _activityIndicator.DOFillAmount(1f, 1.4f).SetEase(Ease.Linear).SetLoops(-1);

                    _activityIndicator.color = _theme.GetFadedColor(_theme.White, 0);
                    // The fade sequence runs 0.6s in, 0.6s hold and 0.2s out, 1.4s in all,
                    // matching the fill loop so the indicator fades out just as each fill
                    // completes.
                    var seq = DOTween.Sequence();
                    seq.Append(_activityIndicator.DOFade(1f, 0.6f).SetEase(Ease.Linear)).AppendInterval(0.6f).SetEase(Ease.Linear)
                    .Append(_activityIndicator.DOFade(0f, 0.2f)).SetEase(Ease.Linear).Play().SetEase(Ease.Linear).SetLoops(-1);
                    break;

                case MilestoneItemState.locked:
                    // Locked shows only the lock icon on the disabled background; tick and
                    // activity visuals are hidden and their tweens stopped.
                    _background.color = _theme.Disabled;
                    _lockIcon.gameObject.SetActive(true);
                    _tickBox.gameObject.SetActive(false);

                    _tickBox.DOKill();
                    _tickBox.transform.DOKill();
                    _tickIcon.gameObject.SetActive(false);
                    _tickIcon.DOKill();
                    _tickIcon.transform.DOKill();
                    
                    _activityIndicator.DOKill();
                    _activityIndicator.gameObject.SetActive(false); 
                    break;
            }

            // Stored last, so the early return above compares against the state actually applied.
            _currentMilestoneState = newState;
        }
    }
}
