/*
 * A toggleable row showing one sampling data type's icon, name and progress; when its toggle
 * changes it raises DataWidgetSelected with the stored type ID and recolors the label. Initialize
 * must run first, since UpdateSamplingData, SetAsComplete and SetToggleState all use the GUIToggle
 * it fetches from the same GameObject.
 */
using Utilities.Localization;
using GalroLio.Assets;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    public class DataAmountWidget : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public delegate void WidgetSelectedDelegate(ushort dataTypeID);
        public event WidgetSelectedDelegate DataWidgetSelected;


        [SerializeField] private Image _dataIcon;
        [SerializeField] private ProgressBar _progressBar;
        [SerializeField] private UITheme _theme;

        private GUIToggle _toggle;
        private ushort _dataTypeID;
        private bool _interactable;

        public ushort DataTypeID { get => _dataTypeID; set => _dataTypeID = value; }
        public bool Interactable { get => _interactable; set => _interactable = value; }

        public void Initialize( GameDB gameDB, bool interactable = false)
        {
            this.Interactable = interactable;
            _toggle = GetComponent<GUIToggle>();
            _toggle.onValueChanged.AddListener(ToggleChanged);
        }

        /// <summary>
        /// remaining is how much of the type is still needed, so the counter shows the amount
        /// already supplied. Example: Amount 10 and remaining 4 give a counter of 6 of 10 in
        /// pColor, while remaining 0 goes straight to the complete state.
        /// </summary>
        public void UpdateSamplingData(SamplingDataAmount requiredData, uint remaining, Color pColor)
        {
            uint currentRemaining = requiredData.Amount - remaining;
            DataTypeID = requiredData.Type.ID;
            _dataIcon.sprite = requiredData.Type.Icon;
            _progressBar.SetLabel(requiredData.Type.Name);

            if (remaining > 0)
            {
                Interactable = true;
                _progressBar.SetCounter((int)currentRemaining, (int)requiredData.Amount);
                _progressBar.SetProgressFillColor(pColor);
            }
            else
            {
                SetAsComplete();
            }
        }

        public void SetAsComplete()
        {
            Interactable = false;
            // A counter of 1 of 1 shows a full bar whatever the required amount was, and the
            // localized complete text replaces the count.
            _progressBar.SetCounter(1, 1);
            _progressBar.SetProgressText(Localizer.Instance["G_Complete"]);
            _progressBar.SetProgressFillColor(_theme.Okay);
            // Turning the toggle off means a finished type is no longer shown as selected.
            _toggle.isOn = false;
        }

        public void SetToggleState(bool pState)
        {
            _toggle.isOn = pState;
        }

        private void ToggleChanged(bool isOn, GUIToggle.ToggleReason reason)
        {
            // The event carries the type ID whether the toggle turned on or off, so listeners get
            // the same call for both.
            DataWidgetSelected?.Invoke(_dataTypeID);
            _progressBar.SetLabelColor(isOn ? _theme.White : _theme.Dark);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hover only lightens the label of an unselected widget; a selected one keeps the
            // white label set by ToggleChanged.
            if (_toggle.isOn == false)
            {
                _progressBar.SetLabelColor(_theme.White);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_toggle.isOn == false)
            {
                _progressBar.SetLabelColor(_theme.Dark);
            }
        }
    }
}
