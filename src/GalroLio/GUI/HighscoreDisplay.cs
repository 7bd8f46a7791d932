using GalroLio.Backend;
using GalroLio.GUI.Portraits;
using TMPro;
using UnityEditor;
using UnityEditor.Experimental.GraphView;
using UnityEngine;
using UnityEngine.UI;
using RemoteSourceArray = ObjectStateMapping<GalroLio.HighscoreController, GalroLio.Source<GalroLio.Data.HighscoreArray>, GalroLio.Data.HighscoreArray>;

namespace GalroLio.GUI
{
    /// <summary>
    /// One row of a highscore table; IsPlayer marks the local player's row.
    /// </summary>
    public struct ChallengeHighscoreData
    {
        public int Rank;
        public Texture2D ProfileImage;
        public string Name;
        public int Score;
        public bool IsPlayer;
    }

    /// <summary>
    /// What the table currently shows: results, a loading state, or an empty state.
    /// </summary>
    public enum HighscoreTableState
    {
        DisplayTable,
        LoadingContent,
        NoData,
    }
}
