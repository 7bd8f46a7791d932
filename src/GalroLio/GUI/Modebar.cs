using System;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The status bar's mode buttons: construction, logistics and employees. Clicking a mode's
    /// button switches to it, clicking it again collapses the bar; the panel opened for a mode
    /// collapses the bar when it closes.
    /// </summary>
    public class Modebar : MonoBehaviour
    {
        public enum ModeBarState
        {
            collapsed,
            construction,
            logistics,
            employees,
        }

        public event Action<ModeBarState> ModeChanged = delegate { };

        [SerializeField] private GUIButton _constructionButton;
        [SerializeField] private GUIButton _logisticsButton;
        [SerializeField] private GUIButton _employeesButton;

        /// <summary>
        /// Shown while the matching mode is active
        /// </summary>
        [SerializeField] private GameObject _constructionActive;
        [SerializeField] private GameObject _logisticsActive;
        [SerializeField] private GameObject _employeesActive;

        [SerializeField] private TextMeshProUGUI _employeeCountText;

        private GUIPanel _currentPanel;
        private ModeBarState _currentPanelState;

        private ModeBarState _state;

        public int CurrentEmployeeCount
        {
            set { _employeeCountText.text = value.ToString(); }
        }

        public void Initialize()
        {
            _constructionButton.OnClick.AddListener(() => ToggleMode(ModeBarState.construction));
            _logisticsButton.OnClick.AddListener(() => ToggleMode(ModeBarState.logistics));
            _employeesButton.OnClick.AddListener(() => ToggleMode(ModeBarState.employees));
            SetState(ModeBarState.collapsed, true);
        }

        /// <summary>
        /// A mode whose section is gated away loses its button.
        /// </summary>
        public void SetGating(UIGatingManager.State gatingState)
        {
            _constructionButton.gameObject.SetActive((gatingState & UIGatingManager.State.Construction) != 0);
            _logisticsButton.gameObject.SetActive((gatingState & UIGatingManager.State.Logistics) != 0);
            _employeesButton.gameObject.SetActive((gatingState & UIGatingManager.State.Employee) != 0);
        }

        /// <summary>
        /// Silent changes only update the look; the others raise ModeChanged.
        /// </summary>
        public void SetState(ModeBarState state, bool silent)
        {
            _state = state;
            _constructionActive.SetActive(state == ModeBarState.construction);
            _logisticsActive.SetActive(state == ModeBarState.logistics);
            _employeesActive.SetActive(state == ModeBarState.employees);

            if (!silent)
            {
                ModeChanged(state);
            }
        }

        /// <summary>
        /// The panel belongs to the current mode. When it closes while that mode is still on, the
        /// bar collapses; a panel closed because another mode was chosen changes nothing.
        /// </summary>
        public void SetCurrentPanel(GUIPanel panel)
        {
            _currentPanel = panel;
            _currentPanelState = _state;
            panel.PanelClosed += () => OnPanelClosed(panel);
        }

        private void OnPanelClosed(GUIPanel panel)
        {
            if (panel == _currentPanel && _state == _currentPanelState)
            {
                _currentPanel = null;
                SetState(ModeBarState.collapsed, true);
            }
        }

        private void ToggleMode(ModeBarState state)
        {
            SetState(_state == state ? ModeBarState.collapsed : state, false);
        }
    }
}
