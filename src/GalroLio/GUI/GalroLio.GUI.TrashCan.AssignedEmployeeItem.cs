/*
 * A list row for one employee that shows a portrait, holds the employee ID, feeds a character
 * tooltip and turns pointer input into events carrying that ID. Initialize(session, id) runs the
 * parameterless Initialize, which connects the fluent WithIcon and WithCustomID setters and caches
 * the background colour. It then sets the ID and sets up the tooltip. Hovering swaps the
 * background to the theme highlight and back, and a click plays a short expanding, fading outline.
 */
namespace GalroLio.GUI
{
    using DG.Tweening;
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class AssignedEmployeeItem : ItemComposition, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public event Action<uint> EmployeeSelected;
        public event Action<uint> EmployeeHighlightStarted;
        public event Action<uint> EmployeeHighlightEnded;


        [SerializeField]
        private UITheme _theme;
        [SerializeField]
        private Image _backgroundImage;

        [SerializeField]
        private InteractableCharacterGUITooltip _tooltip;

        [SerializeField]
        private ItemImageComponent _icon;
        /// <summary>
        /// This public setter stays null until Initialize connects it, and WithCustomID works the
        /// same way.
        /// </summary>
        public ItemImageComponent.SetSprite<AssignedEmployeeItem> WithIcon;

        private ItemDataComponent<uint> _customID = new ItemDataComponent<uint>();
        public ItemDataComponent<uint>.SetData<AssignedEmployeeItem> WithCustomID;
        public uint CustomID => _customID.Value;

        [SerializeField]
        private RectTransform _outlineBorderRect;
        private Image _outlineBorderImg;

        private Color _initialBGColor;

        public void Initialize(SessionManager session, uint employeeID)
        {
            Initialize();
            WithCustomID.Invoke(employeeID);

            _tooltip.Initialize(session, employeeID);
        }

        public override void Initialize()
        {
            ItemImageComponent.DelegateConnections<AssignedEmployeeItem>(this, _icon).ConnectWithSpriteDelegate(ref WithIcon);

            ItemDataComponent<uint>.DelegateConnections<AssignedEmployeeItem>(this, _customID).ConnectWithValueDelegate(ref WithCustomID);
            // Every later ID change is pushed to the tooltip through this subscription.
            _customID.ValueChanged += _tooltip.SetCharacterID;

            // Caches the colour before any hover, so that pointer exit can restore it.
            _initialBGColor = _backgroundImage.color;
            _outlineBorderImg = _outlineBorderRect.GetComponent<Image>();
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            // Both the event and the click effect happen only when something listens to
            // EmployeeSelected.
            if (EmployeeSelected != null)
            {
                EmployeeSelected.Invoke(_customID.Value);
                ClickEffect();
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            EmployeeHighlightStarted?.Invoke(_customID.Value);
            _backgroundImage.color = _theme.Highlight;
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            EmployeeHighlightEnded?.Invoke(_customID.Value);
            _backgroundImage.color = _initialBGColor;
        }



        private void ClickEffect()
        {
            // Killing running tweens on both the image and the rect lets rapid clicks restart the
            // effect cleanly instead of stacking tweens.
            _outlineBorderImg.DOKill();
            _outlineBorderRect.DOKill();

            _outlineBorderRect.gameObject.SetActive(true);
            _outlineBorderImg.color = _theme.White;
            _outlineBorderRect.sizeDelta = Vector2.zero;
            
            // The border is deactivated after the 0.4 s fade, while the 1 s size tween keeps
            // running on the hidden object.
            _outlineBorderImg.DOFade(0, 0.4f).OnComplete(() => _outlineBorderRect.gameObject.SetActive(false));

            _outlineBorderRect.DOSizeDelta(new Vector2(50, 50), 1).SetEase(Ease.OutCubic);
        }
    }
}
