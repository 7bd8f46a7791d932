using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI
{
    /// <summary>
    /// A tooltip of a title line over a body, both given as localization string IDs.
    /// </summary>
    public class TooltipBodyAndTitle : MonoBehaviour, ITooltip
    {
        [SerializeField] private string _tooltipTitleStringID;
        [SerializeField] private string _tooltipBodyStringID;

        private ITooltipSetter _setter;

        public string TooltipTitleStringID
        {
            get { return _tooltipTitleStringID; }
            set { _tooltipTitleStringID = value; }
        }

        public string TooltipBodyStringID
        {
            get { return _tooltipBodyStringID; }
            set { _tooltipBodyStringID = value; }
        }

        /// <summary>
        /// The localized body text.
        /// </summary>
        public string Body => string.IsNullOrEmpty(_tooltipBodyStringID) ? string.Empty : Localizer.Instance[_tooltipBodyStringID];

        /// <summary>
        /// Shows the current IDs' texts if the tooltip is up; call after changing the IDs.
        /// </summary>
        public void UpdateTooltip()
        {
            if (_setter != null)
                _setter.SetTooltip(this, GetText());
        }

        public void StartTooltip(ITooltipSetter setter)
        {
            _setter = setter;
            _setter.SetTooltip(this, GetText());
        }

        public void EndTooltip()
        {
            _setter = null;
        }

        private string GetText()
        {
            if (string.IsNullOrEmpty(_tooltipTitleStringID))
                return Body;

            return Localizer.Instance[_tooltipTitleStringID] + "\n" + Body;
        }
    }
}
