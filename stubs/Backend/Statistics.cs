// Stand-in for the game's native backend (DLLInterface): HandleLocalHttpRequest, the statistics of a local session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace BackendStandIn
{
    /// <summary>
    /// Answers each statistics path with JSON of the shape its caller deserializes: the net worth and transaction paths
    /// from the figures the world keeps per day, a product's weeks from its units sold per week; the world keeps no other
    /// product figures, functions or market demand, so those answers are empty (a graph over days has every day of the
    /// asked window, with zero values).
    /// </summary>
    static class Statistics
    {
        static readonly Dictionary<string, string> _empty = new Dictionary<string, string>
        {
            { "/database/productgraph", "{{\"days\":{0},\"unitssold\":{1},\"marketshare\":{1},\"revenue\":{1},\"supply\":{1}}}" },
            { "/database/productquarter", "{}" },
            { "/database/functionquarter", "{}" },
            { "/database/functionshares", "{\"products\":[]}" },
            { "/database/marketdemandgraph", "{\"days\":[],\"demand\":[]}" }
        };

        /// <summary>
        /// The URL is "host:port/path?param&amp;param", the parameters numbers in the order of the path's query; an unknown
        /// path, or no world, gets null.
        /// </summary>
        public static string Answer(World world, string url)
        {
            int pathStart = url.IndexOf('/');
            if (pathStart < 0 || world == null)
            {
                return null;
            }
            int pathEnd = url.IndexOf('?');
            string path = url.Substring(pathStart, (pathEnd < 0 ? url.Length : pathEnd) - pathStart);
            int[] parameters = pathEnd < 0 ? new int[0] : url.Substring(pathEnd + 1).Split('&').Select(int.Parse).ToArray();
            switch (path)
            {
                case "/database/networthgraph":
                    return world.NetWorthGraph(parameters[0], parameters[1]);
                case "/database/networthquarter":
                    return world.NetWorthMonth((uint)parameters[0], parameters[1]);
                case "/database/transactiongraph":
                    return world.TransactionGraph((uint)parameters[0], parameters[1], parameters[2]);
                case "/database/transactionquarter":
                    return world.TransactionMonth((uint)parameters[0], parameters[1]);
                case "/database/productmonthgraph":
                    return world.ProductWeekGraph((uint)parameters[0], parameters[1], parameters[2] - 1);
                case "/database/productgraph":
                    int[] days = Window(parameters[1], parameters[2]);
                    return string.Format(_empty[path], JsonSerializer.Serialize(days), JsonSerializer.Serialize(new int[days.Length]));
            }
            string answer;
            return _empty.TryGetValue(path, out answer) ? answer : null;
        }

        /// <summary>
        /// The days from the first to the last, both included.
        /// </summary>
        public static int[] Window(int first, int last)
        {
            return Enumerable.Range(first, Math.Max(0, last - first + 1)).ToArray();
        }
    }

    /// <summary>
    /// The world's figures per company and day: the parts of the net worth as they last were that day (carried on from
    /// the day before), what was paid that day by the kinds the transaction statistics name (negative amounts; product
    /// sales are the positive ones) and how many products were sold. A month is 30 days, as the client counts them.
    /// </summary>
    public partial class World
    {
        public const string FacilityPurchases = "FacilityPurchases", MaterialPurchases = "MaterialPurchases", Wages = "Wages", ProductSales = "ProductSales";
        const int DaysPerMonth = 30, DaysPerWeek = 7;

        public class DayFigures
        {
            public long Account { get; set; }
            public long Materials { get; set; }
            public long Machines { get; set; }
            public Dictionary<string, long> Payments { get; set; } = new Dictionary<string, long>();
            public int Sold { get; set; }

            public long NetWorth => Account + Materials + Machines;

            public long Paid(string kind)
            {
                long amount;
                return Payments.TryGetValue(kind, out amount) ? amount : 0;
            }
        }

        Dictionary<uint, SortedDictionary<int, DayFigures>> _days = new Dictionary<uint, SortedDictionary<int, DayFigures>>();

        /// <summary>
        /// Each blueprint's units sold per week.
        /// </summary>
        Dictionary<uint, Dictionary<int, int>> _weeks = new Dictionary<uint, Dictionary<int, int>>();

        /// <summary>
        /// The company's figures of the current day.
        /// </summary>
        DayFigures Today(uint company)
        {
            int day = (int)(Time / Data.SecondsPerDay);
            SortedDictionary<int, DayFigures> days;
            if (!_days.TryGetValue(company, out days))
            {
                _days[company] = days = new SortedDictionary<int, DayFigures>();
            }
            DayFigures today;
            if (!days.TryGetValue(day, out today))
            {
                DayFigures last = At(company, day);
                days[day] = today = new DayFigures { Account = last?.Account ?? 0, Materials = last?.Materials ?? 0, Machines = last?.Machines ?? 0 };
            }
            return today;
        }

        /// <summary>
        /// The company's figures as they stood at the end of the day, or null before its first.
        /// </summary>
        DayFigures At(uint company, int day)
        {
            SortedDictionary<int, DayFigures> days;
            return _days.TryGetValue(company, out days) ? days.LastOrDefault(entry => entry.Key <= day).Value : null;
        }

        IEnumerable<DayFigures> Between(uint company, int first, int last)
        {
            SortedDictionary<int, DayFigures> days;
            return _days.TryGetValue(company, out days) ? days.Where(entry => entry.Key >= first && entry.Key <= last).Select(entry => entry.Value) : new DayFigures[0];
        }

        public string NetWorthGraph(int first, int last)
        {
            lock (this)
            {
                int[] days = Statistics.Window(first, last);
                return JsonSerializer.Serialize(new
                {
                    days,
                    companies = _days.Keys.Select(company => new { companyID = company, networths = days.Select(day => At(company, day)?.NetWorth ?? 0).ToArray() })
                });
            }
        }

        /// <summary>
        /// The blueprint's units sold in each week from the first to the last, and its share of its product type's units
        /// sold that week (in percent; 0 in a week without any).
        /// </summary>
        public string ProductWeekGraph(uint blueprint, int first, int last)
        {
            lock (this)
            {
                int[] weeks = Statistics.Window(first, last);
                engineflats.BlueprintDefinitionState definition;
                bool known = TryGetBlueprint(blueprint, out definition);
                Func<uint, int, int> sold = (product, week) => _weeks.TryGetValue(product, out var units) ? units.GetValueOrDefault(week) : 0;
                Func<int, int> ofType = week => _weeks.Keys.Where(product => known && TryGetBlueprint(product, out var other) && other.ProductType == definition.ProductType)
                    .Sum(product => sold(product, week));
                return JsonSerializer.Serialize(new
                {
                    months = weeks,
                    unitssold = weeks.Select(week => sold(blueprint, week)).ToArray(),
                    marketshare = weeks.Select(week => ofType(week) == 0 ? 0 : sold(blueprint, week) * 100 / ofType(week)).ToArray()
                });
            }
        }

        /// <summary>
        /// The net worth's parts at the end of the month before the given one (the client shows month m's answer as the
        /// month m - 1), and its growth over that month in percent.
        /// </summary>
        public string NetWorthMonth(uint company, int month)
        {
            lock (this)
            {
                DayFigures end = At(company, month * DaysPerMonth - 1) ?? new DayFigures();
                long start = At(company, (month - 1) * DaysPerMonth)?.NetWorth ?? 0;
                return JsonSerializer.Serialize(new
                {
                    account = end.Account, materials = end.Materials, products = 0, machines = end.Machines, research = 0,
                    growth = start > 0 ? (int)Math.Round((end.NetWorth - start) * 100.0 / start) : 0
                });
            }
        }

        public string TransactionGraph(uint company, int first, int last)
        {
            lock (this)
            {
                int[] days = Statistics.Window(first, last);
                Func<Func<DayFigures, long>, long[]> daily = figure => days.Select(day => Between(company, day, day).Sum(figure)).ToArray();
                return Transactions(days, daily);
            }
        }

        /// <summary>
        /// What was paid in the month before the given one, as NetWorthMonth counts months.
        /// </summary>
        public string TransactionMonth(uint company, int month)
        {
            lock (this)
            {
                return Transactions(null, figure => new[] { Between(company, (month - 1) * DaysPerMonth, month * DaysPerMonth - 1).Sum(figure) });
            }
        }

        /// <summary>
        /// The transaction statistics' fields, each a number (no days) or a number per day: the revenue is the product
        /// sales, the expenses are all the other payments; the world keeps no upkeep or module sales.
        /// </summary>
        static string Transactions(int[] days, Func<Func<DayFigures, long>, long[]> sums)
        {
            Func<Func<DayFigures, long>, object> field = figure => days == null ? (object)sums(figure)[0] : sums(figure);
            Func<DayFigures, long> none = figures => 0;
            var answer = new Dictionary<string, object>
            {
                ["Revenue"] = field(figures => figures.Paid(ProductSales)),
                ["Expenses"] = field(figures => figures.Payments.Values.Sum() - figures.Paid(ProductSales)),
                ["Wages"] = field(figures => figures.Paid(Wages)),
                ["Upkeep"] = field(none),
                ["FacilityPurchases"] = field(figures => figures.Paid(FacilityPurchases)),
                ["MaterialPurchases"] = field(figures => figures.Paid(MaterialPurchases)),
                ["ModuleSales"] = field(none),
                ["ProductSales"] = field(figures => figures.Paid(ProductSales))
            };
            if (days != null)
            {
                answer["Days"] = days;
            }
            return JsonSerializer.Serialize(answer);
        }
    }
}
