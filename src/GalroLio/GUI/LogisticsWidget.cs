/*
 * A Unity UI widget that follows one world entity on screen, lists that entity's logistics slots,
 * and passes slot hover, click and drag events outward together with its model or entity ID.
 * Initialize must run before anything else. It binds the screen-position follower and the shared
 * selection, and on its first call only it builds pooled slot lists and wires up the header,
 * collapsed view, new-slot placeholder and bandwidth controls. UpdateModel rebuilds every slot
 * from a LogisticsModel, and UpdateInventoryQuantities fills in the amounts. DoLateUpdate
 * repositions the widget and redraws its connector each frame. The _expanded flag decides which
 * view is shown and which RectTransform Rt returns.
 */
using System;
using System.Collections.Generic;
using GalroLio;
using GalroLio.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Widget)]
    public class LogisticsWidget : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private LogisticsWidgetHeader _header;
        [SerializeField] private LogisticsWidgetSlot _slotPrefab;
        [SerializeField] private RectTransform _slotListContentRect;
        [SerializeField] private RectTransform _outputSlotListContentRect;
        [SerializeField] private LogisticsWidgetSlot _newSlot;
        [SerializeField] private GUIWorldPos _worldPos;
        [SerializeField] private DraggableGUIElement _draggable;
        [SerializeField] private EntityToWidgetConnector _connector;
        [SerializeField] private LogisticsBandwidthWidget _bandwidthWidget;

        [SerializeField] private GameObject _warning;

        [Header("Collapsed Widget")]
        [SerializeField] private CollapsedLogisticsWidget _collapsedWidget;
        [SerializeField] private GameObject[] _expandedElements;

        [Header("RectTransforms")]
        [SerializeField] private RectTransform _rtExpanded;
        [SerializeField] private RectTransform _rtCollapsed;

        private OutlineManager _outlineManager;

        /// <summary>
        /// Until SetExpanded first runs, _expanded is false, so the collapsed rect is returned.
        /// </summary>
        public RectTransform Rt => _expanded ? _rtExpanded : _rtCollapsed;

        /// <summary>
        /// Carries the entity ID, with true for the bandwidth widget's increase button and false
        /// for its decrease button.
        /// </summary>
        public event Action<uint, bool> BandwidthChanged;

        public event Action<LogisticsModel, LogisticsWidgetSlot> SlotEntered;
        public event Action<LogisticsModel, LogisticsWidgetSlot> SlotExited;
        public event Action<LogisticsModel, LogisticsWidgetSlot, PointerEventData> SlotClicked;
        /// <summary>
        /// The RectTransform is the dragged slot's rect, or _rtCollapsed when the drag reports a
        /// null slot.
        /// </summary>
        public event Action<uint, LogisticsWidgetSlot, PointerEventData.InputButton, RectTransform> SlotDraggingBegun;
        public event Action SlotDraggingEnded;

        public event Action<LogisticsModel> WidgetEntered;
        public event Action<LogisticsModel> WidgetExited;
        public event Action<LogisticsWidget> WidgetCollapsed;

        private Camera _mainCamera;

        private GUIList<LogisticsWidgetSlot> _slotList;
        private GUIList<LogisticsWidgetSlot> _outputSlotList;
        private InitializationFlag _initFlag;

        /// <summary>
        /// Reads false when no placeholder object is assigned, and the setter then does nothing.
        /// </summary>
        public bool NewSlotAvailable
        {
            get => _newSlot != null && _newSlot.gameObject.activeSelf;
            set
            {
                if (_newSlot != null)
                {
                    _newSlot.gameObject.SetActive(value);
                }
            }
        }

        public string TitleText
        {
            set
            {
                _header.WithText(value);
                _collapsedWidget.SetTooltip(value);
            }
        }

        public Sprite HeaderIcon
        {
            set
            {
                _header.WithIcon(value);
                _collapsedWidget.SetIcon(value);
            }
        }

        public LogisticsModel Model { get; private set; }
        public uint EntityID { get; private set; }

        private GUISelection<LogisticsWidgetSlot> _selection;

        /// <summary>
        /// Entity, outline manager, selection, camera and world target are assigned on every call,
        /// so a reused widget can be rebound to a new entity. Everything after the _initFlag check
        /// runs once per instance.
        /// </summary>
        public void Initialize(Camera mainCamera, Transform worldTarget, uint associatedEntity, OutlineManager outlineManager, GUISelection<LogisticsWidgetSlot> selection)
        {
            EntityID = associatedEntity;
            _outlineManager = outlineManager;

            _selection = selection;
            _selection.SelectionChanged += OnSelectionChanged;
            _selection.SelectionChangedByUserInput += OnSelectionChanged;

            _mainCamera = mainCamera;

            // A PivotProvider on the target or its children is used as the anchor point when one
            // exists. Otherwise the target's own transform is used.
            PivotProvider pivotProvider = worldTarget.GetComponentInChildren<PivotProvider>();

            if(pivotProvider != null)
            {
                _worldPos.Initialize(pivotProvider.Pivot, _draggable, _mainCamera);
            }
            else
            {
                _worldPos.Initialize(worldTarget, _draggable, _mainCamera);
            }

            // Clears any drag offset left from earlier use and places the anchor one world unit
            // above the pivot.
            _worldPos.ScreenOffset = Vector2.zero;
            _worldPos.WorldOffset = new Vector3(0,1,0);

            // Guards the one-time setup below, because running it again would add each event
            // handler a second time and make events fire twice.
            if (_initFlag) return;

            _draggable.Initialize(mainCamera, null);
            _draggable.ElementDragged += OnWidgetDragged;

            // Slots come from a pool built on _slotPrefab, with the slot's Initialize given as the
            // pool's setup callback.
            _slotList = new GUIList<LogisticsWidgetSlot>(this._slotListContentRect,
                Lifetime.Pooled<LogisticsWidgetSlot>(_slotPrefab, x=>x.Initialize()));

            // The output list is optional. Without it, AddSlot puts every slot, including
            // execution outputs, into the main list.
            if(_outputSlotListContentRect != null)
            {
                _outputSlotList = new GUIList<LogisticsWidgetSlot>(this._outputSlotListContentRect,
                    Lifetime.Pooled(_slotPrefab, x => x.Initialize()));
            }

            if (_newSlot != null) 
            {
                _newSlot.Initialize();
                // Index -1 marks the placeholder, and GetSlotWithSlotIndex maps -1 back to it.
                _newSlot.WithSlotIndex(-1);
                _newSlot.DraggingBegun += OnSlotDraggingBegun;
                _newSlot.DraggingEnded += OnSlotDraggingEnded;
                _newSlot.SlotEntered += OnSlotEntered;
                _newSlot.SlotExited += OnSlotExited;
                _newSlot.SlotClicked += OnSlotClicked;
            }
            
            // The widget starts collapsed, which also raises WidgetCollapsed if anyone is already
            // subscribed.
            SetExpanded(false);

            _header.Clicked += () => SetExpanded(!_expanded);

            _collapsedWidget.Clicked += () => SetExpanded(!_expanded);

            // The collapsed view shares the slot drag and hover handlers, so a drag that starts
            // there is reported like a slot drag.
            _collapsedWidget.DraggingBegun += OnSlotDraggingBegun;
            _collapsedWidget.DraggingEnded += OnSlotDraggingEnded;
            _collapsedWidget.SlotEntered += OnSlotEntered;
            _collapsedWidget.SlotExited += OnSlotExited;

            if (_bandwidthWidget != null)
            {
                _bandwidthWidget.Initialize();
                _bandwidthWidget.IncreasePressed += ()=> BandwidthChanged.Invoke(EntityID, true);
                _bandwidthWidget.DecreasePressed += ()=> BandwidthChanged.Invoke(EntityID, false);
            }

            _initFlag.Set();

            UpdateLayout();
        }

        private void OnEnable()
        {
            SetExpanded(false);
        }

        /// <summary>
        /// Rebuilds the layout immediately so the widget's size is correct in the same frame. The
        /// output list is rebuilt before the expanded root that contains it.
        /// </summary>
        public void UpdateLayout()
        {
            if(_bandwidthWidget != null)
            {
                _bandwidthWidget.UpdateLayout();
            }

            //Update layouts to make sure we know how big this element is
            if(_outputSlotListContentRect != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(_outputSlotListContentRect);
            }

            LayoutRebuilder.ForceRebuildLayoutImmediate(_rtExpanded);
        }

        /// <summary>
        /// Index -1 returns the placeholder when one exists. Other indexes are searched in the main
        /// list first, then in the output list, and null is returned when no slot matches. For
        /// example, a slot index present only in the output list is found after the main-list scan
        /// fails.
        /// </summary>
        public LogisticsWidgetSlot GetSlotWithSlotIndex(int slotIndex)
        {
            if(slotIndex == -1 && _newSlot != null)
            {
                return _newSlot;
            }

            for(int i=0; i<_slotList.Count; ++i)
            {
                if(_slotList[i].SlotIndex == slotIndex)
                {
                    return _slotList[i];
                }
            }

            if(_outputSlotList == null) return null;


            //Check the outputslot list
            for (int i = 0; i < _outputSlotList.Count; ++i)
            {
                if (_outputSlotList[i].SlotIndex == slotIndex)
                {
                    return _outputSlotList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// slotIndex selects an entry in Model.Slots. The widget slot is then tagged with
        /// reservation.Slot, and that tag is the value later lookups match against.
        /// </summary>
        public void AddSlot(SessionManager session, int slotIndex)
        {
            LogisticsSlot logisticsSlot = Model.Slots[slotIndex];
            LogisticsReservation reservation = logisticsSlot.Reservation;

            ReservationType reservationType = reservation.ReservationType;
            ItemType itemType = reservation.ItemType;

            // ReservationType is tested bit by bit, so one reservation can count as input, output
            // and execution request at the same time.
            bool isInput = (reservation.ReservationType & ReservationType.Input) > 0;
            bool isOutput = (reservation.ReservationType & ReservationType.Output) > 0;
            bool isExecution = (reservation.ReservationType & ReservationType.ExecutionRequest) > 0;

            bool anyRestrictionActive = Model.HasRestrictions();
            // A slot is a warning candidate when it is an input with no input connections or an
            // output with no output connections. It only becomes a shown warning when the model
            // has restrictions or the slot is an execution request. For example, an unconnected
            // input with no restrictions and no execution flag shows no warning.
            bool shouldDisplayWarning = isInput && logisticsSlot.InputConnections.Count == 0;
            shouldDisplayWarning |= isOutput && logisticsSlot.OutputConnections.Count == 0;

            bool globalWarning = false;

            if(shouldDisplayWarning)
            {
                if(anyRestrictionActive || isExecution)
                {
                    //No inventory is accepting input or output
                    globalWarning = true;
                }
            }

            LogisticsWidgetSlot slot = null;

            // Execution-request outputs go to the separate output list when that list exists.
            if(_outputSlotList != null && (reservation.ReservationType & ReservationType.ExecutionRequest) > 0 
                && (reservation.ReservationType & ReservationType.Output) > 0)
            {
                slot = _outputSlotList.Add(false);
            }
            else
            {
                slot = _slotList.Add(false);
            }

                slot.WithSlotIndex(reservation.Slot)
                .WithEntityID(EntityID)
                .WithItemType(itemType)
                .WithOutputConnections(logisticsSlot.OutputConnections)
                .WithInputConnections(logisticsSlot.InputConnections)
                .WithOutputConnectionAvailable(logisticsSlot.OutputConnectionAvailable)
                .WithInputConnectionAvailable(logisticsSlot.InputConnectionAvailable)
                .WithReservationType(reservationType)
                .WithCapacity(logisticsSlot.Capacity);

            slot.SlotEntered += OnSlotEntered;
            slot.SlotExited += OnSlotExited;
            slot.SlotClicked += OnSlotClicked;
            slot.DraggingBegun += OnSlotDraggingBegun;
            slot.DraggingEnded += OnSlotDraggingEnded;

            // _warning is switched on here and switched off only in ClearSlots. Once any slot
            // warns, the widget-level warning stays visible until the next rebuild.
            if (globalWarning)
            {
                slot.ShowWarning();
                _warning.SetActive(true);
            }
            else
            {
                slot.HideWarning();
            }

            // Keeps the placeholder after all real slots in sibling order, so the layout places it
            // at the end.
            if(_newSlot != null)
            {
                _newSlot.transform.SetAsLastSibling();
            }

            ItemRepresentationHelper.GetSprite(out Sprite sprite, session, itemType);

            slot.WithIcon(sprite);

            // Registers the slot with the shared selection; ClearSlotList unregisters it before
            // the slot goes back to the pool.
            _selection.Register(slot);
        }

        public void ClearSlots()
        {
            _warning.SetActive(false);
            ClearSlotList(_slotList);
            
            if (_outputSlotList != null)
            {
                ClearSlotList(_outputSlotList);
            }
        }

        /// <summary>
        /// Handlers are detached and slots unregistered before Clear, so pooled instances that are
        /// reused later carry no subscriptions from this widget.
        /// </summary>
        private void ClearSlotList(GUIList<LogisticsWidgetSlot> slotList)
        {
            for (int i = 0; i < slotList.Count; ++i)
            {
                slotList[i].SlotEntered -= OnSlotEntered;
                slotList[i].SlotExited -= OnSlotExited;
                slotList[i].DraggingBegun -= OnSlotDraggingBegun;
                slotList[i].DraggingEnded -= OnSlotDraggingEnded;
                slotList[i].SlotClicked -= OnSlotClicked;

                _selection.Unregister(slotList[i]);
            }

            slotList.Clear();
        }

        /// <summary>
        /// The collapsed view is always highlighted. A slot is highlighted only for a non-negative
        /// index, so the default -1 never reaches the placeholder.
        /// </summary>
        public void DepthHighlight(int depth, int slotIndex=-1)
        {
            _collapsedWidget.DepthHighlight(depth);

            if(slotIndex >= 0)
            {
                LogisticsWidgetSlot targetSlot = GetSlotWithSlotIndex(slotIndex);
                targetSlot.DepthHighlight(depth);
            }
        }

        /// <summary>
        /// A full rebuild from the model. The placeholder is shown only when the model is both
        /// changeable by the player and has a reservation available.
        /// </summary>
        private void UpdateSlots(SessionManager session)
        {
            ClearSlots();

            for (int i = 0; i < Model.Slots.Count; i++)
            {
                AddSlot(session, i);
            }

            NewSlotAvailable = Model.ChangeableByPlayer && Model.ReservationAvailable;
        }

        /// <summary>
        /// When bandwidth is enabled, the widget's state is set from the inventory restrictions. It
        /// uses the selected slot index if the current selection belongs to this entity, otherwise
        /// -1.
        /// </summary>
        private void UpdateBandwidthWidget(bool enableBandwidth)
        {
            if(_bandwidthWidget == null) return;

            _bandwidthWidget.gameObject.SetActive(enableBandwidth);

            if(!enableBandwidth)
            {
                return;
            }

            if (_selection.Current != null && _selection.Current.EntityID == EntityID)
            {
                _bandwidthWidget.SetState(Model.InventoryRestrictoins, _selection.Current.SlotIndex);
            }
            else
            {
                _bandwidthWidget.SetState(Model.InventoryRestrictoins, -1);
            }
        }

        public void UpdateModel(LogisticsModel model, SessionManager session)
        {
            // Model must be assigned first, because UpdateSlots and UpdateBandwidthWidget both
            // read it.
            Model = model;

            UpdateSlots(session);
            UpdateBandwidthWidget(model.ChangeableByPlayer);
            UpdateLayout();
            UpdateLayout();
        }

        /// <summary>
        /// InventoryRestrictoins maps each inventory index to a logistics slot index, with -1
        /// meaning unrestricted. For example, restrictions [2, -1, 2] give the group {2: [0, 2]},
        /// and the slot whose SlotIndex is 2 shows the amounts of inventory[0] and inventory[2]
        /// added together.
        /// </summary>
        public void UpdateInventoryQuantities(Inventory inventory)
        {
            //We want to group up inventory quantities by slot number
            Dictionary<int, List<int>> groups = new Dictionary<int, List<int>>();

            for(int i=0; i<Model.InventoryRestrictoins.Count; ++i)
            {
                int slotIndex = Model.InventoryRestrictoins[i];

                if (slotIndex == -1) continue;

                bool found = groups.TryGetValue(slotIndex, out List<int> value);

                if(!found)
                {
                    value = new List<int>();
                    value.Add(i);
                    groups.Add(slotIndex, value);
                }
                else
                {
                    value.Add(i);
                }
            }

            // Only the main list is updated here; output-list slots are not touched. Slots that
            // have no group keep whatever amount they last displayed.
            foreach(LogisticsWidgetSlot slot in _slotList)
            {
                bool found = groups.TryGetValue(slot.SlotIndex, out List<int> value);

                if (!found) continue;

                uint totalAmount = 0;

                for (int i = 0; i < value.Count; i++)
                {
                    int inventoryIndex = value[i];
                    GalroLio.InventorySlot invSlot = inventory[inventoryIndex];

                    totalAmount += invSlot.Data.Amount;
                }

                slot.WithAmount(totalAmount);
            }
        }

        /// <summary>
        /// The position is updated first, so the connector line uses this frame's screen position.
        /// The line is always drawn from the expanded rect.
        /// </summary>
        public void DoLateUpdate()
        {
            _worldPos.DoLateUpdate();
            _connector.UpdateLine(_rtExpanded, _worldPos.ScreenPosition);
        }

        private void OnSlotEntered(LogisticsWidgetSlot slot)
        {
            SlotEntered.Invoke(Model, slot);
        }

        private void OnSlotExited(LogisticsWidgetSlot slot)
        {
            SlotExited.Invoke(Model, slot);
        }

        private void OnSlotClicked(LogisticsWidgetSlot slot, PointerEventData eventData)
        {
            SlotClicked.Invoke(Model, slot, eventData);
        }

        /// <summary>
        /// A null slot means the drag started on the collapsed view, so the collapsed rect becomes
        /// the drag source.
        /// </summary>
        private void OnSlotDraggingBegun(LogisticsWidgetSlot slot, PointerEventData.InputButton button)
        {
            RectTransform rt;

            if(slot == null)
            {
                rt = _rtCollapsed;
            }
            else
            {
                rt = slot.Rt;
            }

            SlotDraggingBegun.Invoke(EntityID, slot, button, rt);
        }

        private void OnSlotDraggingEnded()
        {
            SlotDraggingEnded.Invoke();
        }

        /// <summary>
        /// Drag deltas add up in the screen offset, which SetExpanded and Initialize reset to zero.
        /// </summary>
        private void OnWidgetDragged(RectTransform rt, Vector2 delta)
        {
            _worldPos.ScreenOffset += delta;
        }

        private bool _expanded;

        /// <summary>
        /// Clears the drag offset, shows one view and hides the other, rebuilds the layout, and
        /// raises WidgetCollapsed only when collapsing. OnEnable also calls this, so a re-enabled
        /// widget always comes back collapsed.
        /// </summary>
        private void SetExpanded(bool expanded)
        {
            _worldPos.ScreenOffset = Vector2.zero;

            _expanded = expanded;
            _collapsedWidget.gameObject.SetActive(!expanded);

            for(int i=0; i<_expandedElements.Length; ++i)
            {
                _expandedElements[i].SetActive(expanded);
            }

            UpdateLayout();
            UpdateLayout();

            if(!expanded)
            {
                WidgetCollapsed?.Invoke(this);
            }
        }

        /// <summary>
        /// Does nothing until a model is set or when there is no bandwidth widget. If the selection
        /// moves between two slots of this entity, both branches run and the new slot's state, set
        /// second, is what remains.
        /// </summary>
        public void OnSelectionChanged(LogisticsWidgetSlot oldSelection, LogisticsWidgetSlot newSelection)
        {
            if (Model == null || _bandwidthWidget == null) return;

            if(oldSelection != null && oldSelection.EntityID == EntityID)
            {
                _bandwidthWidget.SetState(Model.InventoryRestrictoins, -1);
            }

            if (newSelection != null && newSelection.EntityID == EntityID)
            {
                _bandwidthWidget.SetState(Model.InventoryRestrictoins, newSelection.SlotIndex);
            }
        }

        /// <summary>
        /// Moves the widget to the front among its siblings and outlines its entity in white while
        /// hovered.
        /// </summary>
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            transform.SetAsLastSibling();

            WidgetEntered?.Invoke(Model);

            _outlineManager.SetObjectOutline(EntityID, true, Color.white);
        }

        /// <summary>
        /// Removes the outline that OnPointerEnter added for this entity.
        /// </summary>
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            WidgetExited?.Invoke(Model);

            _outlineManager.SetObjectOutline(EntityID, false, Color.white);
        }
    }
}
