// Stand-in for the game's native backend (DLLInterface): the platform's highscore tables, kept in highscores.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BackendStandIn
{
    /// <summary>
    /// A line of the file is a rank of a table: "table name&lt;TAB&gt;score&lt;TAB&gt;player name", each table's lines in
    /// rank order. The current player is the active profile's character name, the name its games are played under.
    /// Global and friends tables are the whole table (the stand-in's platform knows no friends); the nearby one counts
    /// its entries from the current player's rank.
    /// </summary>
    public static class Highscores
    {
        const int Nearby = 2;

        static string _file;
        static string _table = string.Empty;
        static int _type;

        public static List<(int Rank, int Score, string Name, bool Player)> Downloaded { get; private set; } = new List<(int, int, string, bool)>();

        public static void Open(string file)
        {
            _file = file;
            Downloaded.Clear();
        }

        static List<(string Table, int Score, string Name)> Read()
        {
            return !File.Exists(_file) ? new List<(string, int, string)>() : File.ReadAllLines(_file).Select(line => line.Split('\t')).Where(fields => fields.Length == 3)
                .Select(fields => (fields[0], int.Parse(fields[1]), fields[2])).ToList();
        }

        static List<(string Table, int Score, string Name)> Table()
        {
            return Read().Where(entry => entry.Table == _table).ToList();
        }

        static string Player
        {
            get { return Profiles.GetValue("charname", string.Empty); }
        }

        public static void Use(string table, int type)
        {
            (_table, _type) = (table ?? string.Empty, type);
        }

        public static int Total
        {
            get { return Table().Count; }
        }

        /// <summary>
        /// The ranks from the first to the last asked (counted from 0, or for the nearby table from the current player's
        /// rank) that the table has.
        /// </summary>
        public static void Download(int first, int last)
        {
            List<(string Table, int Score, string Name)> table = Table();
            int from = 0;
            if (_type == Nearby)
            {
                from = table.FindIndex(entry => entry.Name == Player);
                if (from < 0)
                {
                    Downloaded = new List<(int, int, string, bool)>();
                    return;
                }
            }
            Downloaded = Enumerable.Range(from + first, Math.Max(0, last - first + 1)).Where(index => index >= 0 && index < table.Count)
                .Select(index => (index + 1, table[index].Score, table[index].Name, table[index].Name == Player)).ToList();
        }

        /// <summary>
        /// The player's score goes into the table at its rank: before the first it beats (a higher score, or a lower one
        /// where lower is better), in place of the player's row when it beats that; a table keeps one row a player.
        /// </summary>
        public static void Add(string table, string name, int score, bool lowerIsBetter)
        {
            List<(string Table, int Score, string Name)> entries = Read();
            int earlier = entries.FindIndex(entry => entry.Table == table && entry.Name == name);
            if (earlier >= 0 && !(lowerIsBetter ? score < entries[earlier].Score : score > entries[earlier].Score))
            {
                return;
            }
            entries.RemoveAll(entry => entry.Table == table && entry.Name == name);
            int rank = entries.FindIndex(entry => entry.Table == table && (lowerIsBetter ? score < entry.Score : score > entry.Score));
            int end = entries.FindLastIndex(entry => entry.Table == table) + 1;
            entries.Insert(rank >= 0 ? rank : end > 0 ? end : entries.Count, (table, score, name));
            File.WriteAllLines(_file, entries.Select(entry => entry.Table + "\t" + entry.Score + "\t" + entry.Name));
        }
    }
}
