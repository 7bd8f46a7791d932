/*
 * Supplies the balance panel with game time and statistics requests for the player's company, and
 * rebuilds the company model whenever its company or net worth state changes. The constructor
 * initializes the panel and subscribes to day changes until the panel closes. It then triggers one
 * day refresh and one month refresh straight away.
 */
using GalroLio.Backend;
using UnityEngine;

namespace GalroLio.GUI
{
    public class BalancePanelControl : BalancePanel.IControl
    {
        public BalancePanelControl(SessionManager session, BalancePanel panel)
        {
            _session = session;
            _panel = panel;
            _panel.Initialize(this);

            PanelStateWatcher.WatchUpdates(_panel, session.PlayerData.Value.CompanyID, 
                _session.StateSync, OnCompanyUpdated, StateType.Company);
            PanelStateWatcher.WatchUpdates(_panel, session.PlayerData.Value.CompanyID,
                _session.StateSync, OnNetworthUpdated, StateType.NetWorthStateType);

            _session.GameTimeManager.DayChanged += OnDayChanged;
            // Unsubscribes on close so the time manager stops calling into a closed panel.
            _panel.PanelClosed += () => _session.GameTimeManager.DayChanged -= OnDayChanged;

            OnDayChanged(_session.GameTimeManager.Day);
            // The first month refresh uses the day divided by 30 and floored; for example, day 65
            // gives month 2.
            _panel.OnMonthPassed(Mathf.FloorToInt(_session.GameTimeManager.Day / 30f));
        }

        private void OnDayChanged(uint day)
        {
            _panel.OnDayPassed(day);
            // Every 30th day, including day 0, also refreshes the month widgets with the time
            // manager's month.
            if (day % 30 == 0)
            {
                _panel.OnMonthPassed((int)_session.GameTimeManager.Month);
            }
        }

        private void OnCompanyUpdated(uint entityID, FlatBuffers.ByteBuffer companyBuffer)
        {
            // Each watcher reads the other state from the synchronizer, so the model is always
            // built from both states, whichever one changed.
            var networthState = _session.StateSync.GetStateOfObject(entityID, StateType.NetWorthStateType);
            CompanyModel newCompany = CompanyModelBuilder.CreateCompanyModel(entityID, companyBuffer, networthState, _session);
            _panel.UpdateCompany(newCompany);
        }

        private void OnNetworthUpdated(uint entityID, FlatBuffers.ByteBuffer networthBuffer)
        {
            var companyState = _session.StateSync.GetStateOfObject(entityID, StateType.Company);
            CompanyModel newCompany = CompanyModelBuilder.CreateCompanyModel(entityID, companyState, networthBuffer, _session);
            _panel.UpdateCompany(newCompany);
        }

        int BalancePanel.IControl.GetCurrentMonth()
        {
            return (int)_session.GameTimeManager.Month;
        }

        void BalancePanel.IControl.RequestNetworthGraph(HttpRequestManager.Receiver receiver)
        {
            // The +1 makes the range span 90 day numbers; for example, day 100 gives days 11 to
            // 100.
            int startDay = (int)_session.GameTimeManager.Day - NETWORTH_DAYS_WINDOW + 1;
            int endDay = (int)_session.GameTimeManager.Day;
            _session.StatRequests.RequestNetworthGraph(receiver, startDay, endDay);
        }

        void BalancePanel.IControl.RequestTransactionMonth(HttpRequestManager.Receiver receiver, int month)
        {
            _session.StatRequests.RequestTransactionMonth(receiver, _session.PlayerData.Value.CompanyID, month);
        }

        void BalancePanel.IControl.RequestNetworthMonth(HttpRequestManager.Receiver receiver, int month)
        {
            _session.StatRequests.RequestNetworthMonth(receiver, _session.PlayerData.Value.CompanyID, month);
        }

        void BalancePanel.IControl.RequestTransactionGraph(HttpRequestManager.Receiver receiver)
        {
            // For example, day 200 gives start day 20 and end day 200.
            int startDay = (int)_session.GameTimeManager.Day - CASHFLOW_DAYS_WINDOW;
            int endDay = (int)_session.GameTimeManager.Day;
            _session.StatRequests.RequestTransactionGraph(receiver, _session.PlayerData.Value.CompanyID, startDay, endDay);
        }

#region Members
        public const int NETWORTH_DAYS_WINDOW = 90;
        public const int CASHFLOW_DAYS_WINDOW = 180;

        private BalancePanel _panel;
        private SessionManager _session;

#endregion
    }
}
