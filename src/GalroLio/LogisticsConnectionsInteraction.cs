/*
 * Turns drags, clicks and button presses on logistics widget slots into requests sent through the
 * RequestSender, and passes the results on. While a drag is in progress, entering a slot requests
 * a preview of the batched connection result, and dropping on a slot requests that the connection
 * be created. The mouse button that started the drag, together with the left Control key, picks
 * the connection mode. Each kind of request keeps the id of its latest request, and each receiver
 * ignores any response whose id does not match, so only the newest answer counts. Activate
 * subscribes to widget-manager and mouse events and pushes this input receiver; Deactivate
 * reverses both, so the two must be called in pairs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using DarkTonic.MasterAudio;

namespace GalroLio
{
    /// <summary>
    /// Handles creating, previewing and removing logistics connections
    /// by dragging between logistics widget slots
    /// </summary>
    public class LogisticsConnectionsInteraction : IInputReceiver
    {
        private readonly InputHandler _inputHandler;
        private readonly MouseInput _mouseInput;
        private readonly GalroLio.GUI.LogisticsWidgetsManager _widgetManager;
        private readonly GalroLio.GUI.GUIToolTipManager _tooltips;

        private RequestSender _requestSender;

        /// <summary>
        /// Ids of the most recent request of each kind. A newer request overwrites the id, so its
        /// receiver drops a late answer to an older request.
        /// </summary>
        private uint _batchedConnectionResultRequestId;
        private uint _createBatchedConnectionRequestId;
        private uint _breakConnectionRequestId;
        private uint _breakAllConnectionsRequestId;
        private uint _changeBandwidthRequestId;
        private uint _changePriorityRequestId;


        /// <summary>
        /// Start of a connection
        /// </summary>
        private SlotInfo _connectionStartSlot;


        /// <summary>
        /// Endpoints of the last drop, kept until the create response arrives so ConnectionFeedback
        /// can name them; a second drop before that response replaces them.
        /// </summary>
        private SlotInfo _requestedStart;
        private SlotInfo _requestedEnd;

        /// <summary>
        /// The button that started the current drag; it decides the mode of both the preview
        /// request and the create request.
        /// </summary>
        private PointerEventData.InputButton _connectionButton;

        /// <summary>
        /// Encapsulates the information of a single logistics slot/section
        /// </summary>
       public class SlotInfo
        {
            public uint EntityId;
            public GUI.LogisticsWidgetSlot Slot;
            /// <summary>
            /// Index of the slot in the array of slots
            /// </summary>
            public int SlotIndex;

            /// <summary>
            /// Index of a new slot, i.e. one to be created
            /// </summary>
            public const int NEW_SLOT = -1;

            /// <summary>
            /// Index to use to signify that the widget's main section
            /// when the widget is collapsed
            /// </summary>
            public const int COLLAPSED_WIDGET = -2;

            public SlotInfo(uint entityId, GUI.LogisticsWidgetSlot slot)
            {
                Init(entityId, slot);
            }

            public void Init(uint entityId, GUI.LogisticsWidgetSlot slot)
            {
                this.EntityId = entityId;
                this.Slot = slot;
                // A null slot stands for the widget's collapsed main section, so SlotIndex becomes
                // COLLAPSED_WIDGET (-2); otherwise it copies the slot's own index.
                this.SlotIndex = (slot != null) ? slot.SlotIndex : COLLAPSED_WIDGET;
            }
        };
        

        string _startConnectionSound = "UI_Logistics_Drag";
        string _endConnectionSound = "UI_Logistics_Drop";
        string _errorConnectionSound = "UI_Input_Error";

        public System.Action<GUI.LogisticsModel, int> LogisticsElementEntered; //when we enter a logistics slot
        public System.Action LogisticsElementExited; //when we exit a logistics slot
        public System.Action<GUI.LogisticsModel, int> DraggingBegun;//when we start a dragging action
        public System.Action DraggingEnded;//when we stop dragging

        /// <summary>
        /// Raised with each preview result that matches the latest preview request.
        /// </summary>
        public System.Action<GalroLio.BatchedConnectionResultModel> BatchedConnectionResultsReceived;
        public System.Action<GUI.LogisticsModel> LogisticsModelUpdated;

        public LogisticsConnectionsInteraction(RequestSender requestSender, InputHandler inputHandler, 
            MouseInput mouseInput, GalroLio.GUI.LogisticsWidgetsManager widgetsManager, GalroLio.GUI.GUIToolTipManager toolTipManager)
        {
            _requestSender = requestSender;
            _inputHandler = inputHandler;
            _mouseInput = mouseInput;
            this._widgetManager = widgetsManager;
            this._tooltips = toolTipManager;
            // The assign arrow is set once, at construction, to point from the drag source.
            _tooltips.SetAssignArrowSprite(GUI.GUIToolTipDisplay.AssignArrowSpriteType.FromSource);
        }

        #region Events from widgets manager

        void OnLogisticsSlotDraggingBegun(uint entityId, GUI.LogisticsWidgetSlot widgetSlot, PointerEventData.InputButton button, RectTransform startingRt)
        {
            // Storing the start slot marks a drag as in progress; OnLogisticsSlotEntered checks it
            // and OnLogisticsSlotDraggingEnded uses it.
            _connectionStartSlot = new SlotInfo(entityId, widgetSlot);
            var widgetModel = _widgetManager.GetLogisticsModel(entityId);
            DraggingBegun(widgetModel, _connectionStartSlot.SlotIndex);
            // The button is kept for GetMode, which runs when the drag is previewed and again when
            // it is dropped.
            _connectionButton = button;
            _tooltips.ShowAssignArrowScreen(startingRt);
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(_startConnectionSound);
        }

        void OnLogisticsSlotDraggingEnded(uint entityId, GUI.LogisticsWidgetSlot widgetSlot)
        {
            DraggingEnded();
            _tooltips.HideAssignArrow();

            // An entity id of 0 ends the drag without a request and leaves any earlier
            // _requestedStart and _requestedEnd untouched.
            if (entityId == 0)
            {
                //we can go ahead and end this
                _connectionStartSlot = null;
                return;
            }

            // The start slot is copied into _requestedStart before _connectionStartSlot is cleared
            // below, so the create response can still report it.
            _requestedStart = _connectionStartSlot;
            _requestedEnd = new SlotInfo(entityId, widgetSlot);

            CreateBatchedConnectionRequest(_requestedStart, _requestedEnd, _connectionButton);

            //null them in the process
            _connectionStartSlot = null;
        }

        public void OnLogisticsSlotEntered(uint entityId, GUI.LogisticsWidgetSlot slot)
        {
            SlotInfo endSlot = new SlotInfo(entityId, slot);
            var widgetModel = _widgetManager.GetLogisticsModel(entityId);
            // The entered event is raised on every slot entry, whether or not a drag is in
            // progress.
            LogisticsElementEntered(widgetModel, endSlot.SlotIndex);

            if (_connectionStartSlot == null)
            {
                //we are not a drag and drop then we dont care
                return;
            }
            SlotInfo toInfo = new SlotInfo(entityId, slot);

            // Every slot entered during a drag sends a new preview request, and
            // BatchedLogisticsConnectionResultReceiver then drops answers to the earlier ones.
            BatchedConnectionResultRequest(_connectionStartSlot, toInfo, _connectionButton);
        }

        public void OnLogisticsSlotExited(uint entityId, GUI.LogisticsWidgetSlot slot)
        {
            LogisticsElementExited();         
        }

        public void OnSlotClicked(uint entityId, GUI.LogisticsWidgetSlot slot, PointerEventData eventData)
        {
            //delete connection
            if (eventData.button != PointerEventData.InputButton.Right || slot.SlotIndex < 0)
            {
                //we only support removing port connections
                return;
            }

            _breakAllConnectionsRequestId = _requestSender.SendBreakAllConnectionsRequest(BreakAllConnectionsReceiver, entityId, slot.SlotIndex);
        }
        #endregion

        #region Network

        /// <summary>
        /// This computes the connectivity mode based on the button and 
        /// keyboard clicked
        /// </summary>
        private uint GetMode(PointerEventData.InputButton button)
        {
            // Any button other than Right gives Replace, Right gives Remove, and Right with left
            // Control held gives Add. The key is read each time this runs, at every slot entry and
            // at the drop, not when the drag began.
            uint mode = (uint)engineflats.LogisticsConnectionMode.Replace;

            if (button == PointerEventData.InputButton.Right)
            {
                //remove endpoints
                mode = (uint)engineflats.LogisticsConnectionMode.Remove;

                if (Input.GetKey(KeyCode.LeftControl))
                {
                    mode = (uint)engineflats.LogisticsConnectionMode.Add;
                }
            }
            return mode;
        }

        private void BatchedConnectionResultRequest(SlotInfo startSlot, SlotInfo endSlot, PointerEventData.InputButton button)
        {
            uint mode = GetMode(button);
            // Both endpoints are sent as an entity id plus a slot index, so a collapsed widget
            // goes out as index -2.
            _batchedConnectionResultRequestId = _requestSender.SendBatchedLogisticsConnectionResultRequest(BatchedLogisticsConnectionResultReceiver,
                startSlot.EntityId, startSlot.SlotIndex, endSlot.EntityId, endSlot.SlotIndex, mode);
        }

        private void CreateBatchedConnectionRequest(SlotInfo startSlot, SlotInfo endSlot, PointerEventData.InputButton button)
        {
            uint mode = GetMode(button);
            _createBatchedConnectionRequestId = _requestSender.SendCreateBatchedLogisticsConnectionRequest(CreateBatchedLogisticsConnectionReceiver,
                startSlot.EntityId, startSlot.SlotIndex, endSlot.EntityId, endSlot.SlotIndex, mode);
        }

        private void BatchedLogisticsConnectionResultReceiver(ushort requestId, byte[] content, int offset)
        {
            if (_batchedConnectionResultRequestId != requestId)
                return;

            //show, hide, update the model
            BatchedConnectionResultModel result = new GalroLio.BatchedConnectionResultModel(content, offset);
            // The result is parsed from the raw response starting at offset and handed to
            // subscribers, who decide what to show.
            BatchedConnectionResultsReceived(result);
        }

        private void CreateBatchedLogisticsConnectionReceiver(ushort requestId, byte[] content, int offset)
        {
            if (_createBatchedConnectionRequestId != requestId)
                return;

            // The create response holds one status byte at offset; 1 means success and any other
            // value means failure.
            bool result = content[offset] == 1;

            // ConnectionFeedback relies on the endpoints saved at drop time, because
            // _connectionStartSlot is already null by now.
            _widgetManager.ConnectionFeedback(_requestedStart.EntityId, _requestedStart.SlotIndex,
                _requestedEnd.EntityId, _requestedEnd.SlotIndex, result);

            _requestedStart = null;
            _requestedEnd = null;           
        }

        #endregion

        private void OnMouseUp(MouseState state)
        {
            // Any mouse release hides the assign arrow, whether or not a slot drag was in
            // progress.
            _tooltips.HideAssignArrow();
        }

        public void OnBandwidthChanged(uint entityId, GUI.LogisticsWidgetSlot slot, bool increase)
        {
            // The increase flag is passed on unchanged; the result shows up through the later
            // model update, not through ChangeBandwidthReceiver.
            _changeBandwidthRequestId = _requestSender.SendChangeBandwidthRequest(ChangeBandwidthReceiver, entityId, slot.SlotIndex, increase);
        }

        private void OnConnectionDeleteClicked(GUI.ConnectionEntity from, GUI.ConnectionEntity to)
        {
            _breakConnectionRequestId = _requestSender.SendBreakLogisticsConnectionRequest(BreakLogisticsConnectionReceiver, from.EntityID, from.SlotIndex, to.EntityID, to.SlotIndex);
        }

        private void OnPriorityModified(GUI.ConnectionEntity start, GUI.ConnectionEntity end, int priorityDelta)
        {
            // priorityDelta is forwarded unchanged along with both connection ends.
            _changePriorityRequestId = _requestSender.SendChangePriorityRequest(ChangePriorityReceiver, start.EntityID, start.SlotIndex, end.EntityID, end.SlotIndex, priorityDelta);
        }

        private void OnLogisticsModelUpdated(GUI.LogisticsModel model)
        {
            // Re-raises the widget manager's model update for this class's own subscribers.
            LogisticsModelUpdated(model);
        }

        private void BreakLogisticsConnectionReceiver(ushort requestId, byte[] content, int offset)
        {
            if (_breakConnectionRequestId != requestId)
                return;

            //we'll deal with visualisation when the model updates
        }

        private void BreakAllConnectionsReceiver(ushort requestId, byte[] content, int offset)
        {
            if (_breakAllConnectionsRequestId != requestId)
                return;

            // Only this receiver resets its id to 0 after a match; the other receivers keep theirs
            // until the next request of their kind.
            _breakAllConnectionsRequestId = 0;
            //NOTE: we don't do anything here, we just expect the update to come so that we can update
            //all the necessary GUI elements
        }

        private void ChangeBandwidthReceiver(ushort requestId, byte[] content, int offset)
        {
            if (_changeBandwidthRequestId != requestId)
                return;

            //we'll deal with visualisation when the model updates
        }

        private void ChangePriorityReceiver(ushort requestId, byte[] content, int offset)
        {
            if (_changePriorityRequestId != requestId)
                return;

            //we'll deal with visualisation when the model updates
        }

        #region IInputReceiver Interface
        void IInputReceiver.HandleStateChange(InputStateData state)
        {
        }

        bool IInputReceiver.HandleInputAction (InputAction action)
        {
            // Cancel hides the arrow but still returns false, so the action is reported as not
            // handled.
            if(action == InputAction.Cancel)
            {
                _tooltips.HideAssignArrow();
            }
            return false;
        }

        void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
        {
        }

        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason)
        {
               // nothing to do
            
        }

        bool IInputReceiver.BlocksState(InputState state)
        {        
            return false;
        }
        #endregion

        #region IInteraction Interface
        public void Activate()
        {
            // Each subscription here has a matching removal in Deactivate. Calling Activate twice
            // without a Deactivate would subscribe each handler twice, and C# events would then
            // call each one twice.
            _mouseInput.Events.MouseUp += OnMouseUp;
            _widgetManager.SlotDraggingBegun += OnLogisticsSlotDraggingBegun;
            _widgetManager.SlotDraggingEnded += OnLogisticsSlotDraggingEnded;
            _widgetManager.SlotEntered += OnLogisticsSlotEntered;
            _widgetManager.SlotExited += OnLogisticsSlotExited;
            _widgetManager.SlotClicked += OnSlotClicked;
            _widgetManager.BandwidthChanged += OnBandwidthChanged;

            _widgetManager.ConnectionDeleteClicked += OnConnectionDeleteClicked;
            _widgetManager.ModifyPriority += OnPriorityModified;
            _widgetManager.LogisticsModelUpdated += OnLogisticsModelUpdated;
            // The receiver is pushed after all subscriptions, and Deactivate pops it last.
            _inputHandler.PushReceiver(this);
        }

        public void Deactivate()
        {
            _mouseInput.Events.MouseUp -= OnMouseUp;
            _widgetManager.SlotDraggingBegun -= OnLogisticsSlotDraggingBegun;
            _widgetManager.SlotDraggingEnded -= OnLogisticsSlotDraggingEnded;
            _widgetManager.SlotEntered -= OnLogisticsSlotEntered;
            _widgetManager.SlotExited -= OnLogisticsSlotExited;
            _widgetManager.SlotClicked -= OnSlotClicked;
            _widgetManager.BandwidthChanged -= OnBandwidthChanged;
            _widgetManager.ConnectionDeleteClicked -= OnConnectionDeleteClicked;
            _widgetManager.ModifyPriority -= OnPriorityModified;
            _widgetManager.LogisticsModelUpdated -= OnLogisticsModelUpdated;
            //incase
            _tooltips.HideAssignArrow();
                      
            //we regain keyboard input
            _inputHandler.PopReceiver(this);
        }

        #endregion
    }
}
