/*
 * Connects the market panel to the session's synchronized game state. State-sync watchers decode
 * FlatBuffers updates for companies, blueprints, market segments, segment expectations and market
 * discovery, and turn them into models stored in containers, several of which raise events that
 * the panel handles. Blueprints are split into the player's own and competitors' by comparing the
 * owner company ID with the player's company ID. Day changes from the game time manager go to the
 * panel, with an extra week notification on every seventh day, and that subscription is dropped
 * when the panel closes. The panel reads data back through the explicit IControl methods, which
 * query the containers or state sync and turn the current day into day or week ranges for
 * statistics requests.
 */
using System.Collections.Generic;
using GalroLio.Assets;
using GalroLio.Utilities;
using GalroLio.Backend;
using Utilities.Localization;
using UnityEngine;

namespace GalroLio.GUI {
    public class MarketPanelControl : MarketPanel.IControl {

        private MarketPanel _panel;
        private SessionManager _session;

        /// <summary>
        /// Competitor blueprints have no events wired to the panel, so the panel sees them only
        /// when it asks through the IControl methods.
        /// </summary>
        private BlueprintModelContainer _competitorBlueprints;
        private BlueprintModelContainer _playerBlueprints;

        /// <summary>
        /// Holds only BasicProduct market segments, because both segment handlers return early for
        /// other segment types.
        /// </summary>
        private ModelContainer<ProductMarketModel> _markets;
        /// <summary>
        /// A company is stored only once its net worth state is also available; see
        /// OnCompanyUpdated.
        /// </summary>
        private ModelContainer<CompanyModel> _companies;

        public const int WEEK_LENGTH_IN_DAYS = 7;
        /// <summary>
        /// 6 * 30 = 180 days; the sales graph range ends at the current day, so on day 200 it
        /// covers days 20 to 200.
        /// </summary>
        public const int SALES_GRAPH_DAYS_WINDOW = 6 * 30;
        public const int DEMAND_GRAPH_DAYS_WINDOW = 6 * 30;
        public const int AVG_DEMAND_WINDOW = 30;
        /// <summary>
        /// Number of weeks in the range requested by RequestProductWeekGraph.
        /// </summary>
        public const int WEEKS_IN_GRAPH = 6;

        public MarketPanelControl(MarketPanel panel, uint companyID, SessionManager session) {
            _panel = panel;
            _session = session;

            _competitorBlueprints = new BlueprintModelContainer();
            _playerBlueprints = new BlueprintModelContainer();
            // Handlers are attached before the state watchers below are registered, so models
            // those watchers produce are reported to the panel.
            _playerBlueprints.ModelAdded += _panel.OnPlayerProductAdded;
            _playerBlueprints.ModelUpdated += _panel.OnPlayerProductUpdated;
            _playerBlueprints.ModelRemoved += _panel.OnPlayerProductRemoved;

            _markets = new ModelContainer<ProductMarketModel>();
            _markets.ModelAdded += _panel.OnMarketAdded;
            _markets.ModelUpdated += _panel.OnMarketUpdated;
            _companies = new ModelContainer<CompanyModel>();

            // The panel gets this control and the game database before any state watcher is
            // registered.
            _panel.Initialize(this, _session.GameDB);

            // fetch initial data
            PanelStateWatcher.WatchUpdates(panel, _session.StateSync,
                OnCompanyUpdated, StateType.Company);
            // Deletions are watched separately from updates, each per state type.
            PanelStateWatcher.WatchDeletions(panel, _session.StateSync,
                OnCompanyDeleted, StateType.Company);
            PanelStateWatcher.WatchUpdates(panel, _session.StateSync,
                OnBlueprintUpdated, StateType.BlueprintDefinition);
            // Blueprint definition updates and mill state updates share one handler, which
            // rebuilds the whole model by entity ID.
            PanelStateWatcher.WatchUpdates(panel, _session.StateSync,
                OnBlueprintUpdated, StateType.BlueprintMillStateType);
            PanelStateWatcher.WatchUpdates(panel, _session.StateSync,
                OnMarketSegmentUpdated, StateType.MarketSegmentStateType);
            PanelStateWatcher.WatchUpdates(panel, _session.StateSync,
                OnMarketSegmentExpectationsUpdated, StateType.MarketSegmentExpectationsStateType);
            PanelStateWatcher.WatchUpdates(panel, _session.StateSync,
                OnMarketDiscoveryUpdated, StateType.MarketDiscoveryStateType);
            // Only deletions of the blueprint definition state remove a blueprint; mill state
            // deletions are not watched.
            PanelStateWatcher.WatchDeletions(panel, _session.StateSync,
                OnBlueprintRemoved, StateType.BlueprintDefinition);

            _session.GameTimeManager.DayChanged += OnDayChanged;
            // Unsubscribing on close stops the game time manager from calling into a closed panel.
            _panel.PanelClosed += () => _session.GameTimeManager.DayChanged -= OnDayChanged;

            // Run once at once with the current day, so the panel shows the day without waiting
            // for the next change, and also gets a week notification if today falls on a week
            // boundary.
            OnDayChanged(_session.GameTimeManager.Day);
            _panel.SelectFirstMarketIfNoneSelected();
        }

