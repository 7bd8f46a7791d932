/*
 * Drives three toggles for the place, demolish and move modes. Initialize caches each toggle's
 * LayoutElement, hooks up the click handlers and starts in place mode. SwitchModeTo then gives the
 * active toggle the spare width and its visible label, while the other two shrink to 60 and hide
 * their labels. User clicks switch the mode and raise OnToggleConstructionMode, but setting
 * CurrentMode switches without raising it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class ConstructionPanel_ModeToggle : MonoBehaviour
    {

        public delegate void ToggleAction<ConstructionModes>(ConstructionModes mode);
        public enum ConstructionModes { place, demolish, move, nothing };

        [SerializeField] private GUIToggle _togglePlace;
        [SerializeField] private GUIToggle _toggleDemolish;
        [SerializeField] private GUIToggle _toggleMove;
        /// <summary>
        /// Setting this updates the visuals through SwitchModeTo but does not raise
        /// OnToggleConstructionMode. Initialize must have run first, because it fills the layout
        /// fields.
        /// </summary>
        public ConstructionModes CurrentMode
        {
            get => _currentMode;
            set
            {
                _currentMode = value;
                SwitchModeTo(_currentMode);
            }
        }
        /// <summary>
        /// Cached in Initialize and used by every layout change in SwitchModeTo.
        /// </summary>
        private LayoutElement _layoutPlace;
        private LayoutElement _layoutDemolish;
        private LayoutElement _layoutMove;
        private ConstructionModes _currentMode;
        public event ToggleAction<ConstructionModes> OnToggleConstructionMode;

        public void Initialize()
        {
            _layoutPlace = _togglePlace.GetComponent<LayoutElement>();
            _layoutDemolish = _toggleDemolish.GetComponent<LayoutElement>();
            _layoutMove = _toggleMove.GetComponent<LayoutElement>();
            _togglePlace.onValueChanged.AddListener(OnTogglePlacePressed);
            _toggleDemolish.onValueChanged.AddListener(OnToggleDemolishPressed);
            _toggleMove.onValueChanged.AddListener(OnToggleMovePressed);
            SwitchModeTo(ConstructionModes.place);
        }

        /// <summary>
        /// Unhooks the handlers added to the three toggles in Initialize.
        /// </summary>
        private void OnDestroy()
        {
            _togglePlace.onValueChanged.RemoveAllListeners();
            _toggleDemolish.onValueChanged.RemoveAllListeners();
            _toggleMove.onValueChanged.RemoveAllListeners();
        }

        private void OnTogglePlacePressed(bool isOn, GUIToggle.ToggleReason reason)
        {
            // Acts only on button clicks that change the mode. The event is raised after
            // SwitchModeTo, so listeners already see the new CurrentMode.
            if (reason == GUIToggle.ToggleReason.ButtonClick && _currentMode != ConstructionModes.place)
            {
                SwitchModeTo(ConstructionModes.place);
                OnToggleConstructionMode(ConstructionModes.place);
            }
        }

        private void OnToggleDemolishPressed(bool isOn, GUIToggle.ToggleReason reason)
        {
            if (reason == GUIToggle.ToggleReason.ButtonClick && _currentMode != ConstructionModes.demolish)
            {
                SwitchModeTo(ConstructionModes.demolish);
                OnToggleConstructionMode(ConstructionModes.demolish);
            }
        }

        private void OnToggleMovePressed(bool isOn, GUIToggle.ToggleReason reason)
        {
            if (reason == GUIToggle.ToggleReason.ButtonClick && _currentMode != ConstructionModes.move)
            {
                SwitchModeTo(ConstructionModes.move);
                OnToggleConstructionMode(ConstructionModes.move);
            }
        }

        /// <summary>
        /// For the active mode, a preferred width of 0 with a flexible width of 99999 lets the
        /// layout give that toggle nearly all the spare space. The other two keep a fixed preferred
        /// width of 60 and no flex.
        /// </summary>
        private void SwitchModeTo(ConstructionModes newMode)
        {
            switch (newMode)
            {
                case ConstructionModes.place:
                    // Only the chosen toggle is switched on here; this method does not set the
                    // other toggles' isOn.
                    _togglePlace.isOn = true;
                    _togglePlace.GetLabel().gameObject.SetActive(true);
                    _toggleDemolish.GetLabel().gameObject.SetActive(false);
                    _toggleMove.GetLabel().gameObject.SetActive(false);
                    _layoutPlace.preferredWidth = 0;
                    _layoutPlace.flexibleWidth = 99999;
                    _layoutDemolish.preferredWidth = 60;
                    _layoutDemolish.flexibleWidth = 0;
                    _layoutMove.preferredWidth = 60;
                    _layoutMove.flexibleWidth = 0;
                    break;
                case ConstructionModes.demolish:
                    _toggleDemolish.isOn = true;
                    _togglePlace.GetLabel().gameObject.SetActive(false);
                    _toggleDemolish.GetLabel().gameObject.SetActive(true);
                    _toggleMove.GetLabel().gameObject.SetActive(false);
                    _layoutPlace.preferredWidth = 60;
                    _layoutPlace.flexibleWidth = 0;
                    _layoutDemolish.preferredWidth = 0;
                    _layoutDemolish.flexibleWidth = 99999;
                    _layoutMove.preferredWidth = 60;
                    _layoutMove.flexibleWidth = 0;
                    break;
                case ConstructionModes.move:
                    _toggleMove.isOn = true;
                    _togglePlace.GetLabel().gameObject.SetActive(false);
                    _toggleDemolish.GetLabel().gameObject.SetActive(false);
                    _toggleMove.GetLabel().gameObject.SetActive(true);
                    _layoutPlace.preferredWidth = 60;
                    _layoutPlace.flexibleWidth = 0;
                    _layoutDemolish.preferredWidth = 60;
                    _layoutDemolish.flexibleWidth = 0;
                    _layoutMove.preferredWidth = 0;
                    _layoutMove.flexibleWidth = 99999;
                    break;
                // The nothing mode changes no toggle, label or layout; only _currentMode is
                // updated below.
                default:
                    break;
            }
            _currentMode = newMode;
        }


    }

}
