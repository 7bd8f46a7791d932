/*
 * Lists employees, shows the selected one's details and lets the player fire them or change their
 * workplace. InitializePanel stores the control and asset database on every call, but wires the
 * buttons, the workplace widget, the pooled list and the selection only on the first. Changing the
 * selection fetches the employee model from IControl and pushes it into the details view and the
 * workplace widget, while the widget's add, remove and hover events go back to IControl for the
 * selected employee. Outside callers keep the list in step through FillEmployeeList,
 * AddNewEmployee, UpdateEmployeeInList and RemoveEmployeeFromList.
 */
using DG.Tweening;
using GalroLio.Assets;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI {
	[GUIElement(Type = ElementType.Panel)]
	public class EmployeePanel : GUIPanel {
		[SerializeField] private Image           _employeePortrait;
		[SerializeField] private TextMeshProUGUI _employeeName;
		[SerializeField] private GUIButton       _fireEmployeeButton;
		[SerializeField] private GUIButton       _openPersonnelButton;
		[SerializeField] private GameObject      _noEmployeesHint;
		[SerializeField] private GameObject      _employeeDetails;
		[SerializeField] private TextMeshProUGUI _employeeCountLabel;

		// Employee list
		[Header("Employee Selection")]
		[SerializeField] private RectTransform         _employeeListContentRect;
		[SerializeField] private EmployeeSelectionItem _employeeSelectionItemPrefab;
		
		private GUIList<EmployeeSelectionItem> _employeeList;
		private GUISelection<EmployeeSelectionItem> _employeeSelection;

		//Confirm Fire Employee
		[Header("Fire Confirmation")]
		[SerializeField] private GameObject _confirmation;
		[SerializeField] private GUIButton  _yesButton;
		[SerializeField] private GUIButton  _noButton;

		//Sort by buttons
		[SerializeField] private GUIToggle    _toggleSortByName;
		[SerializeField] private GUIToggle    _toggleSortByState;
		private SortBy                        _sortBy;
		[SerializeField] private RectTransform _drop;

		// Workplace Selection
		[Header("Workplace Selection")]
		[SerializeField] private AIEnvironmentSlotWidget _workplaceSelection;

		private IControl   _control;
		private UIAssetDB  _uiAssets;
		/// <summary>
		/// Workplace entity of the shown employee; this panel uses 0 for no workplace, and hover
		/// highlighting targets this ID.
		/// </summary>
		private uint       _currentWorkplaceID;

		private enum SortBy { Name, State }

		/// <summary>
		/// Guards InitializePanel so listeners and the list are created only once.
		/// </summary>
		private InitializationFlag _init;
		public interface IControl {
			void SetWorkplace(uint employeeID, uint workplaceID);
			AIEnvironment GetAIEnvironmentForEntity(uint entityID);
			EmployeeModel[] GetEmployees();
			EmployeeModel GetEmployee(uint employeeID);
			void Fire(uint id);
			void OpenPersonnelPanel();
			bool IsEntityAssignable(uint entityID);
			void SetOutlinesForEntity(uint entity, Color col);
			void ClearOutlines();
			void HighlightEntity(uint id);
		}

		public int CurrentEmployeeCount {
			// Write-only: setting it only updates the count label text.
			set { _employeeCountLabel.text = value.ToString(); }
		}

		public override string GetPanelName() {
			return Localizer.Instance["LBL_Employees"];
		}

		public void InitializePanel(
			IControl                      control,
			GameDB                        gameDB,
			UIAssetDB                     uiAssets,
			InteractionStateManager       interaction,
			EntityFunctionFilter.FilterFunction filterFunction
		) {
			_control = control;
			_uiAssets = uiAssets;
			_confirmation.SetActive(false);

			// Everything below runs once; later calls only refresh the fields set above.
			if (_init) {
				return;
			}

			// fire employee
			_fireEmployeeButton.OnClick.AddListener(() => {
				// The fire button toggles the confirmation rather than firing directly.
				_confirmation.SetActive(!_confirmation.activeSelf);
			});

			// The method group binds to the control given on the first call; a later call that
			// replaces _control does not rebind this listener.
			_openPersonnelButton.OnClick.AddListener(_control.OpenPersonnelPanel);
			
			_yesButton.OnClick.AddListener(() => {
				_confirmation.SetActive(false);
				// Fires whichever employee is selected at the moment Yes is pressed.
				_control.Fire(_employeeSelection.Current.CustomID);
			});

			_noButton.OnClick.AddListener(()=> {
				_confirmation.SetActive(false);
				// Declining plays the drop animation.
				ShowDrop();
			});

			// workplace
			_workplaceSelection.Initialize(_control, interaction, filterFunction);
			_workplaceSelection.EntityAdded += SetWorkplace;
			_workplaceSelection.EntityRemoved += RemoveWorkplace;
			_workplaceSelection.EntityHighlightedAtIndex += HighlightEquipmentAtIndex;

			// employee list
			_employeeList = new GUIList<EmployeeSelectionItem>(
				_employeeListContentRect,
				Lifetime.Pooled(_employeeSelectionItemPrefab, i => i.Initialize())
			);

			_employeeSelection = new GUISelection<EmployeeSelectionItem>(false, false);
			_employeeSelection.SelectionChangedByUserInput += OnEmployeeSelectionChanged;
			// Both user-driven and programmatic selection changes go to the same handler, which
			// refreshes the details view.
			_employeeSelection.SelectionChanged            += OnEmployeeSelectionChanged;

			_toggleSortByName.onValueChanged.AddListener(ToggleSortByNamePressed);
			_toggleSortByState.onValueChanged.AddListener(ToggleSortByStatePressed);
			_init.Set();
		}
		
		private void ToggleSortByNamePressed(bool isOn, GUIToggle.ToggleReason reason) {
			if (isOn) {
				_sortBy = SortBy.Name;
				SortEmployeeList();
			}
		}
		
		private void ToggleSortByStatePressed(bool isOn, GUIToggle.ToggleReason reason) {
			if (isOn) {
				_sortBy = SortBy.State;
				SortEmployeeList();
			}
		}

		private void SortEmployeeList() {
			switch (_sortBy) {
			case SortBy.Name:
				if (_toggleSortByName.TableSort.SortAscending) {
					// The name sort orders items by HireTime, earliest first when ascending.
					_employeeList.Sort((item1, item2) => item1.HireTime.CompareTo(item2.HireTime));
				} else {
					_employeeList.Sort((item1, item2) => item2.HireTime.CompareTo(item1.HireTime));
				}
				break;
			case SortBy.State:
				if (_toggleSortByState.TableSort.SortAscending) {
					// The state sort orders by StateID and breaks ties with HireTime in the same
					// direction: ascending, states 2, 1, 1 hired at 5, 9, 3 become state 1 at 3,
					// state 1 at 9, then state 2 at 5.
					_employeeList.Sort((item1, item2) => {
						if (item1.StateID == item2.StateID) {
							return item1.HireTime.CompareTo(item2.HireTime);
						}
						return item1.StateID.CompareTo(item2.StateID);
					});
				} else {
					_employeeList.Sort((item1, item2) => {
						if (item1.StateID == item2.StateID) {
							return item2.HireTime.CompareTo(item1.HireTime);
						}
						return item2.StateID.CompareTo(item1.StateID);
					});
				}
				break;
			}
		}

		private EmployeeSelectionItem FindItemInEmployeeList(uint employeeID) {
			for (int i = 0; i < _employeeList.Count; i++) {
				if (_employeeList[i].CustomID == employeeID) {
					return _employeeList[i];
				}
			}
			// Returns null when no item has that ID.
			return null;
		}

		private void SetWorkplace(uint workplaceID) {
			_control.SetWorkplace(_employeeSelection.Current.CustomID, workplaceID);
		}

		private void RemoveWorkplace(int workplaceID) {
			// The slot index is not used; passing 0 clears the selected employee's workplace.
			_control.SetWorkplace(_employeeSelection.Current.CustomID, 0);
		}

		public void UpdateSelectedEmployee(EmployeeModel model) {
			_employeeName.text = model.Name;
			_employeePortrait.sprite = model.Portrait;
			_currentWorkplaceID = model.WorkplaceID;

			// Outlines the workplace in turquoise; Close_Impl clears these outlines.
			_control.SetOutlinesForEntity(_currentWorkplaceID,_uiAssets.Turquoise);

			// A fired employee still shows its details but can't be fired again or have its
			// workplace changed.
			_fireEmployeeButton.interactable = !model.IsFired;
			_workplaceSelection.Interactable = !model.IsFired;
			// The widget gets one environment when a workplace is set, or none, so all its slots
			// are empty and the add button sits at the first slot.
			AIEnvironment[] workplaces = model.WorkplaceID != 0
					? new[] { _control.GetAIEnvironmentForEntity(model.WorkplaceID) }
					: new AIEnvironment[0];
			_workplaceSelection.Activate(workplaces);
		}

		public void SetSelectedEmployee(uint employeeID) {
			// Does nothing if the ID is not in the list.
			for (int i = 0; i < _employeeList.Count; i++) {
				if (_employeeList[i].CustomID == employeeID) {
					_employeeSelection.SetSelection(_employeeList[i]);
					break;
				}
			}
		}

		private void OnEmployeeSelectionChanged(EmployeeSelectionItem oldSelection, EmployeeSelectionItem newSelection) {
			// Clearing the selection hides the details view.
			_employeeDetails.SetActive(newSelection != null);
			if (newSelection == null) {
				return;
			}

			EmployeeModel model = _control.GetEmployee(newSelection.CustomID);
			UpdateSelectedEmployee(model);
		}

		protected override void Close_Impl() {
			_confirmation.SetActive(false);
			_control.ClearOutlines();
		}

		private void HighlightEquipmentAtIndex(int index) {
			// The panel passes at most one environment to the widget, so any slot index means the
			// current workplace; the -1 from a hover end sends 0 to clear the highlight.
			if(index >= 0) {
				_control.HighlightEntity(_currentWorkplaceID);
			}
			else {
				_control.HighlightEntity(0);
			}
		}

		public void FillEmployeeList() {
			// Items are unregistered from the selection before the pooled list is cleared, so the
			// selection keeps no released items.
			_employeeSelection.UnregisterAllInList(_employeeList);
			_employeeList.Clear();

			EmployeeModel[] employees = _control.GetEmployees();
			for (int i = 0; i < employees.Length; i++) {
				// Null entries in the control's array are skipped.
				if (employees[i] == null) {
					continue;
				}

				// Passing false means an item is selected here only when nothing is selected yet.
				AddNewEmployee(employees[i], false);
			}

			_employeeDetails.SetActive(_employeeList.Count > 0);
			_noEmployeesHint.SetActive(_employeeList.Count == 0);
		}

		public void AddNewEmployee(EmployeeModel employee, bool selectNewEmployee) {
			// An employee already listed by ID is ignored, so repeated calls add no duplicates.
			if (FindItemInEmployeeList(employee.ID) == null) {
				EmployeeSelectionItem newItem = _employeeList.Add();

				newItem
					.WithID(employee.ID)
					.WithName(employee.Name)
					.WithStateIcon(employee.StateIcon)
					.WithStateID(employee.StateID)
					.WithHireTime(employee.HiredAtTime);

				_employeeSelection.Register(newItem);
				_noEmployeesHint.SetActive(false);

				// The new item is selected when nothing was selected or when the caller asks for
				// it.
				if (_employeeSelection.Current == null || selectNewEmployee) {
					_employeeSelection.SetSelection(newItem);
				}
			}
		}

		public void UpdateEmployeeInList(uint entityID) {
			EmployeeModel modelToUpdate = _control.GetEmployee(entityID);
			EmployeeSelectionItem itemToUpdate = FindItemInEmployeeList(entityID);

			if (modelToUpdate != null && itemToUpdate != null) {
				// Refreshes name and state but keeps the hire time set when the item was added.
				itemToUpdate
					.WithName(modelToUpdate.Name)
					.WithStateIcon(modelToUpdate.StateIcon)
					.WithStateID(modelToUpdate.StateID);

				if (_employeeSelection.Current.CustomID == modelToUpdate.ID) {
					UpdateSelectedEmployee(modelToUpdate);
				}

				// Re-sorts because a new StateID can move the item under the state sort.
				SortEmployeeList();
			}
		}

		public void RemoveEmployeeFromList(uint entityID) {
			for (int i = 0; i < _employeeList.Count; i++) {
				if (_employeeList[i].CustomID == entityID) {
					// If the removed item is selected and others remain, selection moves to the
					// previous item, or to the next one when it is first: removing A from A, B, C
					// selects B, and removing C selects B.
					if (_employeeList.Count > 1 && _employeeSelection.Current == _employeeList[i]) {
						_employeeSelection.SetSelection(_employeeList[i > 0 ? i - 1 : i + 1]);
					}
					_employeeSelection.Unregister(_employeeList[i]);
					
					_employeeList.RemoveAt(i);
					break;
				}
			}

			_employeeDetails.SetActive(_employeeList.Count > 0);
			_noEmployeesHint.SetActive(_employeeList.Count == 0);
		}
		
		private void ShowDrop() {
			Image dropImage = _drop.gameObject.GetComponent<Image>();
			// DOKill stops tweens from an earlier call, so repeated clicks restart the animation
			// from the start.
			dropImage.DOKill();
			dropImage.color = Color.white;
			// After a 0.5 s delay the image fades out over 1 s; SetUpdate(true) runs the tween on
			// unscaled time, so it plays even when the time scale is 0.
			dropImage.DOFade(0f, 1f).SetEase(Ease.OutQuart).SetUpdate(true).SetDelay(.5f);
	
			_drop.DOKill();
			_drop.anchoredPosition = new Vector2(50f, 10f);
			// Over 1.5 s the drop slides 20 units down, from y 10 to y -10.
			_drop.DOAnchorPos(new Vector2(50f, -10f), 1.5f).SetEase(Ease.OutSine).SetUpdate(true);
		}
	}
}
