/*
 * A selectable competitor entry that tracks hover and selection separately and repaints its
 * background and name label from the theme when either changes. Pointer enter and exit update the
 * hover flag. OnSelect and OnDeselect, reachable only through IGUISelectable, update the selected
 * flag. Each handler reads the other flag, so selection colors win: selected shows Selection with
 * a white label, hovered but unselected shows Highlight, and neither shows a clear background with
 * a dark label. A click only raises the subscribed click event with this item and changes no
 * colors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

namespace GalroLio.GUI
{
	public class CompetitorSelectionItem : ItemComposition, IGUISelectable<CompetitorSelectionItem>, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {        
        [SerializeField] UITheme _theme;        
        [SerializeField] ItemImageComponent _background;        
        [SerializeField] CompanyBrandDisplay _companyLogo;
        [SerializeField] ItemTextComponent _nameLabel;
        public ItemTextComponent.SetText<CompetitorSelectionItem> WithText;

        public string Name => _nameLabel.Text;
        
        ItemDataComponent<uint> _id   = new ItemDataComponent<uint>();
        public ItemDataComponent<uint>.SetData<CompetitorSelectionItem> WithID;
        public uint CustomID => _id.Value;

        
        /// <summary>
        /// Read by OnDeselect to choose Highlight instead of clear when the pointer is still over
        /// the item.
        /// </summary>
        bool _hover;
        /// <summary>
        /// Read by pointer exit so a selected item keeps the Selection color.
        /// </summary>
        bool _selected;
        Action<CompetitorSelectionItem> _clickEvent;
        
        public override void Initialize()
        {          
            ItemTextComponent.DelegateConnections<CompetitorSelectionItem>(this, _nameLabel)
                .ConnectWithTextDelegate(ref WithText);

            ItemDataComponent<uint>.DelegateConnections<CompetitorSelectionItem>(this, _id)
                .ConnectWithValueDelegate(ref WithID);            
        }

        public CompetitorSelectionItem WithCompanyLogo(Sprite logo, Color logoColor, Sprite shape, Color shapeColor)
        {
            _companyLogo.SetCompanyBrand(logo, logoColor, shape, shapeColor);
            return this;
        }
        
        #region Event Listeners
        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _hover = true;
            _background.Color = !_selected ? _theme.Highlight : _theme.Selection;
            _nameLabel.Color = _theme.White;
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData) 
        {
            _hover = false;
            _background.Color = !_selected ? Color.clear : _theme.Selection;
            _nameLabel.Color = !_selected ? _theme.Dark : _theme.White;
        }        

        /// <summary>
        /// This is an explicit interface event, so handlers can only be added through an
        /// IGUISelectable reference. They are stored in _clickEvent.
        /// </summary>
        event Action<CompetitorSelectionItem> IGUISelectable<CompetitorSelectionItem>.OnPointerClick
        {
            add { _clickEvent += value; }
            remove { _clickEvent -= value; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // With no handler added, the click does nothing.
            if (_clickEvent != null) 
            _clickEvent(this);
        }

        void IGUISelectable<CompetitorSelectionItem>.OnSelect()
        {            
            _selected = true;
            _background.Color = _theme.Selection;
            _nameLabel.Color = _theme.White;
        }
        
        void IGUISelectable<CompetitorSelectionItem>.OnDeselect()
        {            
            _selected = false;
            // Example: if the pointer is still over the item, it gets Highlight with a white
            // label; otherwise it gets a clear background with a dark label.
            _background.Color = !_hover ? Color.clear : _theme.Highlight;
            _nameLabel.Color = !_hover ? _theme.Dark : _theme.White;
        }
        #endregion  
	}
}
