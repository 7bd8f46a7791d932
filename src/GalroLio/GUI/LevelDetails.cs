/*
 * Shows the detail page for a level or challenge: title, description, trophy progress, goals, a
 * media preview, and start and continue buttons. Initialize must be called before SetDetails. It
 * stores the callbacks, the asset collection, the modal dialog and the coroutine host, builds the
 * pooled goal list and schedules a layout pass. SetDetails reads the saved progress, fills the
 * trophy and goal widgets, and lets CheckSavegame decide whether starting needs confirmation. It
 * then rebuilds the layout and loads the preview media asynchronously into LoadingComplete.
 */
using GalroLio.Assets;
using GalroLio.Assets.Loading;
using GalroLio.Utilities;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace GalroLio.GUI
{
    public class LevelDetails : MonoBehaviour
    {
        [SerializeField] private RectTransform  _rt              = null;
        [SerializeField] private GUIButton      _startBtn        = null;
        [SerializeField] private GUIButton      _continueBtn     = null;
        [SerializeField] private TextMeshProUGUI _title           = null;
        [SerializeField] private TextMeshProUGUI _description     = null;
        [SerializeField] private MediaContent    _mediaRect       = null;
        [SerializeField] private UITheme         _theme           = null;

        [Header("Player Rank")]
        [SerializeField] private GameObject      _rankArea        = null;
        [SerializeField] private GameObject[]    _rankTrophies    = null;
        [SerializeField] private GameObject[]    _rankTrophiesEmpty = null;
        [SerializeField] private TextMeshProUGUI _rankNumber      = null;
        [SerializeField] private TextMeshProUGUI _rankLabel       = null;

        [Header("Winning Condition Goal")]
        [SerializeField] private TextMeshProUGUI _goalsHeadline   = null;
        [SerializeField] private Scrollbar       _scrollbar       = null;
        [SerializeField] private GameObject      _conditionGoal   = null;
        [SerializeField] private TextMeshProUGUI _conditionGoalDescription = null;
        [SerializeField] private Image           _conditionGoal1Mask = null;
        [SerializeField] private TextMeshProUGUI _conditionGoal1 = null;
        [SerializeField] private Image[]         _conditionGoalTrophies1= null;
        [SerializeField] private Image           _conditionGoal2Mask = null;
        [SerializeField] private TextMeshProUGUI _conditionGoal2 = null;
        [SerializeField] private Image[]         _conditionGoalTrophies2= null;
        [SerializeField] private Image           _conditionGoal3Mask = null;
        [SerializeField] private TextMeshProUGUI _conditionGoal3 = null;
        [SerializeField] private Image[]         _conditionGoalTrophies3= null;


        [Header("Challenge Goals")] [SerializeField]
        private RectTransform   _goalsListContent  = null;
        [SerializeField] private ChallengeGoalItem _goalListItemPrefab = null;
        private GUIList<ChallengeGoalItem>         _goalsList          = null;

        private AssetCollection _assets;
        private LevelData _currentChallenge;
        /// <summary>
        /// Hosts the media-loading coroutine started in SetDetails.
        /// </summary>
        private MonoBehaviour _parent;
        /// <summary>
        /// Set by CheckSavegame when a savegame exists, so that the start button asks for
        /// confirmation before restarting.
        /// </summary>
        private bool _askConfirmationToStart;
        private UnityAction _startChallengeCallback;
        private ModalDialogPanel _modalDialogPanel;

        public void Initialize(AssetCollection assetCollection, Action<LevelData> startChallengeCallback, Action<string> loadChallengeCallback, Action closeOverview, MonoBehaviour parent, ModalDialogPanel modalDialogPanel)
        {
            _parent = parent;
            _assets = assetCollection;
            _modalDialogPanel = modalDialogPanel;
            // Reads _currentChallenge when invoked, not when created, so it always starts the
            // challenge shown at click time and then closes the overview.
            _startChallengeCallback = delegate
              {
                  startChallengeCallback(_currentChallenge);
                  closeOverview();
              };
            _startBtn.OnClick.AddListener(OnStartButtonPressed);
            _continueBtn.OnClick.AddListener(delegate
            {
                // Ignores clicks made before any SetDetails call.
                if (_currentChallenge == null) return;
                loadChallengeCallback(_currentChallenge.Savegame);
                closeOverview();
            });
            // Goal rows come from a pool built on the goal item prefab, and the supplied delegate
            // runs Initialize on the items it hands out.
            _goalsList = new GUIList<ChallengeGoalItem>(_goalsListContent, Lifetime.Pooled(_goalListItemPrefab, delegate(ChallengeGoalItem item)
            {
                item.Initialize();
            }));
            // Runs UpdateLayout once after 0.5 seconds, independent of any later SetDetails call.
            GenericSingletonBehaviour<ExecutionDelayer>.Instance.ExecuteInSeconds(0.5f, UpdateLayout);
        }

        /// <summary>
        /// A rank of 0 or below counts as no rank: the number is hidden and the no-rank label is
        /// shown. "F0" formats the integer without decimals, so 42 becomes "42".
        /// </summary>
        public void SetRank(int pRank)
        {
            if (pRank > 0)
            {
                _rankNumber.gameObject.SetActive(true);
                _rankNumber.text  = pRank.ToString("F0");
                _rankLabel.text   = global::Utilities.Localization.Localizer.Instance["MM_YourRank"];
            }
            else
            {
                _rankNumber.gameObject.SetActive(false);
                _rankLabel.text = global::Utilities.Localization.Localizer.Instance["MM_NoRank"];
            }
        }

        public void SetDetails(CampaignMap_Level.Type levelType, LevelData data)
        {
            // The rank number starts hidden for every level, and only a later SetRank with a
            // positive rank shows it again.
            _rankNumber.gameObject.SetActive(false);

            _title.text = data.Title;
            _description.text = data.Description;
            _currentChallenge = data;

            // Progress is read from the profile under the level's script name plus "_progress".
            // Challenges compare it against metric tiers, while other levels treat it as a trophy
            // count.
            var playerProgress = ProfileHelper.GetFloatValue(_currentChallenge.ScriptName + "_progress");

            _rankArea.SetActive(levelType == CampaignMap_Level.Type.Challenge);

            if (levelType == CampaignMap_Level.Type.Challenge)
            {
                // Each fill is the fraction of a tier threshold reached, clamped to 0..1, and a
                // trophy counts only at exactly 1. Example: tiers 100, 200 and 300 with progress
                // 150 give fills 1, 0.75 and 0.5, so only the first trophy shows.
                var fill1 = Mathf.Clamp01(playerProgress / data.Metrics.Tiers[0]);
                var fill2 = Mathf.Clamp01(playerProgress / data.Metrics.Tiers[1]);
                var fill3 = Mathf.Clamp01(playerProgress / data.Metrics.Tiers[2]);

                _rankTrophies[0].SetActive(fill1 == 1.0f);
                _rankTrophies[1].SetActive(fill2 == 1.0f);
                _rankTrophies[2].SetActive(fill3 == 1.0f);
                _rankTrophiesEmpty[0].SetActive(fill1 != 1.0f);
                _rankTrophiesEmpty[1].SetActive(fill2 != 1.0f);
                _rankTrophiesEmpty[2].SetActive(fill3 != 1.0f);

                FillConditionalGoal(data, fill1, fill2, fill3);
                _goalsHeadline.text = global::Utilities.Localization.Localizer.Instance["MM_WinningConditions"];
            }
            else
            {
                // Progress 2 here shows two trophies and one empty slot.
                _rankTrophies[0].SetActive(playerProgress >= 1.0f);
                _rankTrophies[1].SetActive(playerProgress >= 2.0f);
                _rankTrophies[2].SetActive(playerProgress >= 3.0f);
                _rankTrophiesEmpty[0].SetActive(playerProgress < 1.0f);
                _rankTrophiesEmpty[1].SetActive(playerProgress < 2.0f);
                _rankTrophiesEmpty[2].SetActive(playerProgress < 3.0f);

                _conditionGoal.SetActive(false);
                _goalsHeadline.text = global::Utilities.Localization.Localizer.Instance["MM_LevelGoals"];
            }

            // Goal rows are rebuilt from scratch on every call.
            _goalsList.Clear();
            for (int k = 0; k < data.Goals.Length; k++)
            {
                var listItem     = _goalsList.Add(false);
                    // Casts the goal's numeric type straight onto ChallengeGoalItem.Mode, so it
                    // depends on the two sets of values lining up.
                    listItem.GoalMode = (ChallengeGoalItem.Mode)data.Goals[k].Type;
                    listItem.WithText(data.Goals[k].Description).WithProgressLabel(string.Format("{0} {1}", data.Goals[k].Target.ToSpaceSeparatedValue(), data.Goals[k].Unit));
                if (listItem.GoalMode == ChallengeGoalItem.Mode.Trophy)
                {
                    // Trophy goal k gets UpdateGoal(1, 1) once the stored progress reaches k + 1,
                    // otherwise UpdateGoal(0, 1). Example: progress 2 fills the first two trophy
                    // goals. Other goal modes always start at 0 here.
                    listItem.UpdateGoal((playerProgress >= k + 1) ? 1 : 0, 1);
                }
                else
                {
                    listItem.UpdateGoal(0.0f, 1);
                }
            }

            // Must come after _currentChallenge is assigned, because it checks that challenge's
            // savegame.
            CheckSavegame();

            UpdateLayout();


            // The media path is the challenge folder combined with its image file name. The loader
            // reports back whether it found an image or a video.
            string path = Path.Combine(data.ChallengePath, data.Image );
            _parent.StartCoroutine(MediaFileLoader.LoadMadiaFile(path, LoadingComplete));
        }

        private void CheckSavegame()
        {
            // A savegame makes the continue button visible, relabels start as restart and arms the
            // confirmation dialog. Without one, start begins directly.
            bool hasSavegame = DLLInterface.SavegameExists(_currentChallenge.Savegame);
            if (hasSavegame)
            {
                _continueBtn.gameObject.SetActive(true);
                _startBtn.SetButtonLabel(global::Utilities.Localization.Localizer.Instance["MM_RestartLevel"]);
                _askConfirmationToStart = true;
            }
            else
            {
                _continueBtn.gameObject.SetActive(false);
                _startBtn.SetButtonLabel(global::Utilities.Localization.Localizer.Instance["MM_StartLevel"]);
                _askConfirmationToStart = false;
            }
        }

        public void ActiveStartButton(bool active)
        {
            _startBtn.interactable = active;
        }

        /// <summary>
        /// Does nothing until SetDetails has set a challenge. In the dialog, the first button
        /// restarts and then closes, and the second only closes. The labels are passed in the same
        /// order as the actions.
        /// </summary>
        private void OnStartButtonPressed()
        {
            if (_currentChallenge != null)
            {
                if (_askConfirmationToStart)
                {
                    _modalDialogPanel.ShowDialog("msg_really_restart_title".Localize(), _assets.Sprites.Find("icons_common/warning"), "msg_really_restart_message".Localize(),
                        new UnityAction[]
                        {
                            delegate
                            {
                                _startChallengeCallback();
                                _modalDialogPanel.Close();
                            },
                            _modalDialogPanel.Close
                        }, new string[] { "MM_RestartLevel".Localize(), "BTN_Cancel".Localize() });
                }
                else
                {
                    _startChallengeCallback();
                }
            }
        }

        /// <summary>
        /// Clamp wrapping keeps the preview texture from repeating at its edges. Images go to the
        /// media rect with their texture, and anything else is passed on as a video path.
        /// </summary>
        private void LoadingComplete(bool isImage, string filePath, Texture2D texture = null)
        {
            if (texture != null)
            {
                texture.wrapMode = TextureWrapMode.Clamp;
            }
            
            if (isImage)
            {
                _mediaRect.SetImage(filePath, texture);
            }
            else
            {
                _mediaRect.SetVideo(filePath);
            }
        }

        /// <summary>
        /// Rebuilds the goals content before the outer rect so that the outer layout uses the
        /// updated goal sizes, then resets the scrollbar value to 1.
        /// </summary>
        private void UpdateLayout()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(_goalsListContent);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_goalsListContent);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rt);
            _scrollbar.value = 1.0f;
        }

        /// <summary>
        /// Shows the three metric tiers with their labels and fill masks, using the fills computed
        /// in SetDetails. A tier's text turns white only when the tier is fully reached. The whole
        /// block is hidden when the level has no goals.
        /// </summary>
        private void FillConditionalGoal(LevelData data, float f1, float f2, float f3)
        {
            if (data.Goals.Length > 0)
            {

                _conditionGoal.SetActive(true);
                _conditionGoalDescription.text = data.Metrics.Description;
                _conditionGoal1.text = data.Metrics.Tiers[0].ToSpaceSeparatedValue() + " " + data.Metrics.Unit;
                _conditionGoal2.text = data.Metrics.Tiers[1].ToSpaceSeparatedValue() + " " + data.Metrics.Unit;
                _conditionGoal3.text = data.Metrics.Tiers[2].ToSpaceSeparatedValue() + " " + data.Metrics.Unit;

                _conditionGoal1Mask.fillAmount = f1;
                _conditionGoal2Mask.fillAmount = f2;
                _conditionGoal3Mask.fillAmount = f3;

                _conditionGoal1.color = f1 == 1.0f ? _theme.White : _theme.Dark;
                _conditionGoal2.color = f2 == 1.0f ? _theme.White : _theme.Dark;
                _conditionGoal3.color = f3 == 1.0f ? _theme.White : _theme.Dark;

                // With Direction 1, any fill above 0 selects the trophyC sprite, so a fill of 0.2
                // already shows it. Otherwise trophyC needs a fill of exactly 1, and trophyB is
                // shown until then.
                var dir = data.Metrics.Direction == 1;

                for (int i = 0; i < _conditionGoalTrophies1.Length; i++) 
                    _conditionGoalTrophies1[i].sprite = ((!dir && f1 == 1.0F) || (dir && f1 > 0)) ? _assets.Sprites.Find("icons_common/trophyC") : _assets.Sprites.Find("icons_common/trophyB");
                for (int i = 0; i < _conditionGoalTrophies2.Length; i++) 
                    _conditionGoalTrophies2[i].sprite = ((!dir && f2 == 1.0F) || (dir && f2 > 0)) ? _assets.Sprites.Find("icons_common/trophyC") : _assets.Sprites.Find("icons_common/trophyB");
                for (int i = 0; i < _conditionGoalTrophies3.Length; i++) 
                    _conditionGoalTrophies3[i].sprite = ((!dir && f3 == 1.0F) || (dir && f3 > 0)) ? _assets.Sprites.Find("icons_common/trophyC") : _assets.Sprites.Find("icons_common/trophyB");
                

            }
            else
            {
                _conditionGoal.SetActive(false);
            }

        }
    }
}
