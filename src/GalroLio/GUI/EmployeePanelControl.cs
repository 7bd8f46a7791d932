/*
 * Connects the employee panel to the game session. It initializes the panel, keeps the panel's
 * list in sync through StateSync callbacks for employee and AI state, and turns panel requests
 * into session messages and outline changes. The constructor registers five callbacks and fills
 * the list, and the panel's PanelClosed event unregisters the same five in OnClosed. Employee
 * models are built anew from session state on each request. Assignment choices pass through
 * ChoiceFilterFunction, which admits a production or research workplace only while nobody is
 * assigned to it, and any logistics workplace.
 */
#nullable enable
namespace GalroLio.GUI {

using engineflats;
using GalroLio;
using UnityEngine;

public class EmployeePanelControl : EmployeePanel.IControl {

    private EmployeePanel _panel;
    private SessionManager _session;

    /// <summary>
    /// Holds the single entity currently outlined for assignment; together with
    /// _assignmentOutlineColor it records what must be removed before the next outline is pushed.
    /// </summary>
    private EntityIDFilter _entityFilter = new EntityIDFilter();
    private Color _assignmentOutlineColor;

    /// <summary>
    /// HighlightEntity treats 0 as no entity.
    /// </summary>
    private uint _highlightedEntity;
    
    private PersonnelPanelControl? _personnelPanelControl;

    public EmployeePanelControl(EmployeePanel panel, SessionManager session) {
        this._panel = panel;
        this._session = session;

        this._panel.PanelClosed += this.OnClosed;

        this._panel.InitializePanel(
            this,
            session.GameDB,
            this._session.AssetDB.UIAssets,
            session.GameState.MainGame.InteractionState,
            this.ChoiceFilterFunction
        );

        this._session.StateSync.RegisterStateUpdateCallback(
            StateType.Employee, 
            OnEmployeeUpdated);

        this._session.StateSync.RegisterStateUpdateCallback(
            StateType.AIStateType, 
            OnEmployeeUpdated);

       

        this._session.StateSync.RegisterStateCreatedCallback(
            StateType.AIStateType, 
            this.OnEmployeeCreated);

        this._session.StateSync.RegisterStateCreatedCallback(
            StateType.Employee, 
            this.OnEmployeeCreated);

        this._session.StateSync.RegisterStateDeletedCallback(
            StateType.Employee, 
            this.OnEmployeeDeleted);

        // The count is read straight from the employee states so the panel shows it before any
        // create or delete callback runs.
        this._panel.CurrentEmployeeCount = this._session.StateSync.GetStatesOfType(StateType.Employee).States.Count;
        this._panel.FillEmployeeList();
    }

    private void OnClosed() {
        this._session.StateSync.UnregisterStateUpdateCallback(
            StateType.Employee, 
            this.OnEmployeeUpdated);

         this._session.StateSync.UnregisterStateUpdateCallback(
            StateType.AIStateType, 
            this.OnEmployeeUpdated);

        

         this._session.StateSync.UnregisterStateCreatedCallback(
            StateType.Employee, 
            this.OnEmployeeCreated);

        this._session.StateSync.UnregisterStateDeletedCallback(
            StateType.Employee, 
            this.OnEmployeeDeleted);

        this._session.StateSync.UnregisterStateCreatedCallback(
            StateType.AIStateType, 
            this.OnEmployeeCreated);
    }

    private void OnEmployeeCreated(uint employeeID) {
        // The model is built one frame after the state is created instead of inside the callback,
        // and the count is refreshed at the same time.
        GenericSingletonBehaviour<ExecutionDelayer>.Instance.ExecuteNextFrame(() => {
            this._panel.AddNewEmployee(EmployeeModelBuilder.CreateEmployeeModel(employeeID, this._session), true);
            this._panel.CurrentEmployeeCount = this._session.StateSync.GetStatesOfType(StateType.Employee).States.Count;

        });

    }

    /// <summary>
    /// Updates to either employee or AI state refresh the same list entry; the state buffer itself
    /// is not read here.
    /// </summary>
    private void OnEmployeeUpdated(uint entityID, FlatBuffers.ByteBuffer stateBuf) {
        this._panel.UpdateEmployeeInList(entityID);
    }

    private void OnEmployeeDeleted(uint entityID) {
        this._panel.RemoveEmployeeFromList(entityID);
        this._panel.CurrentEmployeeCount = this._session.StateSync.GetStatesOfType(StateType.Employee).States.Count;
    }

