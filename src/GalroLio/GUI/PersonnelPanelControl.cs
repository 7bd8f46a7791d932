/*
 * Connects the personnel panel to the server. Applicant state updates and deletions from the state
 * synchronizer become ApplicantModels in a container, and the container's events drive the panel's
 * rows. A hire click sends a request, and the reply opens the hired employee's panel. If the reply
 * names an entity whose Employee state has not arrived yet, the control waits for that state
 * update before it opens the panel.
 */
using engineflats;

namespace GalroLio.GUI
{
    public class PersonnelPanelControl : PersonnelPanel.IControl
    {
        private PersonnelPanel _panel;
        private MessageSender _msgSender;
        private StateSynchronizer _stateSync;
        private SessionManager _session;

        private OpenObjectPanelInteraction _interaction;

        private ModelContainer<ApplicantModel> _applicants;

        private ushort _hireRequestId;
        
        private uint _waitingEntity;

        

        public PersonnelPanelControl(PersonnelPanel panel, SessionManager session)
        {
            _panel = panel;
            _session = session;
            _msgSender = session.MsgSender;
            
            _interaction = _session.GameState.MainGame.InteractionState.General.OpenPanelInteractions;
            _stateSync = session.StateSync;
            _applicants = new ModelContainer<ApplicantModel>();
            _applicants.ModelAdded +=  panel.OnApplicantAdded;
            _applicants.ModelRemoved +=  panel.OnApplicantRemoved;
            _applicants.ModelUpdated +=  panel.OnApplicantUpdated;
            panel.SetControl(this);
            
            // These overloads pass entity 0, so updates and deletions for every applicant are
            // watched while the panel is open.
            PanelStateWatcher.WatchUpdates(panel, _stateSync, OnApplicantStateUpdate, StateType.ApplicantStateType);
            PanelStateWatcher.WatchDeletions(panel, _stateSync, OnApplicantDeleted, StateType.ApplicantStateType);
        }


        void PersonnelPanel.IControl.Hire(uint id)
        {
            // Only the latest request ID is kept, so a reply to an earlier hire is dropped once a
            // newer request has been sent.
            _hireRequestId = _msgSender.Requests.SendHireEmployeeRequest(id, this.HireEmployeeRequestReceived);
        }

        private void HireEmployeeRequestReceived(ushort requestId, byte[] content, int offset)
        {
            if (requestId != _hireRequestId)
            {
                return;
            }

            FlatBuffers.ByteBuffer bb = new FlatBuffers.ByteBuffer(content, offset);

            var msg = UIntMessage.GetRootAsUIntMessage(bb);
            uint id = msg.UintData;
            if (_session.IDManager.DoesIDExist(id) && _session.StateSync.HasObjectState(id, StateType.Employee))
            {
                _interaction.OpenPanel(id);
            }
            else
            {
                // The ID and the callback stay in place until that entity's Employee state update
                // arrives. The callback then opens the panel and unregisters itself.
                _waitingEntity = id;
                _stateSync.RegisterStateUpdateCallback(StateType.Employee, OnHiredEmployeeStateUpdate);
            }
        }

        private void OnHiredEmployeeStateUpdate(uint entity, FlatBuffers.ByteBuffer buffer)
        {
            if (entity != _waitingEntity)
            {
                return;
            }
            _interaction.OpenPanel(_waitingEntity);
            _stateSync.UnregisterStateUpdateCallback(StateType.Employee, OnHiredEmployeeStateUpdate);
        }


        private void OnApplicantStateUpdate(uint entityID, FlatBuffers.ByteBuffer stateBuf)
        {
            // The model is built from the session's data for the entity. It is added the first
            // time its ID is seen and updated after that.
            var applicant = ApplicantModelBuilder.CreateApplicantEntityModel(entityID, _session);

            if (_applicants.ContainsModelWithID(entityID))
            {
                _applicants.UpdateModel(entityID, applicant);
            }
            else
            {
                _applicants.AddModel(applicant);
            }
        }
        
        private void OnApplicantDeleted(uint id)
        {
            _applicants.RemoveModelByID(id);
        }
    }
}
