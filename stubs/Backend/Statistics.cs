// Stand-in for the game's native backend (DLLInterface): HandleLocalHttpRequest, the statistics of a local session.
using System.Collections.Generic;

namespace BackendStandIn
{
    /// <summary>
    /// Answers each statistics path with empty JSON of the shape its caller deserializes; no history is kept.
    /// </summary>
    static class Statistics
    {
        static readonly Dictionary<string, string> _answers = new Dictionary<string, string>
        {
            { "/database/networthgraph", "{\"days\":[],\"companies\":[]}" },
            { "/database/networthquarter", "{\"account\":0,\"materials\":0,\"products\":0,\"machines\":0,\"research\":0,\"growth\":0}" },
            { "/database/transactiongraph", "{\"Days\":[],\"Revenue\":[],\"Expenses\":[],\"Wages\":[],\"Upkeep\":[],\"FacilityPurchases\":[],\"MaterialPurchases\":[],\"ModuleSales\":[],\"ProductSales\":[]}" },
            { "/database/transactionquarter", "{\"Revenue\":0,\"Expenses\":0,\"Wages\":0,\"Upkeep\":0,\"FacilityPurchases\":0,\"MaterialPurchases\":0,\"ModuleSales\":0,\"ProductSales\":0}" },
            { "/database/productgraph", "{\"days\":[],\"unitssold\":[],\"marketshare\":[],\"revenue\":[],\"supply\":[]}" },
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
            return _answers.TryGetValue(path, out answer) ? answer : null;
        }
    }
}
