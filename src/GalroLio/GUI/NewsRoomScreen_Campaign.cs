/*
 * Fills the campaign results panel with the level title and up to three goal rows. Each row shows
 * only if the level defines that many goals. A shown row gets its description, a colour and either
 * a trophy or an empty icon, depending on whether the player's progress has reached that goal.
 * Rows for goals the level lacks are hidden entirely. Any goals past the third are never shown.
 */
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    public class NewsRoomScreen_Campaign : MonoBehaviour
    {
        /// <summary>
        /// Supplies the white and black colours that mark reached and unreached goal descriptions.
        /// </summary>
        [SerializeField] private UITheme _theme;
        [SerializeField] private TMP_Text _levelName;

        [Header("Goal 1"), SerializeField] private TMP_Text _goal1Description;
        [SerializeField] private GameObject _goal1Trophy;
        [SerializeField] private GameObject _goal1Empty;

        [Header("Goal 2"), SerializeField] private TMP_Text _goal2Description;
        [SerializeField] private GameObject _goal2Trophy;
        [SerializeField] private GameObject _goal2Empty;

        [Header("Goal 3"), SerializeField] private TMP_Text _goal3Description;
        [SerializeField] private GameObject _goal3Trophy;
        [SerializeField] private GameObject _goal3Empty;

        public void ShowResults(LevelData levelData, engineflats.ProgressState progress)
        {
            _levelName.text = levelData.Title;

            // Goal N counts as reached when CurrentProgress is at least N; progress 2 marks goals
            // 1 and 2 reached and goal 3 not.
            var goal1Reached = progress.CurrentProgress >= 1;
            var goal2Reached = progress.CurrentProgress >= 2;
            var goal3Reached = progress.CurrentProgress >= 3;

            // A level with two goals fills rows 1 and 2 here and hides row 3 in its else branch.
            if (levelData.Goals.Length > 0)
            {
                _goal1Description.gameObject.SetActive(true);
                _goal1Description.text = levelData.Goals[0].Description;
                // Reached goals use the theme's white, and unreached goals use its black at 80%
                // alpha.
                _goal1Description.color = goal1Reached ? _theme.White : _theme.Black.WithAlpha(0.8f);
                // The trophy and the empty icon are set as opposites, so exactly one of them shows
                // for a defined goal.
                _goal1Empty.SetActive(!goal1Reached);
                _goal1Trophy.SetActive(goal1Reached);
            }
            else
            {
                // The description, trophy and empty icons of the missing goal are all hidden.
                _goal1Description.gameObject.SetActive(false);
                _goal1Empty.SetActive(false);
                _goal1Trophy.SetActive(false);
            }

            if (levelData.Goals.Length > 1)
            {
                _goal2Description.gameObject.SetActive(true);
                _goal2Description.text = levelData.Goals[1].Description;
                _goal2Description.color = goal2Reached ? _theme.White : _theme.Black.WithAlpha(0.8f);
                _goal2Empty.SetActive(!goal2Reached);
                _goal2Trophy.SetActive(goal2Reached);
            }
            else
            {
                _goal2Description.gameObject.SetActive(false);
                _goal2Empty.SetActive(false);
                _goal2Trophy.SetActive(false);
            }

            if (levelData.Goals.Length > 2)
            {
                _goal3Description.gameObject.SetActive(true);
                _goal3Description.text = levelData.Goals[2].Description;
                _goal3Description.color = goal3Reached ? _theme.White : _theme.Black.WithAlpha(0.8f);
                _goal3Empty.SetActive(!goal3Reached);
                _goal3Trophy.SetActive(goal3Reached);
            }
            else
            {
                _goal3Description.gameObject.SetActive(false);
                _goal3Empty.SetActive(false);
                _goal3Trophy.SetActive(false);
            }
        }
    }
}