        /// <summary>
        /// Builds the market model from the segment state alone; segments of any type other than
        /// BasicProduct are ignored.
        /// </summary>
        private void OnMarketSegmentUpdated(uint entityID, FlatBuffers.ByteBuffer buffer) {

            var state = engineflats.MarketSegmentState.GetRootAsMarketSegmentState(buffer);
            if (state.Type != engineflats.MarketSegmentType.BasicProduct) {
                return;
            }
            ProductMarketModel productMarketModel = ProductMarketModelBuilder.CreateProductMarketModel(
                entityID, state, _session);
            _markets.UpdateOrAddModel(productMarketModel);
        }

        private void OnMarketSegmentExpectationsUpdated(uint entityID, FlatBuffers.ByteBuffer buffer) {
            // The expectations buffer carries no segment type, so the segment state of the same
            // entity is read from state sync to filter by type and to build a model that combines
            // both states.
            var stateBuffer = _session.StateSync.GetStateOfObject(entityID, StateType.MarketSegmentStateType);
            var state = engineflats.MarketSegmentState.GetRootAsMarketSegmentState(stateBuffer);
            if (state.Type != engineflats.MarketSegmentType.BasicProduct) {
                return;
            }
            var expectationState = engineflats.MarketSegmentExpectationsState.GetRootAsMarketSegmentExpectationsState(buffer);
            ProductMarketModel productMarketModel = ProductMarketModelBuilder.CreateProductMarketModel(
                entityID, state, expectationState, _session);
            _markets.UpdateOrAddModel(productMarketModel);
        }

        /// <summary>
        /// Discovery state goes to the panel as decoded FlatBuffers data, without a model or
        /// container.
        /// </summary>
        private void OnMarketDiscoveryUpdated(uint entityID, FlatBuffers.ByteBuffer buffer) {
            var state = engineflats.MarketDiscoveryState.GetRootAsMarketDiscoveryState(buffer);
            _panel.OnMarketDiscoveryUpdated(state);
        }

        /// <summary>
        /// The incoming buffer is not used; the model is rebuilt from the session by entity ID,
        /// which works for both watched blueprint state types.
        /// </summary>
        private void OnBlueprintUpdated(uint entityID, FlatBuffers.ByteBuffer buffer) {
            var blueprintModel = BlueprintModelBuilder.CreateBlueprintModel(entityID, _session);
            // find out if it is player's blueprint or a competitor's
            if (blueprintModel.OwnerCompnayID == _session.PlayerData.Value.CompanyID) {
                // Player blueprints still in the design phase are kept out of the list, and one
                // that returns to the design phase is removed if it was listed.
                if (blueprintModel.Phase != engineflats.BlueprintDefinitionPhase.DesignPhase) {
                    _playerBlueprints.UpdateOrAdd(blueprintModel);
                } else {
                    if (_playerBlueprints.FindModel(blueprintModel.ID) != null) {
                        _playerBlueprints.RemoveModel(blueprintModel.ID);
                    }
                }
            } else {
                // Competitor blueprints are stored whatever their phase.
                _competitorBlueprints.UpdateOrAdd(blueprintModel);
            }
        }
        /// <summary>
        /// RemoveModel reports whether the ID was found, so the player container is tried only when
        /// the competitor container did not hold it.
        /// </summary>
        private void OnBlueprintRemoved(uint entityID) {
            var wasCompetitor = _competitorBlueprints.RemoveModel(entityID);
            if (!wasCompetitor) {
                _playerBlueprints.RemoveModel(entityID);
            }
        }

