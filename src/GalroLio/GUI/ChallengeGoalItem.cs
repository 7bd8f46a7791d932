using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class ChallengeGoalItem : ItemComposition
    {
        /// <summary>
        /// The explicit values matter because ChallengePanel casts goal type integers straight to
        /// this enum.
        /// </summary>
        public enum Mode
        {
            Todo = 0, Progress = 1, Trophy = 2
        }

        [SerializeField] private ItemTextComponent _label;
        public ItemTextComponent.SetText<ChallengeGoalItem> WithText;

        [SerializeField] private ItemProgressComponent _progress;
        public ItemProgressComponent.SetProgress<ChallengeGoalItem> WithProgress;
        private ItemProgressComponent.Show<ChallengeGoalItem> ShowProgress;
        private ItemProgressComponent.Hide<ChallengeGoalItem> HideProgress;

        [SerializeField] private ItemTextComponent _progressLabel;
        public ItemTextComponent.SetText<ChallengeGoalItem> WithProgressLabel;

        [SerializeField] private GameObject _todo;
        [SerializeField] private GameObject _todoStateIndicator;
        [SerializeField] private GameObject _doneStateIndicator;
        [SerializeField] private Image _trophy;
        [SerializeField] private Sprite _trophySpriteBlack;
        [SerializeField] private Sprite _trophySpriteColored;

        public bool Reverse = false;

        private Mode goalMode;

        public override void Initialize()
        {
            // Binds the fluent setters so callers can chain them, as in
            // WithText(...).WithProgressLabel(...).
            ItemTextComponent.DelegateConnections(this, _label).ConnectWithTextDelegate(ref WithText);
            ItemProgressComponent.DelegateConnections(this, _progress).ConnectWithProgressDelegate(ref WithProgress).ConnectWithHideDelegate(ref HideProgress).ConnectWithShowDelegate(ref ShowProgress);
            ItemTextComponent.DelegateConnections(this, _progressLabel).ConnectWithTextDelegate(ref WithProgressLabel);
        }

        public Mode GoalMode
        {
            get { return goalMode; }
            set
            {
                // Each mode shows its own element and hides the other two. A value outside the
                // three cases changes no objects but is still stored.
                if (value == Mode.Progress)
                {
                    ShowProgress();
                    _todo.SetActive(false);
                    _trophy.gameObject.SetActive(false);
                }
                else if (value == Mode.Todo)
                {
                    HideProgress();
                    _todo.SetActive(true);
                    _trophy.gameObject.SetActive(false);
                }
                else if (value == Mode.Trophy)
                {
                    HideProgress();
                    _todo.SetActive(false);
                    _trophy.gameObject.SetActive(true);
                }

                goalMode = value;
            }
        }

        public void UpdateGoal(float currentValue, float goal)
        {
            if (GoalMode == Mode.Progress)
            {
                // Progress mode passes the raw values to the bar.
                _progress.ProgressBar.SetProgress(currentValue, goal);
            }
            else if (GoalMode == Mode.Todo)
            {
                // Done once the current value reaches or passes the goal; for example, 5 of 5
                // counts as done and 4 of 5 does not.
                bool done = currentValue >= goal;

                _todoStateIndicator.SetActive(!done);
                _doneStateIndicator.SetActive(done);
            }
            else if (GoalMode == Mode.Trophy)
            {
                bool done = currentValue >= goal;
                // The colored sprite marks a met goal and the black one an unmet goal.
                _trophy.sprite = (done) ? _trophySpriteColored : _trophySpriteBlack;
            }
        }

        public void UpdateLayout()
        {
            RectTransform itemRect = GetComponent<RectTransform>();

            // Three immediate rebuilds run back to back, and each pass recomputes the layout from
            // the sizes the previous pass produced.
            LayoutRebuilder.ForceRebuildLayoutImmediate(itemRect);
            LayoutRebuilder.ForceRebuildLayoutImmediate(itemRect);
            LayoutRebuilder.ForceRebuildLayoutImmediate(itemRect);
        }
    }
}
