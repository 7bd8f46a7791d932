/*
 * One entry of an icon list, with optional text and image, configured through chained With/No
 * calls. The selection system subscribes through the explicit OnPointerClick event and calls
 * OnSelect and OnDeselect. These recolour the background, plus only those parts that were enabled
 * earlier. Hover highlighting applies only while the entry is not selected.
 */
using System;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
	/// <summary>
	/// This is an entry for an IconList.
	/// It can have two ?PrefabTypes?: Image/Text and Image only
	/// 
	/// </summary>
	public class IconListItem : MonoBehaviour, IGUISelectable<IconListItem>,
    IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
	{
        #region Backing Fields
        
        [SerializeField]
        private UITheme _theme;
        [SerializeField]
		private TMPro.TMP_Text _text;
		/// <summary>
		/// Set by WithText and NoText; decides whether selection recolours the text.
		/// </summary>
		private bool _entryHasText;

		[SerializeField]
		private Image _image;
		[SerializeField]
		private Image _imageBG;
		/// <summary>
		/// Set by WithImage and NoImage; decides whether selection recolours the icon.
		/// </summary>
		private bool _entryHasImage;

		[SerializeField]
		private Image _background;
        
        private bool _isSelected;
		private Action<IconListItem> _clickEvent;

        #endregion

        public IconListItem WithText(string text)
		{
			// activate Text if not already
			_text.gameObject.SetActive(true);
			// set text property
			_text.text = text;
			_entryHasText = true;
			// return
			return this;
		}

		public IconListItem NoText()
		{
			// deactivate Text if not already
			_text.gameObject.SetActive(false);
			_entryHasText = false;
			// return
			return this;
		}

		public Image Image { get { return _image; } }

		public IconListItem WithImage(Sprite sprite)
		{
			// update image Color
			_image.color = _theme.Dark;
			_imageBG.color = Color.clear;
			// activate image if not already
			_image.gameObject.SetActive(true);
			// set image to passed sprite
			_image.sprite = sprite;
			_entryHasImage = true;
			// return
			return this;
		}

		/// <summary>
		/// Without an image, the colour passed here fills the image background instead. WithImage
		/// resets it to clear.
		/// </summary>
		public IconListItem NoImage(Color pColor)
		{
			// update associated image background color
			_imageBG.color = pColor;

			// deactivate image if not already
			_image.gameObject.SetActive(false);
			_entryHasImage = false;
			// return
			return this;
		}

        /// <summary>
        /// Stored for callers; the selection callbacks here don't read it.
        /// </summary>
        public bool Selectable { get; private set; }

		public IconListItem SetSelectable(bool selectable)
		{
			Selectable = selectable;
			return this;
		}

        event Action<IconListItem> IGUISelectable<IconListItem>.OnPointerClick
        {
            add
            {
                _clickEvent += value;
            }

            remove
            {
                _clickEvent -= value;
            }
        }

        void IGUISelectable<IconListItem>.OnDeselect()
        {
            // change color
            _isSelected = false;
            // Multiplying by Color32(255,255,255,50) keeps the theme white's RGB and scales its
            // alpha by 50/255, so an alpha of 1 becomes about 0.196. The same value is restored on
            // pointer exit.
            _background.color = this._theme.White * new Color32(255, 255, 255, 50);
            if (_entryHasImage)
            {
                _image.color = _theme.Dark;
            }
            if (_entryHasText)
            {
                _text.color = _theme.Dark;
            }
        }

        void IGUISelectable<IconListItem>.OnSelect()
        {
            _isSelected = true;
            _background.color = this._theme.Selection;
            if (_entryHasImage)
            {
                _image.color = _theme.White;
            }
            if (_entryHasText)
            {
                _text.color = _theme.White;
            }
        }

        /// <summary>
        /// Passes this entry to every click subscriber; with none, a click does nothing.
        /// </summary>
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (_clickEvent != null)
            {
                _clickEvent(this);
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (!_isSelected && _background != null)
            {
                _background.color = this._theme.Highlight;
            }
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
           if (!_isSelected && _background != null)
            {
                _background.color = this._theme.White * new Color32(255, 255, 255, 50);
            }
        }
    }
}
