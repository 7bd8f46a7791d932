/*
 * Styles one category toggle. Initialize sets its icon, tooltip and background sprite, and each
 * time the toggle turns on, its id is passed to a callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{

	[RequireComponent(typeof(GUIToggle))]
	public class GUIToggle_CategoryStyle : MonoBehaviour
	{

		[SerializeField]
		private Image _icon;
		[SerializeField]
		private Image _selectionBackground;
		[SerializeField]
		private Image _selectionBackgroundComplementary;
		[SerializeField]
		private Sprite _backgroundFirstEntry;
		[SerializeField]
		private Sprite _backgroundOtherEntries;
		[SerializeField]
		private StaticGUITooltip _tooltip;

		private int _toggleID;
		private GUIToggle _toggle;
		private Action<uint> _callback;

		/// <summary>
		/// Must run before SetActiveState, which uses the toggle fetched here. pFirstEntry chooses
		/// the first-entry background sprite for both selection images.
		/// </summary>
		public void Initialize(int pId, string tooltip, bool pFirstEntry, Sprite pIcon, Action<uint> pCallback)
        {
			_toggle = GetComponent<GUIToggle>();
			_toggle.onValueChanged.AddListener(ValueChanged);
			_icon.sprite = pIcon;
			_tooltip.Text = tooltip;
			_toggleID = pId;
			_selectionBackground.sprite = pFirstEntry ? _backgroundFirstEntry : _backgroundOtherEntries;
			_selectionBackgroundComplementary.sprite = pFirstEntry ? _backgroundFirstEntry : _backgroundOtherEntries;
			_callback = pCallback;
        }

		public void SetActiveState(bool pIsActive)
        {
			_toggle.isOn = pIsActive;
        }

		private void ValueChanged(bool newValue, GUIToggle.ToggleReason reason)
        {
			// Only turning on reports the id. A negative id wraps when cast, so -1 arrives as
			// 4294967295.
			if(newValue)
            {
				_callback((uint)_toggleID);
            }
        }

    }

}
