/*
 * Shows a logistics workplace's assigned employees and an indicator for its logistics reach while
 * the panel is open. LogisticsWorkplacePanelControl ties these together. Its constructor
 * initializes the panel, declares the panel's dependency on the entity's LogisticsWorkplace state
 * and rebuilds the employee list whenever that state updates. The panel reaches back only through
 * IControl, which the control forwards to the session's LogisticsRangeDisplay. That shared display
 * keeps one indicator at a time and lets a pinned indicator block non-fixed show and hide
 * requests.
 */
using GalroLio.Utilities;
using Color = UnityEngine.Color;
using engineflats;
using FlatBuffers;
using Localizer = Utilities.Localization.Localizer;
using UnityEngine;

namespace GalroLio.GUI
{
    public class LogisticsRangeDisplay
    {
        private SessionManager _session;
        private GameObject     _rangeIndicator;
        private MeshRenderer   _rangeIndicatorRenderer;
        private GameObject     _fixObject;
        private Material       _rangeMaterial;

        public LogisticsRangeDisplay(SessionManager session)
        {
            _session = session;
        }

        /// <summary>
        /// Reads the entity's synced EntitiesInReach state and returns its tile reach. It returns 0
        /// when no such state exists, and the panel treats 0 as nothing to show.
        /// </summary>
        public int GetLogisticsRange(uint entityID)
        {
            ByteBuffer logisticsInReach;
            if (_session.StateSync.TryGetStateOfObject(entityID, StateType.EntitiesInReachStateType, out logisticsInReach))
            {
                EntitiesInReach logisticsInReachData = EntitiesInReach.GetRootAsEntitiesInReach(logisticsInReach);
                return logisticsInReachData.NumTilesReach;
            }
            return 0;
        }

        /// <summary>
        /// A non-fixed request is ignored while an indicator is pinned to an entity. Only the first
        /// show spawns the indicator and sets its _reach value. Later calls keep the existing
        /// indicator and range, though a fixed request still updates the pinned entity.
        /// </summary>
        public void ShowRangeIndicator(uint entityID, int range, bool fixOnEntity)
        {
            if (!fixOnEntity && _fixObject != null)
            {
                return;
            }

            GameObject entityGameObj = _session.IDManager.GetObject(entityID);
            if (_rangeIndicator == null)
            {
                _rangeIndicator         = _session.AssetDB.LogisticsRangeIndicator.Spawn(entityGameObj.transform);
                _rangeIndicatorRenderer = _rangeIndicator.GetComponent<MeshRenderer>();
                // Renderer.material returns this renderer's own material instance, so setting
                // _reach does not change the shared material.
                _rangeMaterial          = _rangeIndicatorRenderer.material;
                _rangeMaterial.SetFloat("_reach", range);
            }

            if (fixOnEntity)
            {
                _fixObject = entityGameObj;
            }
        }

        /// <summary>
        /// Counterpart of ShowRangeIndicator. A non-fixed hide leaves a pinned indicator alone,
        /// while a fixed hide recycles the indicator and clears the pin.
        /// </summary>
        public void HideRangeIndicator(bool hideFixedOnEntity)
        {
            if (!hideFixedOnEntity && _fixObject != null)
            {
                return;
            }

            if (_rangeIndicator != null)
            {
                _rangeIndicatorRenderer = null;
                _rangeIndicator.Recycle();
                _rangeIndicator = null;
                _fixObject      = null;
            }
        }
    }

    [GUIElement(Type = ElementType.Panel)]
    public class LogisticsWorkplacePanel : GUIPanel
    {
        [HeaderAttribute("Logistics Workplace Panel")]
        [SerializeField] AssignedEmployeeWidget _employees;

        public interface IControl
        {
            int GetLogisticsRange(uint entityID);
            void ShowRangeIndicator(int range);
            void HideRangeIndicator();
        }

        private IControl _control;

        public override string GetPanelName()
        {
            return Localizer.Instance["TITLE_LogisticsWorkplace"];
        }

        public void Initialize(SessionManager session, uint entityID, IControl control)
        {
            _control = control;

            _employees.Initialize(session, entityID);

            // Shows the range indicator only when the entity reports a positive reach.
            int range = _control.GetLogisticsRange(entityID);
            if (range > 0)
            {
                _control.ShowRangeIndicator(range);
            }
        }

        /// <summary>
        /// Closing the panel removes its indicator through the control.
        /// </summary>
        protected override void Close_Impl()
        {
            _control.HideRangeIndicator();
        }

        public void UpdateAssignedEmployees(EmployeeModel[] employees)
        {
            _employees.UpdateAssignedEmployees(employees);
        }
    }

    public class LogisticsWorkplacePanelControl : LogisticsWorkplacePanel.IControl
    {
        private LogisticsWorkplacePanel _panel;
        private SessionManager _session;
        private uint _entityID;
        private GameObject     _rangeIndicator;
        private MeshRenderer   _rangeIndicatorRenderer;

        public LogisticsWorkplacePanelControl(uint entityID, SessionManager session, LogisticsWorkplacePanel panel)
        {
            _entityID = entityID;
            _session = session;
            _panel = panel;
            _panel.Initialize(session, entityID, this);

            PanelStateDependency.Declare(_panel, entityID, session.StateSync,
                StateType.LogisticsWorkplace
            );

            // Watch for updates (employee assignment changes, etc.)
            PanelStateWatcher.WatchUpdates(_panel, entityID, session.StateSync, OnLogisticsWorkplaceUpdated,
                StateType.LogisticsWorkplace);
        }

        /// <summary>
        /// Decodes the LogisticsWorkplace table and builds one EmployeeModel per listed employee
        /// ID, in order. It then pushes the whole array to the panel, and an empty list yields an
        /// empty array.
        /// </summary>
        void OnLogisticsWorkplaceUpdated(uint entityID, ByteBuffer buffer)
        {
            LogisticsWorkplace logisticsWorkplaceData = LogisticsWorkplace.GetRootAsLogisticsWorkplace(buffer);
            EmployeeModel[] employees = new EmployeeModel[logisticsWorkplaceData.EmployeesLength];
            for (var i = 0; i < logisticsWorkplaceData.EmployeesLength; i++)
            {
                var entityId = logisticsWorkplaceData.Employees(i);
                employees[i] = EmployeeModelBuilder.CreateEmployeeModel(entityId, _session);
            }

            _panel.UpdateAssignedEmployees(employees);
        }

        public int GetLogisticsRange(uint entityID)
        {
            return _session.LogisticsRangeDisplay.GetLogisticsRange(entityID);
        }

        public void ShowRangeIndicator(int range)
        {
            // Always pins the indicator, so non-fixed requests cannot replace or hide it while
            // this panel is open.
            _session.LogisticsRangeDisplay.ShowRangeIndicator(_entityID, range, fixOnEntity: true);
        }

        public void HideRangeIndicator()
        {
            _session.LogisticsRangeDisplay.HideRangeIndicator(hideFixedOnEntity: true);
        }
    }
}
