/*
 * Extends DraggableGUIArea with a title and an optional icon, both set through chainable With*
 * calls. It swaps its colors while the pointer is over it and raises Clicked on left clicks only.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace GalroLio.GUI {
	public class LogisticsWidgetHeader : DraggableGUIArea, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {

		#region Fields

		[SerializeField] private UITheme _theme = default;

		[SerializeField] private Color _hoverColor = default;

		[SerializeField] private Image _headerBackground = default;
		[SerializeField] private Image _minimizeArrow = default;
		[SerializeField] private Image _entityIcon = default;
		[SerializeField] private TMP_Text _title = default;

		#endregion

		#region Events

		public event System.Action Clicked;

		#endregion

		/// <summary>
		/// Hover puts Black text on the hover color; otherwise White text sits on a clear
		/// background. The arrow copies the title's color, so the title must be set first.
		/// </summary>
		void SetHover(bool hover) {
			_headerBackground.color = hover ?
				_hoverColor :
				Color.clear;
			_title.color = hover ?
				_theme.Black :
				_theme.White;
			_minimizeArrow.color = _title.color;
		}

		public LogisticsWidgetHeader WithText(string text) {
			_title.text = text;
			return this;
		}

		public LogisticsWidgetHeader WithIcon(Sprite sprite) {
			// A null sprite hides the icon object instead of showing an empty image.
			_entityIcon.gameObject.SetActive(sprite != null);
			_entityIcon.sprite = sprite;
			return this;
		}

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
			if (eventData.button == PointerEventData.InputButton.Left) {
				Clicked?.Invoke();
			}
		}

		void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) {
			SetHover(true);
		}

		void IPointerExitHandler.OnPointerExit(PointerEventData eventData) {
			SetHover(false);
		}

		/// <summary>
		/// Clears hover so a header disabled while under the pointer is not still highlighted when
		/// shown again.
		/// </summary>
		private void OnDisable() {
			SetHover(false);
		}
	}
}
