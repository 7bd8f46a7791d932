/*
 * Defines one row of challenge highscore data, flagged when it is the player's own row, and the
 * three states a highscore table can be in.
 */
using GalroLio.Backend;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public struct ChallengeHighscoreData
    {
        public int Rank;
        public Texture2D ProfileImage;
        public string Name;
        public int Score;
        public bool IsPlayer;
    }

    public enum HighscoreTableState
    {
        DisplayTable,
        LoadingContent,
        NoData,
    }
}
