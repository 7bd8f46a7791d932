/*
 * Two Unity UI panels that show one month of financial figures at a time: one shows cashflow
 * (revenue, wages, material purchases, costs, profit, margin) and one shows net worth (account,
 * material and product storage, equipment, research, net worth, growth). Each panel starts hidden
 * and transparent in Awake. A Set method fills every text field and tints signed values with the
 * theme's positive or negative colour, or shows a no-data warning instead when month is 0. The
 * MoveMonth methods slide and fade the panel out, swap in the new month's data while it is
 * invisible, then slide it back in from the opposite side.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using global::Utilities.Localization;

namespace GalroLio.GUI
{
    // Quarterly cashflow statistics
    public class BalanceQuarterCashflowWidget : MonoBehaviour
    {
        [SerializeField]
        private UITheme _theme;

        //Quarter month
        [SerializeField]
        private TMP_Text _quarter;
        //Main revenue
        [SerializeField]
        private TMP_Text _totalRevenue;

        //Main Expenses
        [SerializeField]
        private TMP_Text _wages;
        [SerializeField]
        private TMP_Text _materialPurchases;
        [SerializeField]
        private TMP_Text _totalCosts;

        //Profit, margin
        [SerializeField]
        private TMP_Text _profit;
        [SerializeField]
        private TMP_Text _margin;

        [Header("Paging Elements")]
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private RectTransform _rt;
        [SerializeField]
        private GameObject _noDataWarning;

        /// <summary>
        /// Durations are in seconds, as DOTween uses them, and the offset is a horizontal distance
        /// in anchored-position units; one page turn takes two durations in total, 0.4 s.
        /// </summary>
        const float TWEEN_DURATION = 0.2f;
        const float TWEEN_OFFSET = 50f;

        /// <summary>
        /// _rt is used without a null check, so it must be assigned; the warning object and canvas
        /// group are optional. Setting alpha to 0 here makes the first SetCashflowData call fade
        /// the panel in from invisible.
        /// </summary>
        void Awake()
        {
            _rt.gameObject.SetActive(false);
            if (_noDataWarning != null)
            {
                _noDataWarning.SetActive(false);
            }
            if (_canvasGroup != null)
            {
                _canvasGroup.alpha = 0f;
            }
            SetTitle(string.Empty);
        }

        public void SetTitle(string title)
        {
            if (_quarter != null)
            {
                _quarter.text = title;
            }
        }

        /// <summary>
        /// Month 0 means no data, but the warning replaces the panel only when _noDataWarning is
        /// assigned; without one, month 0 is drawn like any other month.
        /// </summary>
        public void SetCashflowData(StatisticsData.TransactionMonthData data, int month)
        {
            //Display NO DATA WARNING if there is no quarter data
            if(month==0 && _noDataWarning!=null)
            {
                _rt.gameObject.SetActive(false);
                _noDataWarning.SetActive(true);
                SetTitle(string.Empty);
                return;
            }

            if (_noDataWarning != null)
            {
                _noDataWarning.SetActive(false);
            }
            if (_canvasGroup != null)
            {
                _canvasGroup.DOFade(1f, TWEEN_DURATION);
            }
            _rt.gameObject.SetActive(true);
            // The month is shifted down by one before formatting, because 0 is reserved for no
            // data; for example, month 1 is formatted as index 0.
            SetTitle(ExtensionMethods.MonthToMonthAndYearString(month-1));


            // main revenue
            _totalRevenue.text = ExtensionMethods.ToMonetaryString(data.Revenue);

             _wages.text= ExtensionMethods.ToMonetaryString(data.Wages);
             _materialPurchases.text= ExtensionMethods.ToMonetaryString(data.MaterialPurchases);
            // The total comes straight from Expenses and is not summed from the wages and material
            // lines above.
            _totalCosts.text= ExtensionMethods.ToMonetaryString(data.Expenses);

            // profit/loss - addition
            int profit = data.Revenue + data.Expenses;

            //Margin - percentage
            int margin = Mathf.Abs(data.Revenue)>0 ?
            Mathf.RoundToInt((profit * 100f) / data.Revenue):0;
            // Profit is Revenue + Expenses, which is revenue minus costs only if Expenses is
            // stored as a negative amount. Margin is profit as a rounded percentage of revenue,
            // and it is forced to 0 when revenue is 0 to avoid dividing by zero. For example,
            // Revenue 1000 and Expenses -750 give a profit of 250 and a margin of 25%.
            _profit.text= ExtensionMethods.ToMonetaryString(profit);
            _margin.text = margin + "%";
            // Zero counts as positive; only values strictly below zero take the negative colour.
            _profit.color = (profit < 0f) ? _theme.NegativeBalance : _theme.PositiveBalance;
            _margin.color = (margin < 0) ? _theme.NegativeBalance : _theme.PositiveBalance;

        }

        /// <summary>
        /// Paging forward: the old content slides left to -offset while fading out. In the
        /// completion callback the panel jumps to +offset, is refilled, and slides back to 0 while
        /// fading in. _canvasGroup is used here without a null check.
        /// </summary>
        public void MoveMonthRight(StatisticsData.TransactionMonthData data, int month)
        {
            // DOKill without completing drops any running tweens and their pending OnComplete, so
            // on rapid clicks only the latest requested month is filled in and moves don't stack.
            _canvasGroup.DOKill();
            _rt.DOKill();

            _canvasGroup.DOFade(0f, TWEEN_DURATION);
            _rt.DOAnchorPosX(-TWEEN_OFFSET, TWEEN_DURATION).OnComplete(() => {
            _rt.anchoredPosition = new Vector2(TWEEN_OFFSET, 0f);
            SetCashflowData(data, month);
            _canvasGroup.DOFade(1f, TWEEN_DURATION);
            _rt.DOAnchorPosX(0f, TWEEN_DURATION);
            });
        }

        /// <summary>
        /// Mirror of MoveMonthRight: the panel slides out to the right and comes back in from the
        /// left.
        /// </summary>
        public void MoveMonthLeft(StatisticsData.TransactionMonthData data, int month)
        {
            _canvasGroup.DOKill();
            _rt.DOKill();

            _canvasGroup.DOFade(0f, TWEEN_DURATION);
            _rt.DOAnchorPosX(TWEEN_OFFSET, TWEEN_DURATION).OnComplete(() => {
                _rt.anchoredPosition = new Vector2(-TWEEN_OFFSET, 0f);
                SetCashflowData(data, month);
                _canvasGroup.DOFade(1f, TWEEN_DURATION);
                _rt.DOAnchorPosX(0f, TWEEN_DURATION);
            });
        }
    }
    
    // Quarterly networth statistics
    public class BalanceQuarterNetworthWidget : MonoBehaviour
    {
        [SerializeField]
        private UITheme _theme;

        //Quarter Month
        [SerializeField]
        private TMP_Text _quarter;

        //Account Balance
        [SerializeField]
        private TMP_Text _accountBalance;

        //Networth
        [SerializeField]
        private TMP_Text _materialStorage;
        [SerializeField]
        private TMP_Text _productStorage;
        [SerializeField]
        private TMP_Text _equipment;
        [SerializeField]
        private TMP_Text _research;
        [SerializeField]
        private TMP_Text _netWorth;
        [SerializeField]
        private TMP_Text _growth;

        [Header("Paging Elements")]
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private RectTransform _rt;
        [SerializeField]
        private GameObject _noDataWarning;

        const float TWEEN_DURATION = 0.2f;
        const float TWEEN_OFFSET = 50f;
        /// <summary>
        /// Same start-up as the cashflow panel: the content is hidden, the warning is hidden, alpha
        /// is 0 and the title is empty.
        /// </summary>
        void Awake()
        {
            _rt.gameObject.SetActive(false);
            if(_noDataWarning!=null)
            {
                _noDataWarning.SetActive(false);
            }
            if (_canvasGroup != null)
            {
                _canvasGroup.alpha = 0f;
            }
            SetTitle(string.Empty);
        }

        public void SetTitle(string title)
        {
            if (_quarter != null)
            {
                _quarter.text = title;
            }
        }

        /// <summary>
        /// Fills the panel from the company's current values instead of a stored monthly record,
        /// with growth passed in separately. Unlike SetNetWorthData, the month is formatted without
        /// the minus-one shift.
        /// </summary>
        public void SetNetWorthDataFromState(CompanyModel company, int growth, int month)
        {
            //Display NO DATA WARNING if there is no quarter data
            if(month==0 && _noDataWarning!=null)
            {
                _rt.gameObject.SetActive(false);
                _noDataWarning.SetActive(true);
                SetTitle(string.Empty);
                return;
            }
            if (_noDataWarning != null)
            {
                _noDataWarning.SetActive(false);
            }
            if (_canvasGroup != null)
            {
                _canvasGroup.DOFade(1f, TWEEN_DURATION);
            }
            _rt.gameObject.SetActive(true);

            _accountBalance.text = ExtensionMethods.ToMonetaryString(company.AccountBalanceWorth);
            _materialStorage.text = ExtensionMethods.ToMonetaryString(company.MaterialAssetsWorth);
            _productStorage.text = ExtensionMethods.ToMonetaryString(company.ProductStorageWorth);
            _equipment.text = ExtensionMethods.ToMonetaryString(company.MachineAssetsWorth);
            _research.text = ExtensionMethods.ToMonetaryString(company.ResearchWorth);
            _netWorth.text = ExtensionMethods.ToMonetaryString(company.CompanyNetWorth);
            // Growth is an integer percentage that is shown as-is, with a '%' sign appended.
            _growth.text = growth.ToString() + '%';
            SetTitle(ExtensionMethods.MonthToMonthAndYearString(month));

            _accountBalance.color = (company.AccountBalanceWorth < 0f) ? _theme.NegativeBalance : _theme.PositiveBalance;
            _netWorth.color = (company.CompanyNetWorth < 0f) ? _theme.NegativeBalance : _theme.PositiveBalance;
            _growth.color = (growth < 0) ? _theme.NegativeBalance : _theme.PositiveBalance;
        }

        /// <summary>
        /// Fills the panel from a stored monthly record; here, as in the cashflow panel, the title
        /// uses month-1.
        /// </summary>
        public void SetNetWorthData(StatisticsData.NetworthMonthData data, int month)
        {
            //Display NO DATA WARNING if there is no quarter data
            if(month==0 && _noDataWarning!=null)
            {
                _rt.gameObject.SetActive(false);
                _noDataWarning.SetActive(true);
                SetTitle(string.Empty);
                return;
            }
            if (_noDataWarning != null)
            {
                _noDataWarning.SetActive(false);
            }
            if (_canvasGroup != null)
            {
                _canvasGroup.DOFade(1f, TWEEN_DURATION);
            }
            _rt.gameObject.SetActive(true);
            _accountBalance.text = ExtensionMethods.ToMonetaryString(data.account);
            _materialStorage.text = ExtensionMethods.ToMonetaryString(data.materials);
            _productStorage.text = ExtensionMethods.ToMonetaryString(data.products);
            _equipment.text = ExtensionMethods.ToMonetaryString(data.machines);
            _research.text = ExtensionMethods.ToMonetaryString(data.research);
            _netWorth.text = ExtensionMethods.ToMonetaryString(data.TotalNetWorth);
            _growth.text = data.growth.ToString() + '%';
            // Only account, net worth and growth get sign colours; the asset lines keep their
            // default colour.
            SetTitle(ExtensionMethods.MonthToMonthAndYearString(month-1));

            _accountBalance.color = (data.account < 0) ? _theme.NegativeBalance : _theme.PositiveBalance;
            _netWorth.color = (data.TotalNetWorth < 0) ? _theme.NegativeBalance : _theme.PositiveBalance;
            _growth.color = (data.growth < 0) ? _theme.NegativeBalance : _theme.PositiveBalance;
        }
        /// <summary>
        /// Same slide-out, refill and slide-in sequence as the cashflow panel, calling
        /// SetNetWorthData in the middle.
        /// </summary>
        public void MoveMonthRight(StatisticsData.NetworthMonthData data, int month)
        {
            _canvasGroup.DOKill();
            _rt.DOKill();

            _canvasGroup.DOFade(0f, TWEEN_DURATION);
            _rt.DOAnchorPosX(-TWEEN_OFFSET, TWEEN_DURATION).OnComplete(() => {
            _rt.anchoredPosition = new Vector2(TWEEN_OFFSET, 0f);
            SetNetWorthData(data, month);
            _canvasGroup.DOFade(1f, TWEEN_DURATION);
            _rt.DOAnchorPosX(0f, TWEEN_DURATION);
            });
        }

        /// <summary>
        /// Mirror of MoveMonthRight, with the panel leaving to the right and entering from the
        /// left.
        /// </summary>
        public void MoveMonthLeft(StatisticsData.NetworthMonthData data, int month)
        {
            _canvasGroup.DOKill();
            _rt.DOKill();

            _canvasGroup.DOFade(0f, TWEEN_DURATION);
            _rt.DOAnchorPosX(TWEEN_OFFSET, TWEEN_DURATION).OnComplete(() => {
                _rt.anchoredPosition = new Vector2(-TWEEN_OFFSET, 0f);
                SetNetWorthData(data, month);
                _canvasGroup.DOFade(1f, TWEEN_DURATION);
                _rt.DOAnchorPosX(0f, TWEEN_DURATION);
            });
        }
    }
}
