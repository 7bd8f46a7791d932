/*
 * Lists the employees assigned to an entity as pooled rows, opens an employee's panel on click,
 * and outlines the matching character in the world while its row is hovered. Initialize must run
 * first to store the session and build the pooled list. UpdateAssignedEmployees rebuilds the rows
 * on each call. _currentlyHighlightedEmployee records the outlined character, so disabling the
 * widget can remove an outline that is still shown.
 */
namespace GalroLio.GUI
{
    using GalroLio.Utilities;
    using UnityEngine;

    public class AssignedEmployeeWidget : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _listContent;

        [SerializeField]
        private AssignedEmployeeItem _itemPrefab;

        private SessionManager _session;
        private OpenObjectPanelInteraction _panelInteraction;
        private GUIList<AssignedEmployeeItem> _list;

        private uint _currentlyHighlightedEmployee;

        public void Initialize(SessionManager session, uint entityID)
        {
            _session = session;            
            _panelInteraction = _session.GameState.MainGame.InteractionState.General.OpenPanelInteractions;

            // Rows come from a pool, so Clear in UpdateAssignedEmployees hands them back for
            // reuse.
            _list = new GUIList<AssignedEmployeeItem>(_listContent, Lifetime.Pooled<AssignedEmployeeItem>(_itemPrefab));
        }

        public void UpdateAssignedEmployees(EmployeeModel[] employees)
        {
            _list.Clear();

            for (int i = 0; i < employees.Length; i++)
            {
                var item = _list.Add();

                item.Initialize(_session, employees[i].ID);
                item.WithCustomID(employees[i].ID).WithIcon(employees[i].Portrait);
                item.EmployeeSelected += TryOpenEmployeePanel;
                item.EmployeeHighlightStarted += (id) => SetHighlightForEmployee(id, true);
                item.EmployeeHighlightEnded += (id) => SetHighlightForEmployee(id, false);
            }
        }

        private void TryOpenEmployeePanel(uint employeeID)
        {
            _session.GameState.MainGame.OpenEmployeePanel(employeeID);
        }

        private void SetHighlightForEmployee(uint employeeID, bool active)
        {
            var characterLook = _session.CharacterLookManager.GetCharacterLook(employeeID);
            // If no character look exists for the ID, no outline changes and the tracked ID is
            // left as it was.
            if (characterLook != null)
            {
                _session.OutlineManager.SetOutline(characterLook, active, _session.AssetDB.UIAssets.TurquoiseBright);

                // The value 0 means no highlight, which OnDisable checks with greater than 0.
                _currentlyHighlightedEmployee = active ? employeeID : 0;
            }
        }

        private void OnDisable()
        {
            if (_currentlyHighlightedEmployee > 0)
            {
                SetHighlightForEmployee(_currentlyHighlightedEmployee, false);
            }
        }
    }
}
