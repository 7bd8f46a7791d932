/*
 * Drives a paged challenge highscore view built from a fixed pool of 20 row instances. Initialize
 * must run before SetHighScoreData, because it creates the rows under the list rect and the
 * loading cogs. Null checks guard that creation, so repeat calls reuse the existing objects.
 * SetHighscoreTableState switches between the table, loading and no-data views by alpha alone.
 * SetDialerPage sets the page dialer's bounds and value and enables the previous and next buttons
 * from them.
 */
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Localizer = Utilities.Localization.Localizer;

namespace GalroLio.GUI
{
    public class ChallengeHighscores : MonoBehaviour
    {
        public               GUIButton                     BtnBack;
        public               GUIButton                     BtnPagePrevious;
        public               GUIButton                     BtnPageNext;
        public               GUIButton                     BtnShowRank;
        public               GUIInputField                 InputFieldPageNumber;
        public               SwitchToggleWidget            FriendsFilterToggle;
        [SerializeField] private RectTransform             _listRect         = null;
        [SerializeField] private RectTransform             _loadingRect      = null;
        [SerializeField] private ChallengeHighscoreEntry   _highscoreEntryPrefab = null;
        [SerializeField] private GUILoadingCogs            _loadingCogsPrefab    = null;
                         private GUILoadingCogs            _loadingCogs          = null;
        [SerializeField] private TextMeshProUGUI           _scoreLabel       = null;
        [SerializeField] private CanvasGroup               _canvasGroup_data    = null;
        [SerializeField] private CanvasGroup               _canvasGroup_loading = null;
        [SerializeField] private CanvasGroup               _canvasGroup_nodata  = null;
        /// <summary>
        /// Page size. Initialize creates exactly this many rows, and SetHighScoreData never shows
        /// more, so data entries beyond it are not displayed.
        /// </summary>
        public const             int                       NUMBER_OF_ENTRIES_PER_PAGE = 20;
                         private ChallengeHighscoreEntry[] _highscoreEntries          = null;
        [SerializeField] private UITheme                   _theme = null;

        public void Initialize()
        {
            if (_highscoreEntries == null)
            {
                _highscoreEntries = new ChallengeHighscoreEntry[NUMBER_OF_ENTRIES_PER_PAGE];
                for (int i = 0; i < NUMBER_OF_ENTRIES_PER_PAGE; ++i)
                {
                    var entry = Instantiate(_highscoreEntryPrefab, _listRect);
                    _highscoreEntries[i] = entry;
                }
            }

            if (_loadingCogs == null)
            {
                _loadingCogs = Instantiate(_loadingCogsPrefab, _loadingRect, false);
            }
            // Runs on every Initialize call, unlike the guarded instantiation above.
            FriendsFilterToggle.Initialize(Localizer.Instance["MM_FriendsOnly"], string.Empty, true);
        }

        public void SetScoreLabel(string pLabel)
        {
            _scoreLabel.text = pLabel;
        }

        /// <summary>
        /// Makes exactly one of the three canvas groups fully opaque and the other two transparent.
        /// Only alpha is changed, and a state outside the three cases leaves all groups as they
        /// were.
        /// </summary>
        public void SetHighscoreTableState(HighscoreTableState pNewState)
        {
            switch (pNewState)
            {
                case HighscoreTableState.DisplayTable:
                    _canvasGroup_loading.alpha = 0.0f;
                    _canvasGroup_data.alpha    = 1.0f;
                    _canvasGroup_nodata.alpha  = 0.0f;
                    break;

                case HighscoreTableState.LoadingContent:
                    _canvasGroup_loading.alpha = 1.0f;
                    _canvasGroup_data.alpha    = 0.0f;
                    _canvasGroup_nodata.alpha  = 0.0f;
                    break;

                case HighscoreTableState.NoData:
                    _canvasGroup_loading.alpha = 0.0f;
                    _canvasGroup_data.alpha    = 0.0f;
                    _canvasGroup_nodata.alpha  = 1.0f;
                    break;
            }
        }

        /// <summary>
        /// A max page of 0 is shown as page 1 of 1. Example: current 3 and max 5 give the text
        /// "3/5" with both arrows enabled. Current 1 and max 1 disable both arrows and the input
        /// field, which is interactable only when there is more than one page.
        /// </summary>
        public void SetDialerPage(int pCurrentPage, int pMaxPage)
        {
            InputFieldPageNumber.MinValue = 1;
            InputFieldPageNumber.MaxValue = pMaxPage == 0 ? 1 : pMaxPage;
            InputFieldPageNumber.CurrentValue = pCurrentPage;
            InputFieldPageNumber.text     = InputFieldPageNumber.CurrentValue + "/" + InputFieldPageNumber.MaxValue;
            BtnPagePrevious.interactable  = InputFieldPageNumber.CurrentValue != null && InputFieldPageNumber.MinValue != null && InputFieldPageNumber.CurrentValue > InputFieldPageNumber.MinValue;
            BtnPageNext.interactable      = InputFieldPageNumber.CurrentValue != null && InputFieldPageNumber.MaxValue != null && InputFieldPageNumber.CurrentValue < InputFieldPageNumber.MaxValue;
            InputFieldPageNumber.interactable = InputFieldPageNumber.MaxValue != null && InputFieldPageNumber.MaxValue > 1;
        }

        /// <summary>
        /// Rows whose index is below pData.Length are shown and filled from the matching element,
        /// and the rest are hidden, so an empty array hides every row. The rows must already exist
        /// from Initialize, and pData is dereferenced without a null check.
        /// </summary>
        public void SetHighScoreData(ChallengeHighscoreData[] pData)
        {
            for (int i = 0; i < NUMBER_OF_ENTRIES_PER_PAGE; i++)
            {
                if (i < pData.Length)
                {
                    _highscoreEntries[i].gameObject.SetActive(true);
                    _highscoreEntries[i].SetData(pData[i].Rank, pData[i].ProfileImage, pData[i].Name, pData[i].Score, pData[i].IsPlayer);
                }
                else
                {
                    _highscoreEntries[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