    void EmployeePanel.IControl.Fire(uint id) {
        this._session.MsgSender.SendFireEmployeeMessage(id);
    }

    void EmployeePanel.IControl.OpenPersonnelPanel() {
        this._session.GameState.MainGame.OpenPersonnelPanel();
    }

    public EmployeeModel[] GetEmployees() {
        var employeeModels = new System.Collections.Generic.List<EmployeeModel>();
        var employees = this._session.StateSync.GetStatesOfType(StateType.Employee);
        foreach (var empID in employees.States.Keys) {
            employeeModels.Add(EmployeeModelBuilder.CreateEmployeeModel(empID, this._session));
        }

        return employeeModels.ToArray();
    }

    public EmployeeModel GetEmployee(uint employeeID) {
        return EmployeeModelBuilder.CreateEmployeeModel(employeeID, this._session);
    }

    void EmployeePanel.IControl.SetWorkplace(uint employeeID, uint workplaceID) {
        this._session.MsgSender.SendSetAIWorkplace(employeeID, workplaceID);
    }

    AIEnvironment EmployeePanel.IControl.GetAIEnvironmentForEntity(uint entityID) {
        AssetUtility.GetObjectNameAndIconFromID(
            entityID, 
            out var name, 
            out var icon, 
            this._session.GameDB, 
            this._session.StateSync, 
            "???");

        var model = new AIEnvironment {
            Icon = icon,
            ID = entityID,
            Name = name
        };

        return model;
    }

    void EmployeePanel.IControl.SetOutlinesForEntity(uint entity, Color col) {
        // Removal uses the previous filter and color, so it must run before either is replaced;
        // otherwise the old outline would stay pushed.
        this._session.ObjLookManager.RemoveFilteredOutlines(this._entityFilter, this._assignmentOutlineColor);
        this._entityFilter.SetFilter(new uint[]{ entity });
        this._assignmentOutlineColor = col;
        this._session.ObjLookManager.PushFilteredOutlines(_entityFilter, this._assignmentOutlineColor);
    }

    void EmployeePanel.IControl.ClearOutlines() {
        this._session.ObjLookManager.RemoveFilteredOutlines(this._entityFilter, this._assignmentOutlineColor);
    }

    void EmployeePanel.IControl.HighlightEntity(uint entityID) {
        // A nonzero ID outlines that entity. 0 clears the outline of the previously highlighted
        // entity, if there is one, and refreshes the current outlines. Either way the given ID is
        // stored for the next clear.
        if (entityID > 0) {
            this._session.OutlineManager.SetObjectOutline(entityID, true, this._session.AssetDB.UIAssets.TurquoiseBright);
        }
        else if (this._highlightedEntity > 0) {
            this._session.OutlineManager.SetObjectOutline(this._highlightedEntity, false);
            this._session.ObjLookManager.UpdateCurrentOutlines();
        }

        this._highlightedEntity = entityID;
    }
    
    bool EmployeePanel.IControl.IsEntityAssignable(uint entityID) {
        // An entity counts as assignable when it has production, research or logistics workplace
        // state, whatever its current occupancy; ChoiceFilterFunction adds the occupancy test.
        if(entityID == 0)
            return false;

        return  this._session.StateSync.HasObjectState(entityID, StateType.ProductionWorkplaceStateType) || 
                this._session.StateSync.HasObjectState(entityID, StateType.ResearchWorkplaceStateType) ||
                this._session.StateSync.HasObjectState(entityID, StateType.LogisticsWorkplace);
    }

    private bool ChoiceFilterFunction(uint entityID) {
        FlatBuffers.ByteBuffer stateBuf;

        //Logistics jobs are foyers so they're always applicable
        if (this._session.StateSync.TryGetStateOfObject(entityID, StateType.LogisticsWorkplace, out stateBuf)) {
            return true;
        }
        else if (this._session.StateSync.TryGetStateOfObject(entityID, StateType.ProductionWorkplaceStateType, out stateBuf)) {
            var state = engineflats.ProductionWorkplace.GetRootAsProductionWorkplace(stateBuf);
            return (state.AssignedEmployee == 0);
        }
        else if (this._session.StateSync.TryGetStateOfObject(entityID, StateType.ResearchWorkplaceStateType, out stateBuf)) {
            var state = engineflats.ResearchWorkplace.GetRootAsResearchWorkplace(stateBuf);
            return (state.AssignedEmployee == 0);
        }

        return false;
    }
}

}
