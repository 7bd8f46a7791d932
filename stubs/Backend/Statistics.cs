// Stand-in for the game's native backend (DLLInterface): HandleLocalHttpRequest, the statistics of a local session.
using System.Collections.Generic;
using System.Linq;

namespace BackendStandIn
{
    /// <summary>
    /// Answers each statistics path with JSON of the shape its caller deserializes; no history is kept: a graph over
    /// days has every day of the asked window, with zero values, other answers are empty.
    /// </summary>
    static class Statistics
    {
        static readonly Dictionary<string, string> _answers = new Dictionary<string, string>
        {
            { "/database/networthgraph", "{{\"days\":{0},\"companies\":[]}}" },
            { "/database/networthquarter", "{\"account\":0,\"materials\":0,\"products\":0,\"machines\":0,\"research\":0,\"growth\":0}" },
            { "/database/transactiongraph", "{{\"Days\":{0},\"Revenue\":{1},\"Expenses\":{1},\"Wages\":{1},\"Upkeep\":{1},\"FacilityPurchases\":{1},\"MaterialPurchases\":{1},\"ModuleSales\":{1},\"ProductSales\":{1}}}" },
            { "/database/transactionquarter", "{\"Revenue\":0,\"Expenses\":0,\"Wages\":0,\"Upkeep\":0,\"FacilityPurchases\":0,\"MaterialPurchases\":0,\"ModuleSales\":0,\"ProductSales\":0}" },
            { "/database/productgraph", "{{\"days\":{0},\"unitssold\":{1},\"marketshare\":{1},\"revenue\":{1},\"supply\":{1}}}" },
            { "/database/productmonthgraph", "{\"months\":[],\"unitssold\":[],\"marketshare\":[]}" },
            { "/database/productquarter", "{}" },
            { "/database/functionquarter", "{}" },
            { "/database/functionshares", "{\"products\":[]}" },
            { "/database/marketdemandgraph", "{\"days\":[],\"demand\":[]}" }
        };

        /// <summary>
        /// The URL is "host:port/path?param&amp;param"; an unknown path gets null.
        /// </summary>
        public static string Answer(string url)
        {
            int pathStart = url.IndexOf('/');
            if (pathStart < 0)
            {
                return null;
            }
            int pathEnd = url.IndexOf('?');
            string path = url.Substring(pathStart, (pathEnd < 0 ? url.Length : pathEnd) - pathStart);
            string answer;
            if (!_answers.TryGetValue(path, out answer))
            {
                return null;
            }
            if (!_dayWindows.Contains(path))
            {
                return answer;
            }
            // The window is the last two parameters: the first and the last day.
            string[] parameters = url.Substring(pathEnd + 1).Split('&');
            int first = int.Parse(parameters[parameters.Length - 2]);
            int last = int.Parse(parameters[parameters.Length - 1]);
            int count = System.Math.Max(0, last - first + 1);
            string days = "[" + string.Join(",", Enumerable.Range(first, count)) + "]";
            string zeros = "[" + string.Join(",", Enumerable.Repeat(0, count)) + "]";
            return string.Format(answer, days, zeros);
        }

        static readonly HashSet<string> _dayWindows = new HashSet<string> { "/database/networthgraph", "/database/transactiongraph", "/database/productgraph" };
    }
}
