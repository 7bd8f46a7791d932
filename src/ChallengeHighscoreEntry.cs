/*
 * Fills one row of a challenge highscore table. SetData writes the rank, name and score as text
 * and assigns the profile texture. It also shows the marker only when the row belongs to the
 * player.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeHighscoreEntry : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _labelRank         = null;
    [SerializeField] private TextMeshProUGUI _labelName         = null;
    [SerializeField] private TextMeshProUGUI _labelScore        = null;
    [SerializeField] private RawImage        _playerProfileImage = null;
    [SerializeField] private GameObject      _isPlayerMarker    = null;

    public void SetData(int pRank, Texture2D pImage, string pName, int pScore, bool pIsPlayer = false)
    {
        _labelRank.text                 = pRank.ToString();
        _playerProfileImage.texture     = pImage;
        _labelName.text                 = pName;
        _labelScore.text                = pScore.ToString();
        _isPlayerMarker.SetActive(pIsPlayer);
    }
}