        private void OnCompanyUpdated(uint entityID, FlatBuffers.ByteBuffer companyBuffer) {
            // The work is deferred through PlayerData.WhenAvailable, and a company is built only
            // when its net worth state exists; otherwise the update is logged and dropped.
            _session.PlayerData.WhenAvailable(d => {
                FlatBuffers.ByteBuffer nwBuffer;
                if (_session.StateSync.TryGetStateOfObject(entityID, StateType.NetWorthStateType, out nwBuffer)) {
                    var companyModel = CompanyModelBuilder.CreateCompanyModel(entityID, companyBuffer, nwBuffer,
                        _session);

                    // UpdateModel returns false for an unknown ID, and the model is then added
                    // instead.
                    if (!_companies.UpdateModel(companyModel)) {
                        _companies.AddModel(companyModel);
                    }
                } else {
                    Debug.LogError("Company state has been updated but associated NetWorth state was missng!");
                }
            });
        }
        private void OnCompanyDeleted(uint entityID) {
            _companies.RemoveModelByID(entityID);
        }

        /// <summary>
        /// Example: day 14 gives 14 % 7 == 0, so OnWeekPassed(2) follows the day notification; day
        /// 0 also counts as a boundary and reports week 0.
        /// </summary>
        private void OnDayChanged(uint day) {
            _panel.OnDayPassed(day);

            if (day % MarketPanelControl.WEEK_LENGTH_IN_DAYS == 0) {
                _panel.OnWeekPassed(Mathf.FloorToInt(day / (float)MarketPanelControl.WEEK_LENGTH_IN_DAYS));
            }
        }

        // COMMANDS

        BlueprintModel MarketPanel.IControl.GetBlueprint(uint id) {
            // try own products first
            var model = _playerBlueprints.FindModel(id);
            // Null when neither container holds the ID.
            if (model != null)
                return model;

            // competitor's then
            model = _competitorBlueprints.FindModel(id);
            return model;
        }
        void MarketPanel.IControl.SetProductDiscount(uint blueprintID, int discount) {
            _session.MsgSender.SendSetProductDiscount(blueprintID, discount);
        }

        void MarketPanel.IControl.RequestProductGraph(HttpRequestManager.Receiver receiver, uint blueprintID) {
            // Start is the current day minus 180, with no clamp, so on day 30 the range is -150 to
            // 30.
            var startDay = (int)_session.GameTimeManager.Day - SALES_GRAPH_DAYS_WINDOW;
            var endDay = (int)_session.GameTimeManager.Day;

            _session.StatRequests.RequestProductGraph(receiver, blueprintID, startDay, endDay);
        }

        /// <summary>
        /// Example: day 20 gives currentWeek 2, endWeek 3 and startWeek 3 - 6 = -3, a six-week
        /// range that ends just after the current week; the week numbers are passed to
        /// RequestProductMonthGraph as they are.
        /// </summary>
        void MarketPanel.IControl.RequestProductWeekGraph(HttpRequestManager.Receiver receiver, uint blueprintID) {
            var currentDay = (int)_session.GameTimeManager.Day;
            var currentWeek = currentDay / WEEK_LENGTH_IN_DAYS;
            var endWeek = currentWeek + 1;
            var startWeek = endWeek - WEEKS_IN_GRAPH;
            _session.StatRequests.RequestProductMonthGraph(receiver, blueprintID, startWeek, endWeek);

        }

        void MarketPanel.IControl.RequestFunctionShares(HttpRequestManager.Receiver receiver, uint functionID) {
            // Despite the names, both values are day numbers: on day 20 the range is days 13 to
            // 20, and on day 3 the start is clamped to 0.
            var startWeek = Mathf.Clamp((int)_session.GameTimeManager.Day - WEEK_LENGTH_IN_DAYS, 0, int.MaxValue);
            var endWeek = (int)_session.GameTimeManager.Day;

            _session.StatRequests.RequestFunctionShares(receiver, functionID, startWeek, endWeek);
        }

