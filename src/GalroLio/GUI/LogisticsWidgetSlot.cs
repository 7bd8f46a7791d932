/*
 * A widget slot that holds per-slot data (index, entity ID, item type, connection availability,
 * reservation flags) and the entity's input and output connections, and turns pointer and drag
 * input into events. Initialize must run first: it wires the public With* delegates and creates
 * the connection lists, the LineOccupancy set and Rt. Background and frame colors come from three
 * states, pointer highlight, IGUISelectable selection and DepthHighlight, and each of them
 * overwrites the colors the others set.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI {
	public class LogisticsWidgetSlot : ItemComposition,
		IBeginDragHandler, IEndDragHandler, IDragHandler,
		IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler,
		IGUISelectable<LogisticsWidgetSlot> {

		public const int NEW_SLOT_INDEX = -1;

		#region Fields

		[Header("Base Elements")]
		[SerializeField] private UITheme _uiTheme = default;
		[SerializeField] private Image _background = default;
		[SerializeField] private Image _frame = default;
		[SerializeField] private GameObject _selectionFrame = default;
		[SerializeField] private ItemImageComponent _icon = default;

		[SerializeField] private TMP_Text _capacityText = default;

		[SerializeField] private ItemImageComponent _warningIcon = default;

		/// <summary>
		/// Each of these backs one read-only property below and is written through the matching
		/// With* delegate field.
		/// </summary>
		private ItemDataComponent<int> _slotIndex = new ItemDataComponent<int>();
		private ItemDataComponent<uint> _entityID = new ItemDataComponent<uint>();
		private ItemDataComponent<ItemType> _itemType = new ItemDataComponent<ItemType>();
		private ItemDataComponent<bool> _outputConnectionAvailable = new ItemDataComponent<bool>();
		private ItemDataComponent<bool> _inputConnectionAvailable = new ItemDataComponent<bool>();
		private ItemDataComponent<ReservationType> _reservationType = new ItemDataComponent<ReservationType>();

		private uint _capacity;
		private uint _amount;

		/// <summary>
		/// These stay null until Initialize passes each field by ref to its component so the
		/// component can fill it in.
		/// </summary>
		public ItemImageComponent.SetSprite<LogisticsWidgetSlot> WithIcon;
		public ItemImageComponent.SetColor<LogisticsWidgetSlot> WithIconColor;

		public ItemImageComponent.Show<LogisticsWidgetSlot> ShowWarning;
		public ItemImageComponent.Hide<LogisticsWidgetSlot> HideWarning;

		public ItemDataComponent<int>.SetData<LogisticsWidgetSlot> WithSlotIndex;
		public ItemDataComponent<uint>.SetData<LogisticsWidgetSlot> WithEntityID;
		public ItemDataComponent<ItemType>.SetData<LogisticsWidgetSlot> WithItemType;
		public ItemDataComponent<bool>.SetData<LogisticsWidgetSlot> WithOutputConnectionAvailable;
		public ItemDataComponent<bool>.SetData<LogisticsWidgetSlot> WithInputConnectionAvailable;
		public ItemDataComponent<ReservationType>.SetData<LogisticsWidgetSlot> WithReservationType;

		/// <summary>
		/// _isHighlighted tracks pointer-over and _isSelected tracks selection; together they
		/// decide which colors enter, exit and deselect apply.
		/// </summary>
		private bool _isHighlighted;
		private bool _isSelected;

		#endregion

		#region Properties

		public int SlotIndex => _slotIndex.Value;
		public uint EntityID => _entityID.Value;

		public ItemType SlotItemType => _itemType.Value;

		public List<OutputConnectionEntity> OutputConnections { get; private set; }
		public List<ConnectionEntity> InputConnections { get; private set; }

		public HashSet<LineID> LineOccupancy { get; private set; }

		public bool OutputConnectionAvailable => _outputConnectionAvailable.Value;
		public bool InputConnectionAvailable => _inputConnectionAvailable.Value;

		public ReservationType SlotReservationType => _reservationType.Value;

		public RectTransform Rt { get; private set; }

		#endregion

		#region Events

		/// <summary>
		/// Reached only through the IGUISelectable OnPointerClick event below, and skipped for
		/// right clicks.
		/// </summary>
		private event Action<LogisticsWidgetSlot> _clicked;

		public event Action<LogisticsWidgetSlot> SlotEntered;
		public event Action<LogisticsWidgetSlot> SlotExited;
		public event Action<LogisticsWidgetSlot, PointerEventData> SlotClicked;

		public event Action<LogisticsWidgetSlot, PointerEventData.InputButton> DraggingBegun;
		public event Action DraggingEnded;

		#endregion

		/// <summary>
		/// Must run before any With* call or input event, because it wires the delegates and
		/// creates the collections and Rt that later calls use.
		/// </summary>
		public override void Initialize() {
			_icon.DelegateConnections(this)
				.ConnectWithSpriteDelegate(ref WithIcon)
				.ConnectWithColorDelegate(ref WithIconColor);

			_warningIcon.DelegateConnections(this)
				.ConnectHideDelegate(ref HideWarning)
				.ConnectShowDelegate(ref ShowWarning);

			_slotIndex.DelegateConnections(this)
				.ConnectWithValueDelegate(ref WithSlotIndex);
			_entityID.DelegateConnections(this)
				.ConnectWithValueDelegate(ref WithEntityID);
			_itemType.DelegateConnections(this)
				.ConnectWithValueDelegate(ref WithItemType);
			_outputConnectionAvailable.DelegateConnections(this)
				.ConnectWithValueDelegate(ref WithOutputConnectionAvailable);
			_inputConnectionAvailable.DelegateConnections(this)
				.ConnectWithValueDelegate(ref WithInputConnectionAvailable);
			_reservationType.DelegateConnections(this)
				.ConnectWithValueDelegate(ref WithReservationType);

			OutputConnections = new List<OutputConnectionEntity>();
			InputConnections = new List<ConnectionEntity>();
			LineOccupancy = new HashSet<LineID>();

			Rt = GetComponent<RectTransform>();

			// The selection frame is optional; when present it starts hidden and is shown only
			// while the slot is selected.
			if (_selectionFrame != null) {
				_selectionFrame.SetActive(false);
			}
		}

		public LogisticsWidgetSlot WithOutputConnections(List<OutputConnectionEntity> outputConnections) {
			// Replaces the contents rather than appending. The elements are copied in, so later
			// changes to the argument list do not reach this one, and a null argument throws.
			OutputConnections.Clear();
			OutputConnections.InsertRange(0, outputConnections);
			// LineOccupancy is rebuilt from both connection lists, so lines from earlier calls
			// are dropped. EntityID must be set before this call or the line IDs use the
			// default value.
			RebuildLineOccupancy();

			return this;
		}
		public LogisticsWidgetSlot WithInputConnections(List<ConnectionEntity> inputConnections) {
			InputConnections.Clear();
			InputConnections.InsertRange(0, inputConnections);
			// The same rebuild applies to input lines. A line is keyed by this slot's EntityID
			// plus the connected entity ID, so an input and an output to the same entity share
			// one entry.
			RebuildLineOccupancy();

			return this;
		}

		/// <summary>
		/// Adds one LineID per connection, outputs first and then inputs, each pairing this slot's
		/// EntityID with the other end's entity ID.
		/// </summary>
		private void RebuildLineOccupancy() {
			LineOccupancy.Clear();
			foreach (OutputConnectionEntity oc in OutputConnections) {
				LineOccupancy.Add(new LineID(EntityID, oc.CEntity.EntityID));
			}
			foreach (ConnectionEntity ic in InputConnections) {
				LineOccupancy.Add(new LineID(EntityID, ic.EntityID));
			}
		}

		public LogisticsWidgetSlot WithCapacity(uint capacity) {
			_capacity = capacity;

			_capacityText.text = capacity.ToString();
			// Rebuilds the text's layout before its parent's, so both sizes match the new digits
			// in this frame instead of after the next layout pass.
			RectTransform rt = _capacityText.gameObject.GetComponent<RectTransform>();
			LayoutRebuilder.ForceRebuildLayoutImmediate(rt);
			rt = _capacityText.transform.parent.GetComponent<RectTransform>();
			LayoutRebuilder.ForceRebuildLayoutImmediate(rt);

			return this;
		}

		public LogisticsWidgetSlot WithAmount(uint amount) {
			_amount = amount;

			return this;
		}

        /// <summary>
        /// This is the same test as the HasFlags extension. With slot flags 0b011, asking for 0b001
        /// gives true and asking for 0b101 gives false; asking for no flags always gives true.
        /// </summary>
        public bool HasReservationFlags(ReservationType flags) => (SlotReservationType & flags) == flags;

		#region Input Actions

		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
			_isHighlighted = true;
			// While the slot is selected, the selection colors stay and hover only updates the
			// flag.
			if (!_isSelected) {
				_background.color = _uiTheme.InputColor;

				_frame.color = _uiTheme.InputColor;

				_icon.Color = Color.white;
			}

			SlotEntered?.Invoke(this);
		}

		void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
			_isHighlighted = false;
			if (!_isSelected) {
				_background.color = Color.clear;

				_frame.color = Color.white;

				_icon.Color = Color.white;
			}

			SlotExited?.Invoke(this);
		}

		void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
			// SlotClicked fires for every button, but only non-right clicks go on to the selection
			// handlers through _clicked.
			SlotClicked(this, eventData);

			if (eventData.button == PointerEventData.InputButton.Right) {
				return;
			}

			_clicked?.Invoke(this);
		}

		public void DepthHighlight(int depth) {
			// Base level
			if (depth == -1 || depth == 0) {
				_background.color = Color.clear;

				_frame.color = Color.white;
			}
			// First level
			else if (depth == 1) {
				_background.color = _uiTheme.InputColor;

				_frame.color = _uiTheme.InputColor;
			}
			// Second level
			else if (depth == 2) {
				_background.color = _uiTheme.Selection;

				_frame.color = _uiTheme.Selection;
			}
		}

		/// <summary>
		/// Routes the interface's click event to the private _clicked, so selection code hears only
		/// non-right clicks.
		/// </summary>
		event Action<LogisticsWidgetSlot> IGUISelectable<LogisticsWidgetSlot>.OnPointerClick {
			add {
				_clicked += value;
			}

			remove {
				_clicked -= value;
			}
		}

		void IGUISelectable<LogisticsWidgetSlot>.OnDeselect() {
			_isSelected = false;
			if (_selectionFrame != null) {
				_selectionFrame.SetActive(false);
			}

			// If the pointer is still over the slot it shows the theme's Highlight color, not the
			// InputColor used on enter; otherwise it returns to the resting look.
			_background.color = _isHighlighted ?
				_uiTheme.Highlight :
				Color.clear;

			_frame.color = _isHighlighted ?
				_uiTheme.Highlight :
				Color.white;
		}


		void IGUISelectable<LogisticsWidgetSlot>.OnSelect() {
			_isSelected = true;
			if (_selectionFrame != null) {
				_selectionFrame.SetActive(true);
			}

			_background.color = _uiTheme.Selection;

			_frame.color = _uiTheme.Selection;
		}

		public void IndicateFailure() {
			// Completing any running tween first puts the slot back at its resting position, so a
			// repeated failure does not punch from an offset. The punch moves 10 units right over
			// 0.7 s, with 10 vibrations and elasticity 1.
			_ = Rt.DOKill(true);
			_ = Rt.DOPunchPosition(Vector3.right * 10f, 0.7f, 10, 1f);
		}

		void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) {
			DraggingBegun(this, eventData.button);
		}

		void IEndDragHandler.OnEndDrag(PointerEventData eventData) {
			DraggingEnded();
		}

		/// <summary>
		/// Unity's event system sends begin-drag and end-drag events only to objects that also
		/// implement IDragHandler, so this empty handler keeps the two handlers above working.
		/// </summary>
		void IDragHandler.OnDrag(PointerEventData eventData) {
		}

		#endregion
	}
}
