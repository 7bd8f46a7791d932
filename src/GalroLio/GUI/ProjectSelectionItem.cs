/*
 * A selectable list item for a project that tracks hover and selection to tint an optional
 * background and play hover and select sounds. Initialize binds the image, tooltip and ID
 * components to the public With* delegate fields, which stay null until it runs. Pointer clicks
 * only raise the event exposed through IGUISelectable; the selected state changes only through
 * OnSelect and OnDeselect.
 */
using DarkTonic.MasterAudio;

using DG.Tweening;

using GalroLio;
using GalroLio.Utilities;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

using Utilities.Localization;

namespace GalroLio.GUI
{
    public class ProjectSelectionItem : ItemComposition, IGUISelectable<ProjectSelectionItem>, IPointerEnterHandler,
        IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField]
        private UITheme _theme;

        [SerializeField]
        private ItemImageComponent _projectImage;

        [SerializeField]
        private Image _background;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Returns the value stored through the WithID delegate.
        /// </summary>
        public uint CustomID => _id.Value;

        #region ItemDelegateAPI
        public ItemImageComponent.SetSprite<ProjectSelectionItem> WithImage;
        private ItemDataComponent<uint> _id = new ItemDataComponent<uint>();
        public ItemDataComponent<uint>.SetData<ProjectSelectionItem> WithID;

        [SerializeField]
        private ItemStaticTooltipComponent _tooltip;
        public ItemStaticTooltipComponent.SetText<ProjectSelectionItem> WithTooltip;

        [SerializeField, SoundGroup]
        private string _onClickSound = "UI_Item_Select";

        [SerializeField, SoundGroup]
        private string _onHoverSound = "UI_Mouse_Over";

        /// <summary>
        /// Both flags pick the background tint. A selected item shows the theme's Selection color,
        /// a hovered but unselected item shows Highlight, and any other item is clear.
        /// </summary>
        private bool _hover;
        private bool _isSelected;

        #endregion

        #region IGUISelectable
        private System.Action<ProjectSelectionItem> _clickEvent;
        #endregion

        public override void Initialize()
        {
            ItemStaticTooltipComponent.DelegateConnections<ProjectSelectionItem>(this, _tooltip)
                .ConnectWithTooltipDelegate(ref WithTooltip);
            ItemImageComponent.DelegateConnections<ProjectSelectionItem>(this, _projectImage)
                .ConnectWithSpriteDelegate(ref WithImage);
            
            ItemDataComponent<uint>.DelegateConnections<ProjectSelectionItem>(this, _id)
                .ConnectWithValueDelegate(ref WithID);

            // The background is optional; every use of it checks for null first.
            if(_background != null)
            {
                _background.color = Color.clear;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _hover = true;
            // While the item is selected, hovering neither changes the tint nor plays the hover
            // sound.
            if (!_isSelected)
            {
                if(_background != null)
                {
                    _background.color = _theme.Highlight;
                }
                MasterAudio.PlaySoundAndForget(_onHoverSound);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _hover = false;
            // Leaving a selected item keeps its Selection tint. _hover still records that the
            // pointer left, so a later deselect clears the tint.
            if (!_isSelected)
            {
                if(_background != null)
                {
                    _background.color = Color.clear;
                }
            }
        }

        /// <summary>
        /// Explicit event implementation backed by _clickEvent, so subscribers register only
        /// through the IGUISelectable interface.
        /// </summary>
        event System.Action<ProjectSelectionItem> IGUISelectable<ProjectSelectionItem>.OnPointerClick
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

        public void OnPointerClick(PointerEventData eventData)
        {
            // Raises nothing when no handler has subscribed.
            _clickEvent?.Invoke(this);
        }

        void IGUISelectable<ProjectSelectionItem>.OnSelect()
        {
            _isSelected = true;
            if(_background != null)
            {
                _background.color = _theme.Selection;
            }
            MasterAudio.PlaySoundAndForget(_onClickSound);
        }

        void IGUISelectable<ProjectSelectionItem>.OnDeselect()
        {
            _isSelected = false;
            if(_background != null)
            {
                // If the pointer is still over the item, the tint returns to the hover color
                // instead of clear.
                _background.color = _hover ? _theme.Highlight : Color.clear;
            }
        }

        public void FadeIn(float pDelay)
        {
            // Alpha is reset to 0 first so the fade always starts from invisible, then it tweens
            // to 1 over 0.4 seconds after pDelay seconds.
            _canvasGroup.alpha = 0;
            _canvasGroup.DOFade(1, 0.4f).SetDelay(pDelay);
        }
    }
}