        void MarketPanel.IControl.RequestFunctionMonth(HttpRequestManager.Receiver receiver, uint functionID, int month) {
            // The month argument is passed unchanged to RequestFunctionQuarter.
            _session.StatRequests.RequestFunctionQuarter(receiver, functionID, month);
        }

        void MarketPanel.IControl.RequestProductMonth(HttpRequestManager.Receiver receiver, uint blueprintID, int month) {
            _session.StatRequests.RequestProductMonth(receiver, blueprintID, month);
        }

        void MarketPanel.IControl.RequestMarketDemand(HttpRequestManager.Receiver receiver, uint marketSegmentID) {
            // Same 180-day window as the sales graph, also without a clamp at zero.
            var startDay = (int)_session.GameTimeManager.Day - DEMAND_GRAPH_DAYS_WINDOW;
            var endDay = (int)_session.GameTimeManager.Day;

            _session.StatRequests.RequestMarketDemand(receiver, marketSegmentID, startDay, endDay);
        }

        int MarketPanel.IControl.GetCurrentWeek() {
            // Integer division: day 13 gives week 1 and day 14 gives week 2.
            return (int)_session.GameTimeManager.Day / WEEK_LENGTH_IN_DAYS;
        }

        uint MarketPanel.IControl.GetCurrentDay() {
            return _session.GameTimeManager.Day;
        }

        uint MarketPanel.IControl.GetMarketSegmentIdForProductType(uint productTypeID) {
            // Scans every market segment state on each call and returns the entity ID of the first
            // BasicProduct segment whose MarketID matches.
            var markets = _session.StateSync.GetStatesOfType(StateType.MarketSegmentStateType);
            foreach (var state in markets.States) {
                var segment = engineflats.MarketSegmentState.GetRootAsMarketSegmentState(state.Value);
                if (segment.Type == engineflats.MarketSegmentType.BasicProduct) {
                    if (segment.MarketID == productTypeID) {
                        return state.Key;
                    }
                }
            }
            // 0 means no matching segment was found.
            return 0;
        }

        ProductMarketModel MarketPanel.IControl.GetMarketModelForProductType(ushort productTypeID) {
            // Builds a fresh model from the segment state alone, rather than taking one from
            // _markets; null when no BasicProduct segment matches.
            var markets = _session.StateSync.GetStatesOfType(StateType.MarketSegmentStateType);
            foreach (var state in markets.States) {
                var segment = engineflats.MarketSegmentState.GetRootAsMarketSegmentState(state.Value);
                if (segment.Type == engineflats.MarketSegmentType.BasicProduct) {
                    if (segment.MarketID == productTypeID) {
                        return ProductMarketModelBuilder.CreateProductMarketModel(state.Key, segment, _session);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Player blueprints come first in the result, then competitors'; either container lookup
        /// may give null, which the lambda skips.
        /// </summary>
        BlueprintModel[] MarketPanel.IControl.GetAllBlueprintsWithProductID(ushort productTypeID) {
            List<BlueprintModel> result = new List<BlueprintModel>();
            System.Action<ModelContainer<BlueprintModel>> processContainer = (container) => {
                if (container != null) {
                    for (int i = 0; i < container.Count; i++) {
                        result.Add(container[i]);
                    }
                }
            };
            var models = _playerBlueprints.FindModelContainer(productTypeID);
            processContainer(models);

            models = _competitorBlueprints.FindModelContainer(productTypeID);
            processContainer(models);

            return result.ToArray();
        }

        CompanyModel MarketPanel.IControl.GetCompanyModel(uint companyID) {
            // Null for a company that has not been stored yet, for example one whose net worth
            // state was missing.
            var index = _companies.FindIndexByID(companyID);
            if (index >= 0) {
                return _companies[index];
            } else {
                return null;
            }
        }

        ProductType MarketPanel.IControl.GetProductTypeWithID(ushort id) {
            return _session.GameDB.ProductTypes.Find(id);
        }

        BlueprintModel[] MarketPanel.IControl.GetAllBlueprintsFromCompnay(uint companyID) {
            // For the player's company this returns every listed player blueprint, which never
            // includes those in the design phase because they are kept out of the container.
            if (_session.PlayerData.Value.CompanyID == companyID) {
                return _playerBlueprints.CollectModels();
            } else {
                return _competitorBlueprints.CollectModelsWithCompanyID(companyID);
            }
        }
    }
}
