/*
 * A list row for one crafter module that shows an icon, a tooltip and an amount badge, and colours
 * its background from hover and selection state. The With... methods return the item itself, so a
 * caller can chain them while filling a row. Selection comes through IGUISelectable: OnSelect and
 * OnDeselect set the flag and UpdateSelectedState picks Selection, then Highlight if hovered, else
 * clear. The hover handlers never recolour a selected row, and clicks go to handlers added through
 * the interface's OnPointerClick event.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityImage = UnityEngine.UI.Image;
using UnityEngine.Events;
using GalroLio.Assets;


namespace GalroLio.GUI
{
    public class CrafterModuleListItem : MonoBehaviour, IGUISelectable<CrafterModuleListItem>, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField] private StaticGUITooltip _tooltip;
        [SerializeField] private TextMeshProUGUI _bottomRightText;
        [SerializeField] private UnityImage _textBackground;
        [SerializeField] private Graphic _backgroundGraphic;
        [SerializeField] private UITheme _theme;

        /// <summary>
        /// Both flags together decide the background colour; hover only shows when the row is not
        /// selected.
        /// </summary>
        private bool _selected;
        private bool _hovered;

        private Action<CrafterModuleListItem> _onClick;

        public CrafterModuleListItem WithTooltip(string tooltipText)
        {
            _tooltip.Text = tooltipText;
            return this;
        }

        public CrafterModuleListItem WithBottomRightAmount(int amt)
        {
           
            // A positive amount gets a black badge; zero or a negative amount gets the Accent
            // colour at full opacity, so rows that cannot be crafted stand out.
            if (amt > 0)
            {
                _textBackground.color = _theme.Black;
            }
            else
            {
                Color _textwrong = _theme.Accent;
                _textwrong.a = 1;
                _textBackground.color = _textwrong;
            }
            _bottomRightText.text = amt.ToString();
            return this;
        }

        public event Action<PointerEventData> OnEnter;
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _hovered = true;

            if (!_selected)
            {
                _backgroundGraphic.color = _theme.Highlight;
            }

            // Outside listeners are told after the colour change, whatever the selection state.
            if (OnEnter != null) OnEnter(eventData);
        }

        public event Action<PointerEventData> OnExit;
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _hovered = false;

            if (!_selected)
            {
                _backgroundGraphic.color = Color.clear;
            }

            if (OnExit != null) OnExit(eventData);
        }


        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (_onClick != null)
            {
                _onClick(this);
            }
        }

        /// <summary>
        /// Explicit event backed by _onClick; OnPointerClick passes the row itself so a shared
        /// handler knows which row was clicked.
        /// </summary>
        event Action<CrafterModuleListItem> IGUISelectable<CrafterModuleListItem>.OnPointerClick
        {
            add
            {
                _onClick += value;
            }
            remove
            {
                _onClick -= value;
            }
        }

        void IGUISelectable<CrafterModuleListItem>.OnSelect()
        {
            _selected = true;
            // The flag is set first, so UpdateSelectedState sees the new state.
            UpdateSelectedState();
        }

        void IGUISelectable<CrafterModuleListItem>.OnDeselect()
        {
            _selected = false;
            UpdateSelectedState();
        }

        private void UpdateSelectedState()
        {
            if (_selected)
            {
                _backgroundGraphic.color = _theme.Selection;
            }
            else if (_hovered)
            {
                _backgroundGraphic.color = _theme.Highlight;
            }
            else
            {
                _backgroundGraphic.color = Color.clear;
            }
        }

        [SerializeField] private UnityImage _icon;


        public CrafterModuleListItem WithImage(Sprite sprite)
        {
            _icon.gameObject.SetActive(true);
            _icon.sprite = sprite;
            return this;
        }

        public CrafterModuleListItem WithImageColor(Color imageColor)
        {
            _icon.color = imageColor;
            return this;
        }

        public CrafterModuleListItem NoImage()
        {
            _icon.gameObject.SetActive(false);
            return this;
        }

        /// <summary>
        /// The row's position in the owner's module list, stored as a byte, so it only holds
        /// indexes up to 255.
        /// </summary>
        public byte ModuleIndex
        {
            get; private set;
        }

        public CrafterModuleListItem WithModuleIndex(byte moduleIndex)
        {
            ModuleIndex = moduleIndex;
            return this;
        }
    }
}
