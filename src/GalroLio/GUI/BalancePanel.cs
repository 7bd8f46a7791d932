/*
 * Displays a company's finances: a 90-day net worth chart, a cash flow chart of weekly totals, and
 * widget pairs for the current period and a selected earlier month. Initialize must be called with
 * a control first. That control supplies the current month and issues the statistics requests,
 * whose JSON replies come back to the receive handlers here. Daily ticks refresh both charts and
 * the current-period widgets, and month ticks refresh the selected-month widgets. The page buttons
 * move a month offset and request that month's data with a left or right animation. UpdateCompany
 * must have set the company before a net worth graph reply is handled, because that handler
 * matches entries by the company's ID.
 */
using GalroLio.Backend;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AdvancedCoroutines;
using Utilities.Localization;
using Newtonsoft.Json;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Panel)]
    public class BalancePanel : GUIPanel
    {
        /// <summary>
        /// Supplies data to the panel; each request takes a receiver that is later given the raw
        /// JSON reply, and an empty reply is treated as a failure.
        /// </summary>
        public interface IControl
        {
            int GetCurrentMonth();
            void RequestNetworthGraph(HttpRequestManager.Receiver receiver);
            void RequestNetworthMonth(HttpRequestManager.Receiver receiver, int month);
            void RequestTransactionGraph(HttpRequestManager.Receiver receiver);
            void RequestTransactionMonth(HttpRequestManager.Receiver receiver, int month);
        }
        private IControl _control;

        /// <summary>
        /// None sets a widget in place, while Left and Right animate the month change in that
        /// direction.
        /// </summary>
        private enum WidgetMoveAnimation { None, Left, Right }

        [Header("Balance Panel")]
        [SerializeField] private BalanceInfoHeader _infoHeader;
        [SerializeField] private BalanceQuarterCashflowWidget _cashFlowCurrent;
        [SerializeField] private BalanceQuarterCashflowWidget _cashFlowPrevious;
        [SerializeField] private BalanceQuarterNetworthWidget _netWorthCurrent;
        [SerializeField] private BalanceQuarterNetworthWidget _netWorthPrevious;
        [SerializeField] private LineChartContainer _cashFlowChart;
        [SerializeField] private LineChartContainer _netWorthChart;

        [Header("Month Page Buttons")]
        [SerializeField] private GUIButton _quarterLeftA;
        [SerializeField] private GUIButton _quarterLeftB;
        [SerializeField] private GUIButton _quarterRightA;
        [SerializeField] private GUIButton _quarterRightB;
        /// <summary>
        /// Number of months before the current one that the selected-month widgets show; 0 means
        /// the current month, and page turns clamp it between 0 and the current month.
        /// </summary>
        private int _quarterDisplayOffset;

        private CompanyModel _company;
        /// <summary>
        /// Last net worth entry matched for this company, used so UpdateCompany can show its
        /// growth; null until a graph reply matches.
        /// </summary>
        private GalroLio.GUI.StatisticsData.CompanyNetworthData _networthData;

        public void Initialize(IControl control)
        {
            _control = control;

            _cashFlowChart.Initialize();
            // The scale labels of series 0 get the localized week prefix for cash flow and the
            // localized day prefix for net worth.
            _cashFlowChart.SetScalePrefix(0, Localizer.Instance["G_week"] + " ");
            _netWorthChart.Initialize();
            _netWorthChart.SetScalePrefix(0, Localizer.Instance["G_Day"] + " ");

            _cashFlowChart.ClearAllChartData();
            _netWorthChart.ClearAllChartData();

            // Both buttons in each pair trigger the same page turn.
            _quarterLeftA.OnClick.AddListener(() =>
            {
                TurnMonthPage(WidgetMoveAnimation.Left);
            });
            _quarterLeftB.OnClick.AddListener(() =>
            {
                TurnMonthPage(WidgetMoveAnimation.Left);
            });
            _quarterRightA.OnClick.AddListener(() =>
            {
                TurnMonthPage(WidgetMoveAnimation.Right);
            });
            _quarterRightB.OnClick.AddListener(() =>
            {
                TurnMonthPage(WidgetMoveAnimation.Right);
            });

            UpdateMonthButtons();
        }

        /// <summary>
        /// Both charts are advanced on every panel update.
        /// </summary>
        public override void DoUpdate()
        {
            _cashFlowChart.DoUpdate();
            _netWorthChart.DoUpdate();
        }

        public void OnDayPassed(uint day)
        {
            _infoHeader.SetDate(day);
            _control.RequestNetworthGraph(OnNetworthGraphReceived);
            _control.RequestTransactionGraph(OnTransactionGraphReceived);    
        }

        public void OnMonthPassed(int month)
        {
            CoroutineManager.StartCoroutine(RequestMonthlyData(month), gameObject);
        }

        /// <summary>
        /// Runs as a coroutine with short waits between steps, so the two month requests go out
        /// staggered rather than in the same frame.
        /// </summary>
        private IEnumerator RequestMonthlyData(int month)
        {
            UpdateMonthButtons();
            yield return new Wait(0.1f);
            // The month is shifted by the current page offset; for example, month 6 with offset 2
            // requests month 4.
            int previousMonth = month - _quarterDisplayOffset;

            yield return new Wait(0.1f);
            _control.RequestTransactionMonth((string dataString) =>
                   OnTransactionMonthReceived(dataString, WidgetMoveAnimation.None, _cashFlowPrevious, previousMonth), previousMonth);

            yield return new Wait(0.1f);
            _control.RequestNetworthMonth((string dataString) =>
                   OnNetworthMonthReceived(dataString, WidgetMoveAnimation.None, _netWorthPrevious, previousMonth), previousMonth);
        }

        private void TurnMonthPage(WidgetMoveAnimation moveAnim)
        {
            int currentMonth = _control.GetCurrentMonth();
            // Left steps one month further back and Right one month forward. With current month 5
            // and offset 0, Left gives offset 1 and requests month 4, while Right at offset 0
            // stays at 0.
            _quarterDisplayOffset = Mathf.Clamp(moveAnim == WidgetMoveAnimation.Left ? _quarterDisplayOffset + 1 
                                                                                     : _quarterDisplayOffset - 1, 0, currentMonth);
            UpdateMonthButtons();

            int lastMonth = currentMonth - _quarterDisplayOffset;
            _control.RequestNetworthMonth((string dataString)
                => OnNetworthMonthReceived(dataString, moveAnim, _netWorthPrevious, lastMonth), lastMonth);
            _control.RequestTransactionMonth((string dataString)
                => OnTransactionMonthReceived(dataString, moveAnim, _cashFlowPrevious, lastMonth), lastMonth);
        }

        public void UpdateCompany(CompanyModel company)
        {
            _company = company;
            _infoHeader.SetCompanyInfo(_company);
            // Growth is shown as 0 until a net worth graph reply has been matched.
            _netWorthCurrent.SetNetWorthDataFromState(_company, 
                _networthData == null ? 0 : _networthData.Growth, 0);
        }

        public override string GetPanelName()
        {
            return Localizer.Instance["TITLE_Financials"];
        }

        private void OnNetworthGraphReceived(string dataString)
        {
            if (dataString.Length == 0)
            {
                Debug.LogError("Failed to retrieve net worth graph dataString.");
                return;
            }

            StatisticsData.NetworthGraphData data = JsonConvert.DeserializeObject<StatisticsData.NetworthGraphData>(dataString);

            // The chart always receives 90 points, and shorter histories are padded at the front.
            const int DAYS_TO_GRAPH = 90;

            if (data.days.Length == 0)
            {
                _netWorthChart.ClearAllChartData();
                return;
            }

            int[] graphData = new int[DAYS_TO_GRAPH];
            int[] xAxis = new int[DAYS_TO_GRAPH];
            int growth = 0;

            // Only the entry whose company ID matches the current company is charted; if none
            // matches, the chart receives all zeros and growth stays 0.
            for (int i = 0; i < data.companies.Length; i++)
            {
                if (data.companies[i].companyID == _company.ID)
                {
                    _networthData = data.companies[i];

                    if (data.days.Length < DAYS_TO_GRAPH)
                    {
                        // Right-aligns the data and fills the earlier x values by counting down
                        // from the first day. For example, 60 days starting at day 100 give
                        // copyIndex 30 and values at indices 30 to 89. Indices 0 to 29 then get x
                        // values 70 to 99 with zero net worth.
                        int copyIndex = DAYS_TO_GRAPH - data.days.Length;
                        _networthData.networths.CopyTo(graphData, copyIndex);
                        data.days.CopyTo(xAxis, copyIndex);

                        int xIndex = data.days[0];
                        for (int j = copyIndex - 1; j >= 0; j--)
                        {
                            xIndex--;
                            xAxis[j] = xIndex;
                        }
                    }
                    else // data.days.Length >= DAYS_TO_GRAPH
                    {
                        _networthData.networths.CopyTo(graphData, 0);
                        data.days.CopyTo(xAxis, 0);
                    }

                    growth = _networthData.Growth;
                    break;
                }
            }

            _netWorthChart.SetGroupChartData(0, xAxis, graphData);
            _netWorthChart.UpdateCharts();
            _netWorthCurrent.SetNetWorthDataFromState(_company, growth, 0);
        }

        private void OnTransactionGraphReceived(string dataString)
        {
            if (dataString.Length == 0)
            {
                Debug.LogError("Failed to retrieve transaction graph dataString.");
                return;
            }

            StatisticsData.TransactionGraphData data = JsonConvert.DeserializeObject<StatisticsData.TransactionGraphData>(dataString);

            const int DAYS_TO_GRAPH = 180;

            if (data.Days.Length == 0)
            {
                _cashFlowChart.ClearAllChartData();
                return;
            }

            // Fill in leading zeros and create day timeline index.
            if (data.Days.Length < DAYS_TO_GRAPH)
            {
                int[] days = new int[DAYS_TO_GRAPH];
                int[] expenses = new int[DAYS_TO_GRAPH];
                int[] revenue = new int[DAYS_TO_GRAPH];

                // Uses the same right alignment over 180 days; for example, 150 days starting at
                // day 31 give copyIndex 30, with x values 1 to 30 and zero expenses and revenue
                // filled in front.
                int copyIndex = DAYS_TO_GRAPH - data.Days.Length;
                data.Days.CopyTo(days, copyIndex);
                data.Expenses.CopyTo(expenses, copyIndex);
                data.Revenue.CopyTo(revenue, copyIndex);

                int xIndex = data.Days[0];
                for (int i = copyIndex - 1; i >= 0; i--)
                {
                    xIndex--;
                    days[i] = xIndex;
                }

                // The padded arrays replace the originals so that the weekly totals are computed
                // over the full window.
                data.Days = days;
                data.Expenses = expenses;
                data.Revenue = revenue;
            }

            // The weekly series feed the chart, with revenue as series 0 and expenses as series 1.
            data.CalculateWeeklyData();
            _cashFlowChart.SetGroupChartData(0, data.Weeks, data.RevenueWeekly);
            _cashFlowChart.SetGroupChartData(1, data.Weeks, data.ExpensesWeekly);
            _cashFlowChart.UpdateCharts();

            // Compute current cash flows.
            StatisticsData.TransactionMonthData monthData = new StatisticsData.TransactionMonthData();
            // Sums the 30 entries ending at the last day index into one month of wage, upkeep,
            // purchase and sales totals for the current cash flow widget.
            int lastDay = (data.Days.Length - 1);
            for (int i = lastDay; i > lastDay - 30; i--)
            {
                monthData.Wages += data.Wages[i];
                monthData.Upkeep += data.Upkeep[i];
                monthData.FacilityPurchases += data.FacilityPurchases[i];
                monthData.MaterialPurchases += data.MaterialPurchases[i];
                monthData.ModuleSales += data.ModuleSales[i];
                monthData.ProductSales += data.ProductSales[i];
            }
            _cashFlowCurrent.SetCashflowData(monthData, 0); 
        }

        private void OnNetworthMonthReceived(string dataString, WidgetMoveAnimation moveAnim, BalanceQuarterNetworthWidget widget, int month)
        {
            if (dataString.Length == 0)
            {
                Debug.LogError("Failed to retrieve networth month dataString.");
                return;
            }
            StatisticsData.NetworthMonthData data = JsonConvert.DeserializeObject<StatisticsData.NetworthMonthData>(dataString);

            // The animation chosen by the caller decides whether the widget slides left, slides
            // right or is set in place.
            if (moveAnim == WidgetMoveAnimation.Left)
            {
                widget.MoveMonthLeft(data, month);
            }
            else if (moveAnim == WidgetMoveAnimation.Right)
            {
                widget.MoveMonthRight(data, month);
            }
            else
            {
                widget.SetNetWorthData(data, month);
            }
        }

        private void OnTransactionMonthReceived(string dataString, WidgetMoveAnimation moveAnim, BalanceQuarterCashflowWidget widget, int month)
        {
            if (dataString.Length == 0)
            {
                Debug.LogError("Failed to retrieve transaction month dataString.");
                return;
            }
            StatisticsData.TransactionMonthData data = JsonConvert.DeserializeObject<StatisticsData.TransactionMonthData>(dataString);

            if (moveAnim == WidgetMoveAnimation.Left)
            {
                widget.MoveMonthLeft(data, month);
            }
            else if (moveAnim == WidgetMoveAnimation.Right)
            {
                widget.MoveMonthRight(data, month);
            }
            else
            {
                widget.SetCashflowData(data, month);
            }
        }

        /// <summary>
        /// Both left buttons are enabled only while the offset is below the current month minus
        /// one, and both right buttons only while the offset is above 0; for example, in month 3
        /// the left buttons work at offsets 0 and 1.
        /// </summary>
        private void UpdateMonthButtons()
        {
            int month = _control.GetCurrentMonth();
            _quarterLeftA.interactable = _quarterDisplayOffset < month - 1;
            _quarterRightA.interactable = _quarterDisplayOffset > 0;
            _quarterLeftB.interactable = _quarterLeftA.interactable;
            _quarterRightB.interactable = _quarterRightA.interactable;
        }
    }
}
