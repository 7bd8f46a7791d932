/*
 * Represents one row of the info selection list. Its label, optional icons and InfoItemIdentifier
 * are set by chained With and No methods that each return the row. Selection is driven from
 * outside through IGUISelectable, where OnSelect and OnDeselect apply the selected or plain
 * colours. Hover colours apply only to unselected rows, so they never overwrite the selection
 * look. Clicks are forwarded to the subscribers of OnPointerClick, and the string filter shows or
 * hides the row by its label.
 */
using System;
using DarkTonic.MasterAudio;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class InfoSelectionItem : MonoBehaviour, IGUISelectable<InfoSelectionItem>, IGUIFilterable<string>,
        IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private TMP_Text _text;

        [Header("Icons")]
        [SerializeField] private Image _icon;
        /// <summary>
        /// Values saved under the earlier field name still load into this field.
        /// </summary>
        [FormerlySerializedAs("_phaseIcon")]
        [SerializeField] private Image _extraIcon;

        [Header("Selection")]
        [SerializeField] private Image _background;
        [SerializeField] private UITheme _theme;

        /// <summary>
        /// Set only by OnSelect and OnDeselect; the hover handlers read it to leave a selected
        /// row's colours alone.
        /// </summary>
        bool _isSelected;
        Action<InfoSelectionItem> _clickEvent;

        [SerializeField] [SoundGroup] string _onClickSound = "UI_Item_Select";
        [SerializeField] [SoundGroup] string _onHoverSound = "UI_Mouse_Over";

        public InfoSelectionItem WithText(string text)
        {
            _text.text = text;
            return this;
        }

        /// <summary>
        /// The label text doubles as the sort key used by InfoSelectionList.
        /// </summary>
        public string ItemName { get { return _text.text; } }

        public InfoSelectionItem WithIcon(Sprite icon)
        {
            // A null sprite hides the icon object instead of showing an empty image.
            if (icon == null)
                return NoIcon();

            _icon.gameObject.SetActive(true);
            _icon.sprite = icon;
            return this;
        }

        public InfoSelectionItem NoIcon()
        {
            _icon.gameObject.SetActive(false);
            return this;
        }

        public InfoSelectionItem WithExtraIcon(Sprite icon)
        {
            if(icon == null)
                return NoExtraIcon();

            _extraIcon.gameObject.SetActive(true);
            _extraIcon.sprite = icon;
            return this;
        }

        public InfoSelectionItem NoExtraIcon()
        {
            _extraIcon.gameObject.SetActive(false);
            return this;
        }


        public InfoItemIdentifier CustomID { get; private set; }

        public InfoSelectionItem WithCustomID(InfoItemIdentifier id)
        {
            CustomID = id;
            return this;
        }

        #region Implementations

        event Action<InfoSelectionItem> IGUISelectable<InfoSelectionItem>.OnPointerClick
        {
            add { _clickEvent += value; }
            remove { _clickEvent -= value; }
        }

        void IGUISelectable<InfoSelectionItem>.OnDeselect()
        {
            _isSelected = false;
            _background.color = Color.clear;
            _text.color = _theme.Dark;
        }

        void IGUISelectable<InfoSelectionItem>.OnSelect()
        {
            _isSelected = true;
            _background.color = _theme.Selection;
            _text.color = _theme.White;

            // The click sound plays in OnSelect rather than in OnPointerClick, so it sounds
            // whenever the row is selected through this method.
            MasterAudio.PlaySoundAndForget(_onClickSound);    
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (!_isSelected)
            {
                if (_background != null)
                    _background.color = _theme.Highlight;
                if (_text!= null)
                    _text.color = _theme.White;

                MasterAudio.PlaySoundAndForget(_onHoverSound);
            }
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            if (!_isSelected)
            {
                if (_background != null)
                    _background.color = Color.clear;
                if (_text!= null)
                    _text.color = _theme.Dark;
            }
        }

        /// <summary>
        /// Does nothing when no one has subscribed.
        /// </summary>
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (_clickEvent != null)
                _clickEvent(this);
        }

        /// <summary>
        /// A row without a label is tested as the empty string.
        /// </summary>
        void IGUIFilterable<string>.OnFilterChanged(FilterMethod<string> filterMethod)
        {
            if (_text != null)
            {
                gameObject.SetActive(filterMethod(_text.text));
            }
            else
            {
                gameObject.SetActive(filterMethod(string.Empty));
            }
        }

        #endregion
    }
}
