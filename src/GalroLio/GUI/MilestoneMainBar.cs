/*
 * Shows the compact milestone bar: progress toward the upcoming milestone as a fill and a text,
 * its title, and two milestone items for the last completed and the next milestone. Initialize
 * must run first, because it creates both items from the prefab and forwards the flyout toggle's
 * changes through FlyoutToggled. The update methods then read from the loaded Milestones data.
 */
using GalroLio.GUI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class MilestoneMainBar : MonoBehaviour
    {
        [SerializeField] private TMP_Text _mainBarProgressText;
        [SerializeField] private TMP_Text _mainBarUpcomingText;
        [SerializeField] private Image _mainBarProgressBar;
        [SerializeField] private GUIToggle_Flyout _toggleFlyout;

        [SerializeField] private RectTransform _mainBarPosPast;
        [SerializeField] private RectTransform _mainBarBarPosUpcoming;

        private MilestoneItem _milestoneItemPrefab;
        private MilestoneItem _mainBarItemPast;
        private MilestoneItem _mainBarItemNext;

        private const float MILESTONE_ITEM_DEFAULT_SCALE = 0.4324325f;
        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action<bool, GUIToggle.ToggleReason> FlyoutToggled = delegate { };
        public void Initialize(MilestoneItem milestoneItemPrefab)
        {
            _milestoneItemPrefab = milestoneItemPrefab;

            _mainBarItemPast = Instantiate(_milestoneItemPrefab, _mainBarPosPast);
            _mainBarItemPast.transform.localPosition = Vector3.zero;
            _mainBarItemPast.transform.localScale = Vector3.one * MILESTONE_ITEM_DEFAULT_SCALE;
            _mainBarItemPast.SetState(MilestoneItem.MilestoneItemState.completed);

            _mainBarItemNext = Instantiate(_milestoneItemPrefab, _mainBarBarPosUpcoming);
            _mainBarItemNext.transform.localPosition = Vector3.zero;
            _mainBarItemNext.transform.localScale = Vector3.one * MILESTONE_ITEM_DEFAULT_SCALE;
            _mainBarItemNext.SetState(MilestoneItem.MilestoneItemState.inProgress);

            _toggleFlyout.onValueChanged.AddListener((toggled, reason) => FlyoutToggled(toggled, reason));
        }

        public void UpdateMainBar(Milestones milestones, float currentProgress, int upcomingMilestoneIndex)
        {
            // Clamping keeps the index inside the data, e.g. with 5 milestones an index of 7 shows
            // milestone 4, the last one.
            upcomingMilestoneIndex = Mathf.Clamp(upcomingMilestoneIndex, 0, milestones.Data.Length - 1);
            // Progress of 30 against a target of 120 fills the bar to 0.25.
            _mainBarProgressBar.fillAmount = currentProgress / milestones.Data[upcomingMilestoneIndex].Goal.Target;

            // With a target of zero or less, the text leaves out the "/target" part.
            if(milestones.Data[upcomingMilestoneIndex].Goal.Target > 0)
                _mainBarProgressText.text = $"{currentProgress}/{milestones.Data[upcomingMilestoneIndex].Goal.Target} {milestones.Data[upcomingMilestoneIndex].Goal.Unit}";
            else
                _mainBarProgressText.text = $"{currentProgress} {milestones.Data[upcomingMilestoneIndex].Goal.Unit}";
    }

        public void UpdateUpcommingText(Milestones milestones, int upcomingMilestoneIndex)
        {
            upcomingMilestoneIndex = Mathf.Clamp(upcomingMilestoneIndex, 0, milestones.Data.Length - 1);
            _mainBarUpcomingText.text = milestones.Data[upcomingMilestoneIndex].Title;
            // The past item takes the next item's tooltip before that one is overwritten, so it
            // now describes the milestone that was upcoming until this call.
            _mainBarItemPast.SetTooltip(_mainBarItemNext.TooltipTitle, _mainBarItemNext.TooltipBody);
            _mainBarItemNext.SetTooltip(milestones.Data[upcomingMilestoneIndex].Title, milestones.Data[upcomingMilestoneIndex].Goal.Description);
        }

        public void SetFlyoutToggleState(bool state)
        {
            _toggleFlyout.isOn = state;
        }
    }
}
