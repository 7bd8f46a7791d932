/*
 * Shows a month-end finance report comparing one company's current month with the month before, in
 * four groups: expenses, incomes, profit and net worth. Initialize must run once before ShowPanel.
 * ShowPanel hides the groups and starts FetchData, which fires four stats requests. Each request's
 * callback stores one result and calls SetAndShowDataIfAllAvailable, and only when all four fields
 * are filled are the groups given data and animated in. Close stops the animations, hides the
 * panel and calls the callback handed to ShowPanel.
 */
using GalroLio.Backend;
using GalroLio.Utilities;
using AdvancedCoroutines;
using System.Collections;
using UnityEngine;
using System;
using Newtonsoft.Json;

namespace GalroLio.GUI
{	
	[GUIElement(Type = ElementType.Misc)]
	public class MonthlyReportPanel : MonoBehaviour
	{		
		[Header("Report Sections")]
		[SerializeField] private FinanceReportGroup _expenses;
		[SerializeField] private FinanceReportGroup _incomes;
		[SerializeField] private FinanceReportGroup _profit;
		[SerializeField] private FinanceReportGroup _networth;

		[Header("Buttons")]
		[SerializeField] private GUIButton _okButton;
		[SerializeField] private GUIButtonSimple _closeButton;

		private Action _closeCallback;
		/// <summary>
		/// Guards Initialize so the button listeners are added only once, even if Initialize is
		/// called again.
		/// </summary>
		private InitializationFlag _init;
		private SessionManager _session;

		private Routine _fetchCoroutine;

		private const float ANIMATION_DURATION = 0.3f;

		/// <summary>
		/// These four fields are reset to null at the start of each fetch and act as the arrival
		/// markers checked by SetAndShowDataIfAllAvailable.
		/// </summary>
		private StatisticsData.TransactionMonthData _currentTransactions;
		private StatisticsData.TransactionMonthData _lastTransactions;

		private StatisticsData.NetworthMonthData _currentNetworth;
		private StatisticsData.NetworthMonthData _lastNetworth;

		public void Initialize(SessionManager session)
		{
			if (_init)
				return;
			_session = session;

			transform.SetAsLastSibling();
			gameObject.SetActive(false);
			_okButton.OnClick.AddListener(Close);
			_closeButton.OnClick.AddListener(Close);

			_init.Set();
		}
		
		public void ShowPanel(uint companyId, int currentMonth, Action closeCallback)
		{
			// Stored so Close can notify the caller; each ShowPanel call replaces the previous
			// callback.
			_closeCallback = closeCallback;
			transform.SetAsLastSibling();
			gameObject.SetActive(true);
			BlurredBackground.BlurBackground(false);
			
			// The groups are hidden before fetching so values from an earlier showing don't stay
			// visible while the new data loads.
			_expenses.Hide();
			_incomes.Hide();
			_profit.Hide();
			_networth.Hide();
		
			CoroutineManager.StartCoroutine(FetchData(companyId, currentMonth), gameObject);
		}

		public void Close()
		{
			// Tweens are killed before the panel is deactivated so that no group animation keeps
			// running on a hidden panel.
			_expenses.CancelAnimations();
			_incomes.CancelAnimations();
			_profit.CancelAnimations();
			_networth.CancelAnimations();

			if (_fetchCoroutine != null)
			{
				CoroutineManager.StopCoroutine(_fetchCoroutine);
			}

			BlurredBackground.SharpenBackground(true);
			gameObject.SetActive(false);
			_closeCallback?.Invoke();
		}

		private void AnimatePanels(bool animateIn)
		{
			// Groups start 0.3 s apart, with delays of 0, 0.3, 0.6 and 0.9 s and 0.3 s each, so
			// the time returned for networth marks the end of the staggered entry.
			_expenses.AnimateGroup(animateIn, ANIMATION_DURATION, 0);
			
			_incomes.AnimateGroup(animateIn, ANIMATION_DURATION, ANIMATION_DURATION);

			_profit.AnimateGroup(animateIn, ANIMATION_DURATION, 0.6f);

			var endTime = _networth.AnimateGroup(animateIn, ANIMATION_DURATION, ANIMATION_DURATION * 3);

			// Each ShowTendencies call takes the time returned by the previous call and returns
			// the next one, so the tendency arrows play group after group; animateIn is not passed
			// here.
			endTime = _expenses.ShowTendencies(ANIMATION_DURATION, endTime);
			endTime = _incomes.ShowTendencies(ANIMATION_DURATION, endTime);
			endTime = _profit.ShowTendencies(ANIMATION_DURATION, endTime);
			_networth.ShowTendencies(ANIMATION_DURATION, endTime);
		}

