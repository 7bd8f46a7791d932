/*
 * Shows one on-screen logistics widget per entity that has a logistics state, and links widget
 * input to the connection lines and to outside listeners. Initialize must run first: it builds the
 * layer hierarchy under the main window group and creates the connection line manager.
 * ShowAllLogisticsWidgets subscribes to state-sync and inventory changes and builds a widget for
 * each logistics state that already exists; HideAllLogisticsWidgets undoes that and recycles every
 * widget. Widget events are passed on as this manager's own events, keyed by entity id, and the
 * shared slot selection decides which edit lines are drawn. A model update that points at a slot
 * another widget does not have yet is held back and applied when that other entity's update
 * arrives.
 */
using engineflats;
using FlatBuffers;
using GalroLio.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    public class LogisticsWidgetsManager
    {
        /// <summary>
        /// Id of the entity whose slot the pointer is over, reset to 0 on exit; OnSlotDraggingEnded
        /// reports it as the drop target.
        /// </summary>
        public uint HighlightedEntity { get; private set; }

        public LogisticsWidgetSlot HighlightedSlot { get; private set; }

        private FollowCamera _mainCamera;
        private WindowGroup _mainWindowGroup;
        private SessionManager _session;
        private ObjectIDManager _idManager;
        private OutlineManager _outlines;
        private ConnectionLineManager _connectionLineManager;
        private RectTransform _logisticsLayer;
        private RectTransform _lineLayer;
        private RectTransform _widgetsLayer;
        /// <summary>
        /// One selection object is shared by every widget through LogisticsWidget.Initialize, so at
        /// most one slot across all widgets is selected at a time.
        /// </summary>
        private GUISelection<LogisticsWidgetSlot> _selection = new GUISelection<LogisticsWidgetSlot>();
        /// <summary>
        /// Indexed lookups into this map throw KeyNotFoundException for entities without a widget;
        /// only OnInventoryUpdated uses TryGetValue.
        /// </summary>
        private Dictionary<uint, LogisticsWidget> _widgets = new Dictionary<uint, LogisticsWidget>();
        /// <summary>
        /// Keyed by the id of the connected entity whose slot was missing; the value is the (old,
        /// new) model pair of the entity whose update was held back.
        /// </summary>
        private Dictionary<uint, Tuple<LogisticsModel, LogisticsModel>> _stalledUpdates = new Dictionary<uint, Tuple<LogisticsModel, LogisticsModel>>();

        public event Action<uint, LogisticsWidgetSlot, bool> BandwidthChanged;
        public event Action<uint, LogisticsWidgetSlot, PointerEventData.InputButton, RectTransform> SlotDraggingBegun;
        public event Action<uint, LogisticsWidgetSlot> SlotDraggingEnded;
        public event Action<uint, LogisticsWidgetSlot> SlotEntered;
        public event Action<uint, LogisticsWidgetSlot> SlotExited;
        public event Action<uint, LogisticsWidgetSlot, PointerEventData> SlotClicked;
        public event Action<ConnectionEntity, ConnectionEntity> ConnectionDeleteClicked;
        public event Action<ConnectionEntity, ConnectionEntity, int> ModifyPriority;
        public event Action<LogisticsModel> LogisticsModelUpdated;

        /// <summary>
        /// Both selection events go to the same handler, so changes made in code and changes made
        /// by the user both redraw the edit lines.
        /// </summary>
        public void Initialize(FollowCamera mainCamera, WindowGroup mainWindowGroup, SessionManager session, ObjectIDManager idManager, OutlineManager outlines)
        {
            _mainCamera = mainCamera;
            _mainWindowGroup = mainWindowGroup;
            _session = session;
            _idManager = idManager;
            _outlines = outlines;

            _selection.SelectionChangedByUserInput += OnSlotSelectionChanged;
            _selection.SelectionChanged += OnSlotSelectionChanged;

            GameObject logisticsContainer = new GameObject("LogisticsLayer");
            _logisticsLayer = logisticsContainer.AddComponent<RectTransform>();
            _logisticsLayer.SetParent(_mainWindowGroup.Rect);
            _logisticsLayer.localPosition = Vector3.zero;
            _logisticsLayer.localScale = Vector3.one;
            // As the first child of the window group, the logistics layer is drawn beneath the
            // group's other UI.
            _logisticsLayer.SetAsFirstSibling();

            GameObject widgetLayerContainer = new GameObject("WidgetsLayer");
            _widgetsLayer = widgetLayerContainer.AddComponent<RectTransform>();
            _widgetsLayer.SetParent(_logisticsLayer);
            _widgetsLayer.localPosition = Vector3.zero;
            _widgetsLayer.localScale = Vector3.one;

            GameObject lineContainer = new GameObject("LineLayer");
            _lineLayer = lineContainer.AddComponent<RectTransform>();
            _lineLayer.SetParent(_logisticsLayer);
            _lineLayer.localPosition = Vector3.zero;
            _lineLayer.localScale = Vector3.one;
            // The line layer is made the last child of the logistics layer, so connection lines
            // draw over the widgets.
            _lineLayer.SetAsLastSibling();

            _connectionLineManager = new ConnectionLineManager();
            _connectionLineManager.Initialize(_lineLayer, this, _session);
        }

        /// <summary>
        /// Lines are updated only after every widget has run its own late update, so they use this
        /// frame's widget state.
        /// </summary>
        public void DoLateUpdate()
        {
            foreach (var kvp in _widgets)
            {
                kvp.Value.DoLateUpdate();
            }

            _connectionLineManager.UpdateTransforms();
        }

        public void ShowAllLogisticsWidgets()
        {
            // Callbacks are registered before the existing states are read, so states created
            // afterwards reach OnLogisticsReservationsStateCreated instead of this loop.
            _session.StateSync.RegisterStateCreatedCallback(StateType.LogisticsStateType, OnLogisticsReservationsStateCreated);
            _session.StateSync.RegisterStateUpdateCallback(StateType.LogisticsStateType, OnLogisticsReservationsStateUpdated);
            _session.StateSync.RegisterStateDeletedCallback(StateType.LogisticsStateType, OnLogisticsReservationsStateDeleted);
            _session.InventoryStateManager.InventoryUpdated += OnInventoryUpdated;

            _connectionLineManager.ConnectionDeleteClicked += OnConnectionDeleteClicked;
            _connectionLineManager.ModifyPriority += OnModifyPriority;

            StateGroup logistics = _session.StateSync.GetStatesOfType(StateType.LogisticsStateType);
            LogisticsModel[] models = new LogisticsModel[logistics.States.Count];

            int i = 0;
            foreach (uint entityId in logistics.States.Keys)
            {
                // Each existing state becomes a model and a widget; the model is applied at once,
                // because widgets built by the created callback get no model until their first
                // update.
                models[i] = LogisticsModelBuilder.CreateLogisticsModel(entityId, logistics.States[entityId], _session);

                LogisticsWidget widget = CreateLogisticsWidget(entityId);
                UpdateLogisticsWidget(widget, models[i]);

                // An entity with no inventory keeps whatever quantities the widget shows after
                // UpdateModel.
                InventoryStateRepresentation inventoryRepresentation = _session.InventoryStateManager.FindInventory(entityId);
                if (inventoryRepresentation != null)
                {
                    widget.UpdateInventoryQuantities(inventoryRepresentation.Inventory);
                }

                i++;
            }

            _mainCamera.SetPostProcessingProfile(PostProcessSetting.Logistics, true);
        }

        public void HideAllLogisticsWidgets()
        {
            _session.StateSync.UnregisterStateCreatedCallback(StateType.LogisticsStateType, OnLogisticsReservationsStateCreated);
            _session.StateSync.UnregisterStateUpdateCallback(StateType.LogisticsStateType, OnLogisticsReservationsStateUpdated);
            _session.StateSync.UnregisterStateDeletedCallback(StateType.LogisticsStateType, OnLogisticsReservationsStateDeleted);
            _session.InventoryStateManager.InventoryUpdated -= OnInventoryUpdated;

            _connectionLineManager.ConnectionDeleteClicked -= OnConnectionDeleteClicked;
            _connectionLineManager.ModifyPriority -= OnModifyPriority;

            // DeleteLogisticsWidget does not remove the entry, so iterating the dictionary here is
            // allowed; Clear afterwards empties it in one step.
            foreach (var kvp in _widgets)
            {
                DeleteLogisticsWidget(kvp.Key);
            }

            _widgets.Clear();
            _connectionLineManager.DeleteAllLines();
            _mainCamera.SetPostProcessingProfile(PostProcessSetting.Logistics, false);
        }

        private LogisticsWidget CreateLogisticsWidget(uint entityId)
        {
            // Picks the widget variant: index 1 when the entity also has a process state,
            // otherwise index 0.
            bool goodState = _session.StateSync.HasObjectState(entityId, StateType.ProcessStateType);

            GameObject go = _idManager.GetObject(entityId);

            LogisticsWidget widget = _session.GUIElements.Widgets.Get<LogisticsWidget>(goodState ? 1 : 0).Spawn(_widgetsLayer);
            widget.transform.localScale = Vector3.one;
            // The widget gets the camera and the entity's transform, plus the shared selection so
            // its slots can select themselves.
            widget.Initialize(_mainCamera.MainCamera, go.transform, entityId, _outlines, _selection);

            // Set title text
            ByteBuffer titleBuffer = _session.StateSync.GetStateOfObject(entityId, StateType.Name);
            if (titleBuffer != null)
            {
                NameState title = NameState.GetRootAsNameState(titleBuffer);
                widget.TitleText = title.Name.LocalizeAndParse();
            }
            else
            {
                // With no name state the title is set to empty. This ensures a respawned widget
                // shows no earlier title.
                widget.TitleText = string.Empty;
            }

            // Set Icon
            ByteBuffer iconBuffer = _session.StateSync.GetStateOfObject(entityId, StateType.Icon);
            if (iconBuffer != null)
            {
                IconState icon = IconState.GetRootAsIconState(iconBuffer);
                // Without an icon state HeaderIcon is not assigned here.
                widget.HeaderIcon = _session.AssetCollection.Sprites.Find(icon.IconAssetID);
            }

            widget.BandwidthChanged += OnBandwidthChanged;

            widget.SlotEntered += OnSlotEntered;
            widget.SlotExited += OnSlotExited;
            widget.SlotClicked += OnSlotClicked;
            widget.SlotDraggingBegun += OnSlotDraggingBegun;
            widget.SlotDraggingEnded += OnSlotDraggingEnded;

            widget.WidgetEntered += OnWidgetEntered;
            widget.WidgetExited += OnWidgetExited;
            widget.WidgetCollapsed += OnWidgetCollapsed;

            // Dictionary.Add throws if this entity already has a widget, so a second create for
            // the same id fails here after the widget has been spawned.
            _widgets.Add(entityId, widget);
            return widget;
        }

        /// <summary>
        /// Removes exactly the handlers CreateLogisticsWidget added, then clears the slots and
        /// recycles the widget. The caller must remove the dictionary entry.
        /// </summary>
        private void DeleteLogisticsWidget(uint entityId)
        {
            LogisticsWidget widget = _widgets[entityId];

            widget.BandwidthChanged -= OnBandwidthChanged;

            widget.SlotEntered -= OnSlotEntered;
            widget.SlotExited -= OnSlotExited;
            widget.SlotClicked -= OnSlotClicked;
            widget.SlotDraggingBegun -= OnSlotDraggingBegun;
            widget.SlotDraggingEnded -= OnSlotDraggingEnded;

            widget.WidgetEntered -= OnWidgetEntered;
            widget.WidgetExited -= OnWidgetExited;
            widget.WidgetCollapsed -= OnWidgetCollapsed;

            widget.ClearSlots();
            widget.Recycle();
        }

        /// <summary>
        /// Keeps the slot selection across a model change by slot index. For example, if slot 2 of
        /// entity 7 is selected, the selection is cleared, the model is replaced, and then the slot
        /// with index 2 is selected again if the new model still has one. Otherwise the selection
        /// stays empty.
        /// </summary>
        private void UpdateLogisticsWidget(LogisticsWidget widget, LogisticsModel model)
        {
            int selectedSlotIndex = -1;
            bool isSelected = _selection.Current != null;
            if (isSelected && model.ID == _selection.Current.EntityID)
            {
                selectedSlotIndex = _selection.Current.SlotIndex;

                // Clear selection so lines disappear
                _selection.SetSelection(null);
            }

            widget.UpdateModel(model, _session);

            if (selectedSlotIndex == -1)
            {
                return;
            }

            LogisticsWidgetSlot slot = widget.GetSlotWithSlotIndex(selectedSlotIndex);
            if (slot != null)
            {
                _selection.SetSelection(slot);
            }
        }

        private void OnWidgetCollapsed(LogisticsWidget widget)
        {
            // If the widget belongs to the current selection, deselect it so we dont leak lines
            if (_selection.Current != null && _selection.Current.EntityID == widget.EntityID)
            {
                _selection.SetSelection(null);
            }
        }

        /// <summary>
        /// Hovering a widget shows all lines of its entity, and leaving it removes them.
        /// </summary>
        private void OnWidgetEntered(LogisticsModel model)
        {
            _connectionLineManager.CreateLinesFromEntity(model);
        }

        private void OnWidgetExited(LogisticsModel model)
        {
            _connectionLineManager.DeleteLinesFromEntity(model);
        }

        private void OnSlotEntered(LogisticsModel model, LogisticsWidgetSlot slot)
        {
            // The highlight is set before SlotEntered is raised, so listeners can already read
            // HighlightedEntity and HighlightedSlot.
            HighlightedEntity = model.ID;
            HighlightedSlot = slot;

            SlotEntered.Invoke(model.ID, slot);

            // A null slot or slot index -1 still updates the highlight and raises the event, but
            // draws no view lines.
            if (slot == null || slot.SlotIndex == -1)
            {
                return;
            }

            _connectionLineManager.CreateLinesFromSlot(model, slot.SlotIndex, ConnectionLineManager.SlotLineType.View);
        }

        private void OnSlotExited(LogisticsModel model, LogisticsWidgetSlot slot)
        {
            // The highlight is cleared before listeners run; a later drag end with no slot entered
            // reports entity 0 and a null slot.
            HighlightedEntity = 0u;
            HighlightedSlot = null;

            SlotExited.Invoke(model.ID, slot);

            if (slot == null || slot.SlotIndex == -1)
            {
                return;
            }

            _connectionLineManager.DeleteLinesFromSlot(model, slot.SlotIndex, ConnectionLineManager.SlotLineType.View);
        }

        private void OnSlotClicked(LogisticsModel model, LogisticsWidgetSlot slot, PointerEventData eventData)
        {
            SlotClicked.Invoke(model.ID, slot, eventData);
        }

        private void OnSlotDraggingBegun(uint entityId, LogisticsWidgetSlot slot, PointerEventData.InputButton button, RectTransform startingRt)
        {
            SlotDraggingBegun.Invoke(entityId, slot, button, startingRt);
        }

        /// <summary>
        /// The widget's drag-end event has no arguments, so the target is taken from whatever slot
        /// the pointer last entered.
        /// </summary>
        private void OnSlotDraggingEnded()
        {
            SlotDraggingEnded.Invoke(HighlightedEntity, HighlightedSlot);
        }

        private void OnBandwidthChanged(uint entityId, bool increase)
        {
            // Bandwidth clicks count only on the entity that owns the selected slot, and they are
            // reported against that slot.
            if (_selection.Current == null || entityId != _selection.Current.EntityID)
            {
                return;
            }

            BandwidthChanged.Invoke(entityId, _selection.Current, increase);
        }

        private void OnConnectionDeleteClicked(ConnectionEntity from, ConnectionEntity to)
        {
            ConnectionDeleteClicked.Invoke(from, to);
        }

        private void OnModifyPriority(ConnectionEntity from, ConnectionEntity to, int delta)
        {
            ModifyPriority.Invoke(from, to, delta);
        }

        private void OnSlotSelectionChanged(LogisticsWidgetSlot oldSelection, LogisticsWidgetSlot newSelection)
        {
            if (oldSelection != null)
            {
                LogisticsModel model = _widgets[oldSelection.EntityID].Model;
                // Edit lines for the old slot are deleted only if the widget's current model still
                // has a reservation at that index; the model may already be the updated one.
                if (model.ReservationToRepresentation.ContainsKey(oldSelection.SlotIndex))
                {
                    _connectionLineManager.DeleteLinesFromSlot(model, oldSelection.SlotIndex, ConnectionLineManager.SlotLineType.Edit);
                }
            }

            if (newSelection != null)
            {
                // Both entities must still have widgets, because the model is looked up through
                // the indexer.
                LogisticsModel model = _widgets[newSelection.EntityID].Model;
                _connectionLineManager.CreateLinesFromSlot(model, newSelection.SlotIndex, ConnectionLineManager.SlotLineType.Edit);
            }
        }

        public LogisticsWidget FindWidget(uint entityID)
        {
            return _widgets[entityID];
        }

        public void ConnectionFeedback(uint startEntity, int startSlot, uint endEntity, int endSlot, bool success)
        {
            // Only successful connections flash a line; both entities need widgets.
            if (!success)
            {
                return;
            }

            ConnectionEntity startCEntity = new ConnectionEntity(startEntity, startSlot);
            ConnectionEntity endCEntity = new ConnectionEntity(endEntity, endSlot);
            LogisticsWidget startEntityWidget = _widgets[startEntity];
            LogisticsWidget endEntityWidget = _widgets[endEntity];

            _connectionLineManager.FlashConnectionLine(startCEntity, endCEntity, startEntityWidget, endEntityWidget);
        }

        public void IndicateFailureAtSlot(uint targetEntity, int slotIndex)
        {
            // The indexer throws before the null check for an entity with no entry; the check only
            // catches a stored null or a destroyed Unity object.
            LogisticsWidget widget = _widgets[targetEntity];
            if (widget == null)
            {
                return;
            }
            LogisticsWidgetSlot slot = widget.GetSlotWithSlotIndex(slotIndex);
            if (slot == null)
            {
                return;
            }
            slot.IndicateFailure();
        }

        /// <summary>
        /// Returns true and records the update when any output connection of the new model targets
        /// a slot index that the target widget does not have. For example, if entity 5's new model
        /// connects to slot 3 of entity 9 and widget 9 has no slot 3 yet, then _stalledUpdates[9]
        /// is set to (old 5, new 5) and entity 5's update is skipped. Only the first missing slot
        /// is recorded, and a later hold-back for the same target replaces the earlier one.
        /// </summary>
        private bool StallUpdate(LogisticsModel oldModel, LogisticsModel newModel)
        {
            // Stall updates to logistics models if we have a connection line to a slot we dont have yet
            // There is a problem here where logistics updates arrive faster than we initialize widgets
            for (int i = 0; i < newModel.Slots.Count; i++)
            {
                LogisticsSlot slot = newModel.Slots[i];
                for (int j = 0; j < slot.OutputConnections.Count; j++)
                {
                    // Find the entity we are connected to
                    ConnectionEntity inputSlotEntityID = slot.OutputConnections[j].CEntity;
                    LogisticsWidget widget = _widgets[inputSlotEntityID.EntityID];
                    // Find the slot on that entity that we are connected to
                    LogisticsWidgetSlot inputSlot = widget.GetSlotWithSlotIndex(inputSlotEntityID.SlotIndex);
                    if (inputSlot == null)
                    {
                        _stalledUpdates[inputSlotEntityID.EntityID] = new Tuple<LogisticsModel, LogisticsModel>(oldModel, newModel);
                        return true;
                    }
                }
            }

            return false;
        }

        private void OnLogisticsReservationsStateCreated(uint entityId)
        {
            // The widget starts without a model; the first update fills it in.
            CreateLogisticsWidget(entityId);
        }
    
        private void OnLogisticsReservationsStateUpdated(uint entityID, ByteBuffer buffer)
        {
            LogisticsWidget widget = _widgets[entityID];
            LogisticsModel oldModel = widget.Model;
            LogisticsModel newModel = LogisticsModelBuilder.CreateLogisticsModel(entityID, buffer, _session);

            // Listeners get every new model, including ones that are then held back.
            LogisticsModelUpdated.Invoke(newModel);

            if (StallUpdate(oldModel, newModel))
            {
                return;
            }

            UpdateLogisticsWidget(widget, newModel);
            // The line manager gets both models for its TryUpdateModel call.
            _connectionLineManager.TryUpdateModel(oldModel, newModel);

            // We may be able to update something new here
            bool foundModel = _stalledUpdates.TryGetValue(entityID, out Tuple<LogisticsModel, LogisticsModel> pair);
            if (foundModel)
            {
                widget = _widgets[pair.val1.ID];
                UpdateLogisticsWidget(widget, pair.val2);
                _connectionLineManager.TryUpdateModel(pair.val1, pair.val2);

                _stalledUpdates.Remove(entityID);
            }
        }

        private void OnLogisticsReservationsStateDeleted(uint entityId)
        {
            // The widget is recycled before its entry is removed, because DeleteLogisticsWidget
            // looks it up by id.
            DeleteLogisticsWidget(entityId);
            _widgets.Remove(entityId);
        }

        private void OnInventoryUpdated(InventoryStateRepresentation representation)
        {
            // Inventory changes for entities that have no widget are ignored.
            bool haveWidget = _widgets.TryGetValue(representation.Inventory.ID, out LogisticsWidget widget);
            if (!haveWidget)
            {
                return;
            }

            widget.UpdateInventoryQuantities(representation.Inventory);
        }

        public LogisticsModel GetLogisticsModel(uint entity)
        {
            LogisticsWidget widget = _widgets[entity];
            // The negated widget check is true for a widget whose Unity object has been destroyed,
            // and then null is returned; an id with no entry throws from the indexer instead.
            if (!widget)
            {
                return null;
            }

            return widget.Model;
        }
    }
}
