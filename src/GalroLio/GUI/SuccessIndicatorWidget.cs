/*
 * Shows exactly one of three indicator elements according to WidgetState, and sets an optional
 * tooltip by string ID.
 */
using UnityEngine;

namespace GalroLio.GUI
{
	public class SuccessIndicatorWidget : MonoBehaviour
	{
        [Header("Indicator Elements")]
        [SerializeField] GameObject _successElement = null;
        [SerializeField] GameObject _warningElement = null;
        [SerializeField] GameObject _failureElement = null;

		[Header("Tooltip")]
		[SerializeField] TooltipBodyAndTitle _tooltip = null;

        public enum State
        {
            Success,
            Warning,
            Failure
        }

        State _state;
        public State WidgetState
        {
            get { return _state; }
            // Toggles all three elements so only the matching one stays active. Until first set,
            // the state reads Success (the enum default), and no element has been toggled.
            set
            {
                _state = value;
                _successElement.SetActive(_state == State.Success);
                _warningElement.SetActive(_state == State.Warning);
                _failureElement.SetActive(_state == State.Failure);
            }
        }

		public string TooltipText
		{
			get { return _tooltip != null ? _tooltip.Body : string.Empty; }
			// The setter takes a string ID, while the getter returns the tooltip's resolved body
			// text.
			set
			{
				if (_tooltip == null)
				{
					return;
				}
				_tooltip.TooltipBodyStringID = value;
				_tooltip.UpdateTooltip();
			}
		}
	}
}