		private IEnumerator FetchData(uint companyId, int month)
		{
			// Clearing first means a reply from this fetch can't be combined with data kept from
			// an earlier showing.
			_currentTransactions = null;
			_lastTransactions = null;
			_currentNetworth = null;
			_lastNetworth = null;

			_session.StatRequests.RequestTransactionMonth(OnCurrentTransactionsReceived, companyId, month);
			// Requests are spaced 0.1 s apart, but the replies may still arrive in any order,
			// which the null checks in SetAndShowDataIfAllAvailable allow for.
			yield return new Wait(0.1f);

			// The previous month is month-1 as passed, so month 0 asks for month -1.
			_session.StatRequests.RequestTransactionMonth(OnPreviousTransactionsReceived, companyId, month-1);
			yield return new Wait(0.1f);

			_session.StatRequests.RequestNetworthMonth(OnCurrentNetworthReceived, companyId, month);
			yield return new Wait(0.1f);

			_session.StatRequests.RequestNetworthMonth(OnPreviousNetworthReceived, companyId, month-1);			
		}

		private void OnCurrentTransactionsReceived(string dataString)
		{
			// An empty reply is logged and dropped, which leaves the field null, so the report is
			// not shown for this fetch.
			if (dataString.Length == 0)
			{
				Debug.LogError("[MonthlyReportPanel]: Failed to retrieve current monthly transactions dataString.");
				return;
			}

			_currentTransactions = JsonConvert.DeserializeObject<StatisticsData.TransactionMonthData>(dataString);
			SetAndShowDataIfAllAvailable();
		}
		
		private void OnPreviousTransactionsReceived(string dataString)
		{
			if (dataString.Length == 0)
			{
				Debug.LogError("[MonthlyReportPanel]: Failed to retrieve last monthly transactions dataString.");
				return;
			}
			
			_lastTransactions = JsonConvert.DeserializeObject<StatisticsData.TransactionMonthData>(dataString);
			SetAndShowDataIfAllAvailable();
		}

		private void OnCurrentNetworthReceived(string dataString)
		{
			if (dataString.Length == 0)
			{
				Debug.LogError("[MonthlyReportPanel]: Failed to retrieve current monthly transactions dataString.");
				return;
			}

			_currentNetworth = JsonConvert.DeserializeObject<StatisticsData.NetworthMonthData>(dataString);
			SetAndShowDataIfAllAvailable();
		}
		
		private void OnPreviousNetworthReceived(string dataString)
		{
			if (dataString.Length == 0)
			{
				Debug.LogError("[MonthlyReportPanel]: Failed to retrieve last monthly transactions dataString.");
				return;
			}
			
			_lastNetworth = JsonConvert.DeserializeObject<StatisticsData.NetworthMonthData>(dataString);
			SetAndShowDataIfAllAvailable();
		}

		private void SetAndShowDataIfAllAvailable()
		{ 
			// Every callback calls this method, and all but the last of the four to arrive return
			// here.
			if (_currentNetworth == null || _lastNetworth == null || _currentTransactions == null || _lastTransactions == null)
				return;
			
			// The two arrays are parallel: index i of the last-month array pairs with index i of
			// the current-month array, in the order Wages, MaterialPurchases, FacilityPurchases,
			// Expenses.
			_expenses.SetData(
				new [] { _lastTransactions.Wages, _lastTransactions.MaterialPurchases, _lastTransactions.FacilityPurchases, _lastTransactions.Expenses }, 
				new [] {_currentTransactions.Wages, _currentTransactions.MaterialPurchases, _currentTransactions.FacilityPurchases, _currentTransactions.Expenses});
			
			_incomes.SetData(
				new [] { _lastTransactions.ModuleSales, _lastTransactions.ProductSales, _lastTransactions.Revenue }, 
				new [] {_currentTransactions.ModuleSales, _currentTransactions.ProductSales, _currentTransactions.Revenue});
			
			// Profit is Revenue plus Expenses as stored, so Revenue 1000 with Expenses -400 yields
			// 600.
			_profit.SetData(
				new [] { _lastTransactions.Revenue+_lastTransactions.Expenses }, 
				new [] {_currentTransactions.Revenue+_currentTransactions.Expenses});
			
			_networth.SetData(
				new [] { _lastNetworth.TotalNetWorth, _lastNetworth.growth }, 
				new [] {_currentNetworth.TotalNetWorth, _currentNetworth.growth});

			AnimatePanels(true);
		}
	}
}
