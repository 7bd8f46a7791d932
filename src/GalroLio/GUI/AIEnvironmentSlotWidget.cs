/*
 * Shows an employee's assigned environments in a fixed row of slots and lets the player pick a new
 * one from the world. Initialize wires the add button and the slot hover events; Activate then
 * refills the slots and moves the add button to the first free slot. Pressing add puts the shared
 * interaction state manager into its choose-object mode with this widget's filter and callbacks. A
 * valid pick or a cancel returns it to the general mode, and a valid pick also raises EntityAdded.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI {
	public class AIEnvironmentSlotWidget : MonoBehaviour {
		[SerializeField] private GUIButton _addButton;
		[SerializeField] private GameObject _entityPickFX;
		[SerializeField] private JobDefinitionSlot[] _slots;

		public int NonEmptySlotCount {
			get {
				int count = 0;
				for (int i = 0; i < _slots.Length; i++) {
					if (!_slots[i].IsEmpty) {
						count++;
					}
				}
				return count;
			}
		}

		public event Action<uint> EntityAdded;
		public event Action<int> EntityRemoved;
		public event Action<int> EntityHighlightedAtIndex;

		private EmployeePanel.IControl _control;
		private InteractionStateManager _interaction;
		private EntityFunctionFilter.FilterFunction _filterFunction;

		public void Initialize(EmployeePanel.IControl control, InteractionStateManager interaction, EntityFunctionFilter.FilterFunction filterFunction) {
			_control = control;
			_interaction = interaction;
			_filterFunction = filterFunction;
			_addButton.OnClick.AddListener(OnEntitySelectionTriggered);

			for (int i = 0; i < _slots.Length; i++) {
				// The copy is needed because a for loop shares one variable across iterations;
				// capturing i directly would make every handler report _slots.Length.
				int localIndex = i;
				_slots[i].SlotHoverStarted += () => EntityHighlightedAtIndex.Invoke(localIndex);
				// Ending a hover reports -1 so listeners can clear the highlight.
				_slots[i].SlotHoverEnded += () => EntityHighlightedAtIndex.Invoke(-1);
			}
		}

		public void Activate(AIEnvironment[] environment) {
			_entityPickFX.SetActive(false);
			// Slot i shows environment i; slots past the end of the array are cleared.
			for (int i = 0; i < _slots.Length; i++) {
				if (i < environment.Length) {
					_slots[i]
						.WithRemoveCallback(OnEntityRemoved)
						.WithIcon(environment[i].Icon)
						.WithTooltip(environment[i].Name)
						.WithQuantity(0);
				} else {
					_slots[i].SetEmpty();
				}
			}

			// The add button and the pick effect move to the first empty slot: with 3 slots and 1
			// environment they sit at slot 1. When every slot is filled the button is hidden.
			if (environment.Length == 0 || environment.Length < _slots.Length) {
				Vector2 targetPosition = _slots[environment.Length].GetComponent<RectTransform>().anchoredPosition;
				_addButton.gameObject.SetActive(true);
				_addButton.GetComponent<RectTransform>().anchoredPosition = targetPosition;
				_entityPickFX.GetComponent<RectTransform>().anchoredPosition = targetPosition;
			} else {
				_addButton.gameObject.SetActive(false);
			}
		}

		public bool Interactable {
			set {
				_addButton.interactable = value;
				foreach (JobDefinitionSlot slot in _slots) {
					slot.Interactable(value);
				}
			}
		}

		private void OnEntityRemoved(int index) {
			EntityRemoved?.Invoke(index);
		}

		private void OnEntitySelectionTriggered() {
			_entityPickFX.SetActive(true);
			_addButton.gameObject.SetActive(false);

			// The filter limits which objects can be chosen, and an invalid choice leaves choose
			// mode running instead of cancelling it.
			_interaction.ChooseObject.SetChoiceFunctionFilter(_filterFunction);
			_interaction.Change(_interaction.ChooseObject);
			_interaction.ChooseObject.SetChooseAction(OnEnvironmentAdded);
			_interaction.ChooseObject.SetCancelAction(OnSelectionEnded);
			_interaction.ChooseObject.SetCancelOnInvalidChoice(false);
			_interaction.ChooseObject.SetAssignSourceInScreenSpace(_addButton.GetComponent<RectTransform>());
		}

		private void OnEnvironmentAdded(uint entityID) {
			// An entity the control rejects is ignored and choose mode stays active, so the player
			// can try again.
			if (!_control.IsEntityAssignable(entityID)) {
				return;
			}
			OnSelectionEnded();
			EntityAdded?.Invoke(entityID);
		}

		/// <summary>
		/// Hiding the widget ends any pending pick so the interaction state is not left in choose
		/// mode.
		/// </summary>
		private void OnDisable() {
			OnSelectionEnded();
		}

		private void OnSelectionEnded() {
			_entityPickFX.SetActive(false);
			_addButton.gameObject.SetActive(true);
			// Leaves choose mode only if it is still the current state, so a state entered
			// elsewhere in the meantime is not overridden.
			if (_interaction.States.Current == _interaction.ChooseObject) {
				_interaction.Change(_interaction.General);
			}
		}
	}
}
