/*
 * Drives a level overview panel that shows the selected level's details next to a paged highscore
 * table read from the native DLLInterface. Initialize wires the buttons once, and
 * UpdateChallengeData must run before SetSelectedLevel, which looks levels up by script name.
 * Picking a challenge that has metrics stores its highscore name and starts FetchPlayerRank, which
 * then chains into FetchHighscores for the first friends page. Every fetch coroutine runs on the
 * parent MonoBehaviour, and each start first stops the coroutine held in the same field, so at
 * most one fetch of each kind runs. The details panel and the highscore table take turns, through
 * canvas alpha and active state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GalroLio.Assets;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI
{
    /// <summary>
    /// Holds no level state of its own beyond the current highscore selection; level data comes
    /// from UpdateChallengeData.
    /// </summary>
    public class LevelOverview : MonoBehaviour
    {
        /// <summary>
        /// The banner colour and title are switched between challenge and campaign looks in
        /// SetSelectedLevel.
        /// </summary>
        [SerializeField] private Image _banner;
        [SerializeField] private TextMeshProUGUI _bannerTitle;
        [SerializeField] private UITheme _theme;

        [SerializeField] private ChallengeHighscores _highscores;
        /// <summary>
        /// Counts from 1, matching the page dialer.
        /// </summary>
        private int _currentHighscorePage;
        /// <summary>
        /// Set only in SetLevelDetails, from the selected challenge's ScriptName.
        /// </summary>
        private string _currentHighscoreName;
        /// <summary>
        /// Passed to UseHighscoreTable as the table type; it holds cast LeaderboardType values or
        /// the literal set in ShowPlayerRankInHighscore.
        /// </summary>
        private int _currentHighscoreType;

        [Header("Challenge Details")]
        [SerializeField] private LevelDetails _challengeDetails;
        [SerializeField] private CanvasGroup _challengeDetailsCanvasGroup;
        /// <summary>
        /// Keyed by level script name.
        /// </summary>
        private Dictionary<string, LevelData> _challengeData;

        [Header("Buttons")]
        [SerializeField] private GUIButton _buttonShowHighscores;
        [SerializeField] private GUIButton _buttonCloseOverview;
        /// <summary>
        /// Stays -1 until a fetch has read the total from the native side.
        /// </summary>
        private int _totalNumberOfEntries = -1;
        /// <summary>
        /// The page fetch and the rank fetch keep separate handles so that each can be stopped
        /// without cancelling the other.
        /// </summary>
        private Coroutine FetchingHighscoresCoroutine;
        private Coroutine FetchingPlayerRankCoroutine;

        private InitializationFlag _init;
        /// <summary>
        /// Host for every coroutine here; it stays null until Initialize runs, so no fetch can
        /// start before then.
        /// </summary>
        private MonoBehaviour _parent;

        public void Initialize(AssetCollection assetCollection,
                Action returnToMainmenu,
                Action<LevelData> startAction,
                Action<string> continueGame,
                Action closeOverview,
                MonoBehaviour parent,
                ModalDialogPanel modalDialogPanel)
        {
            // Without this guard a second call would add every listener again and each click would
            // fire twice.
            if (_init) return;

            _parent = parent;

            _buttonCloseOverview.OnClick.AddListener(() => { closeOverview(); });
            _buttonShowHighscores.OnClick.AddListener(ShowHighscores);

            _highscores.BtnBack.OnClick.AddListener(HideHighscores);
            _highscores.BtnPageNext.OnClick.AddListener(() => OnBrowseHighscorePages(1));
            _highscores.BtnPagePrevious.OnClick.AddListener(() => OnBrowseHighscorePages(-1));
            _highscores.InputFieldPageNumber.onEndEdit.AddListener(OnInputHighscorePage);
            _highscores.BtnShowRank.OnClick.AddListener(ShowPlayerRankInHighscore);
            // The listener also gets the toggle reason, which lets OnFriendsFilterToggled ignore
            // changes not made by a click.
            _highscores.FriendsFilterToggle.GetComponent<GUIToggle>().onValueChanged.AddListener(OnFriendsFilterToggled);

            _challengeDetails.Initialize(assetCollection, startAction, continueGame, closeOverview, parent, modalDialogPanel);
            // Starts with the details visible and the highscore table hidden.
            _challengeDetailsCanvasGroup.alpha = 1;

            _highscores.Initialize();
            _highscores.gameObject.SetActive(false);

            _init.Set();
        }

        private void ShowPlayerRankInHighscore()
        {
            _currentHighscoreType = 2;
            if(FetchingHighscoresCoroutine != null) _parent.StopCoroutine(FetchingHighscoresCoroutine);
            // Replaces any running page fetch before starting this one.
            FetchingHighscoresCoroutine = _parent.StartCoroutine(FetchHighscores(-9, 10));
        }

        private void OnInputHighscorePage(string text)
        {
            // The typed number is the page as the dialer counts it, from 1; the field shows
            // "page/pages", so only the part before the slash is read.
            int page;
            // Text that isn't a number is ignored and no fetch starts; text without a slash is
            // parsed whole.
            if (!int.TryParse(text.Split('/')[0], out page))
            {
                return;
            }
            SetHighscorePage(page);
        }

        public void DisplayHighscores(ChallengeHighscoreData[] pHighscoreData)
        {
            _highscores.SetHighScoreData(pHighscoreData);
            _highscores.SetHighscoreTableState(HighscoreTableState.DisplayTable);
        }

        private void OnBrowseHighscorePages(int pDirection)
        {
            // The step is applied to the dialer's shown value, e.g. dialer on 3 and "next" gives
            // page 4.
            _currentHighscorePage = _highscores.InputFieldPageNumber.CurrentValue.Value + pDirection;
            SetHighscorePage(_currentHighscorePage);
        }

        private void SetHighscorePage(int pPage)
        {
            _currentHighscorePage = pPage;
            // Pages count from 1, as the dialer shows them; for example, page 2 covers entries 20 to
            // 39.
            int firstEntry = (_currentHighscorePage - 1) * 20;

            if(FetchingHighscoresCoroutine != null) _parent.StopCoroutine(FetchingHighscoresCoroutine);
            FetchingHighscoresCoroutine = _parent.StartCoroutine(FetchHighscores(firstEntry, firstEntry + 20 - 1));
        }

        IEnumerator FetchHighscores(int pFirstEntry, int pLastEntry)
        {
            // The loading state stays until the table is filled or marked empty at the end.
            _highscores.SetHighscoreTableState(HighscoreTableState.LoadingContent);
            if(_currentHighscoreName != string.Empty)
            {
                DLLInterface.UseHighscoreTable(_currentHighscoreName, _currentHighscoreType);
            }
            else
            {    
                Debug.LogWarning("No highscore name found for selected challenge");
                yield return null;
            }

            while(DLLInterface.IsHighscoreBusy()) yield return null;

            // The total is read after the table switch has finished and before the download, and
            // it alone decides between table and NoData.
            _totalNumberOfEntries = DLLInterface.GetTotalNumberOfEntries();
            DLLInterface.DownloadEntries(pFirstEntry, pLastEntry);

            while(DLLInterface.IsHighscoreBusy()) yield return null;

            var scoredata = new ChallengeHighscoreData[DLLInterface.NumberOfDownloadedEntries()];

            int playerRank = -1;
            for(int i = 0; i < scoredata.Length; ++i)
            {
                scoredata[i].Rank = DLLInterface.GetHighscoreEntryRank(i);
                // The native side returns a pointer to an ANSI string, which is copied into a
                // managed string.
                scoredata[i].Name = Marshal.PtrToStringAnsi(DLLInterface.GetHighscoreEntryName(i));
                
                IntPtr profileImage = DLLInterface.GetHighscoreEntryImage(i);

                if(profileImage != IntPtr.Zero)
                {
                    // 4096 bytes is one 32 by 32 image at 4 bytes per RGBA32 pixel, the size the
                    // texture below expects.
                    var rawImageData = new byte[4096];
                    Marshal.Copy(profileImage, rawImageData, 0, 4096);
    
                    var saveData = new Texture2D(32, 32, TextureFormat.RGBA32, false);
                    saveData.LoadRawTextureData(rawImageData);
                    saveData.Apply();

                    scoredata[i].ProfileImage = saveData;
                }

                scoredata[i].Score = DLLInterface.GetHighscoreEntryScore(i);
                scoredata[i].IsPlayer =  DLLInterface.IsHighscoreEntryCurrentPlayer(i);
                // Remembered only if the player is among the downloaded entries; otherwise it
                // stays -1.
                if(scoredata[i].IsPlayer) playerRank = scoredata[i].Rank;
            }

            if(_totalNumberOfEntries > 0)
            {
                DisplayHighscores(scoredata);

                // On the nearby board the page shown follows the player's rank instead of the
                // requested page; e.g. rank 41 gives floor(40/20)+1 = 3.
                if(_currentHighscoreType == (int) Highscores.LeaderboardType.Support_Nearby)
                {
                    // Ranks and pages count from 1: rank 23 is on page 2.
                    _currentHighscorePage = Mathf.FloorToInt((playerRank - 1) / 20.0f) + 1;
                }

                // Total pages round up; e.g. 45 entries give ceil(2.25) = 3 pages.
                _highscores.SetDialerPage(_currentHighscorePage, Mathf.CeilToInt(_totalNumberOfEntries/20.0f));
            }
            else
            {
                _highscores.SetHighscoreTableState(HighscoreTableState.NoData);
            }
        }

        IEnumerator FetchPlayerRank()
        {
            _highscores.SetHighscoreTableState(HighscoreTableState.LoadingContent);
            if(_currentHighscoreName != string.Empty)
            {
                DLLInterface.UseHighscoreTable(_currentHighscoreName, (int) Highscores.LeaderboardType.Support_Nearby);
            }
            else
            {    
                Debug.LogWarning("No highscore name found for selected challenge");
                yield return null;
            }

            while(DLLInterface.IsHighscoreBusy()) yield return null;

            // Only entry 0 is downloaded; on the nearby board its rank is taken as the player's
            // rank.
            DLLInterface.DownloadEntries(0,0);

            while(DLLInterface.IsHighscoreBusy()) yield return null;

            var scoredata = new ChallengeHighscoreData[DLLInterface.NumberOfDownloadedEntries()];

            int playerRank = -1;
            if(scoredata.Length > 0) playerRank = DLLInterface.GetHighscoreEntryRank(0);

            // The show-rank button works only when a rank came back.
            _highscores.BtnShowRank.interactable = playerRank != -1;

            // The rank is shown in the details panel, -1 included when none was found.
            _challengeDetails.SetRank(playerRank);

            // The toggle is set to match the friends table loaded just below, and that fetch is
            // started here directly.
            _highscores.FriendsFilterToggle.Set(true);
            _currentHighscoreType = (int) Highscores.LeaderboardType.Friends;
            _currentHighscorePage = 1;
            if(FetchingHighscoresCoroutine != null) _parent.StopCoroutine(FetchingHighscoresCoroutine);
            // Kept in the page fetch field, so a later page browse or filter click stops this
            // chained fetch.
            FetchingHighscoresCoroutine = _parent.StartCoroutine(FetchHighscores(0,19));
        }

        private void HideHighscores()
        {
            _highscores.gameObject.SetActive(false);
            // Only alpha changes, so the details panel stays active while hidden.
            _challengeDetailsCanvasGroup.alpha = 1;
        }

        private void ShowHighscores()
        {
            _highscores.gameObject.SetActive(true);
            _challengeDetailsCanvasGroup.alpha = 0;
        }

        public void UpdateChallengeData(Dictionary<string, LevelData> challengeData)
        {
            _challengeData = challengeData;

            // An empty dictionary is still stored; every later SetSelectedLevel lookup will then
            // fail.
            if(_challengeData.Count == 0)
            {
                Debug.Log("No Challenge data found");
            }
        }

        public void SetSelectedLevel(CampaignMap_Level.Type levelType, string scriptName, bool isUnlocked)
        {
            // On a missing script name only the start button is disabled; banner and details keep
            // the previous level.
            bool foundContent = _challengeData.TryGetValue(scriptName, out var data);
            if(!foundContent)
            {
                Debug.LogError(scriptName + " challenge data not found");
                _challengeDetails.ActiveStartButton(false);

                return;
            }

            // Any type other than Challenge gets the campaign colour and title.
            _banner.color = levelType == CampaignMap_Level.Type.Challenge
                ? _theme.Selection
                : _theme.Highlight;

            _bannerTitle.text = levelType == CampaignMap_Level.Type.Challenge
                    ? Localizer.Instance["G_Challenge"]
                    : Localizer.Instance["G_Campaign"];

            _challengeDetails.ActiveStartButton(isUnlocked);
            SetLevelDetails(levelType, data);
        }

        private void SetLevelDetails(CampaignMap_Level.Type levelType, LevelData data)
        {
            _challengeDetails.SetDetails(levelType, data);

            // Levels that aren't challenges or lack metrics start no fetch and leave the previous
            // highscore name in place.
            if(data.Metrics != null && levelType == CampaignMap_Level.Type.Challenge)
            {
                _currentHighscoreName = data.ScriptName;
                _highscores.SetScoreLabel(data.Metrics.Unit);

                if(FetchingPlayerRankCoroutine != null) _parent.StopCoroutine(FetchingPlayerRankCoroutine);
                // The previous rank fetch is stopped first, so a fast change of level doesn't mix
                // results from two tables.
                FetchingPlayerRankCoroutine = _parent.StartCoroutine(FetchPlayerRank());
            }
        }

        private void OnFriendsFilterToggled(bool toggled, GUIToggle.ToggleReason reason)
        {
            // Only clicks switch tables; changes set from code, such as the one in
            // FetchPlayerRank, are ignored here.
            if(reason == GUIToggle.ToggleReason.ButtonClick)
            {
                _currentHighscoreType = toggled ? (int) Highscores.LeaderboardType.Friends : (int) Highscores.LeaderboardType.Global;
                if(FetchingHighscoresCoroutine != null) _parent.StopCoroutine(FetchingHighscoresCoroutine);
                // A filter change always goes back to the first 20 entries.
                FetchingHighscoresCoroutine = _parent.StartCoroutine(FetchHighscores(0, 19));
            }
        }
    }
}
