/*
 * A pooled row in the personnel list that shows one applicant's name, wage, hiring cost and
 * portrait, with a hire button and an animated removal. Initialize binds each serialized component
 * to its public With... delegate, and callers chain these delegates to fill the row. Diminish
 * collapses and fades the row, and ResetItem undoes each change Diminish makes, so a reused row
 * starts at full size and opacity.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using DGTween = DG.Tweening.DOTween;

namespace GalroLio.GUI
{
    public class PersonnelListItem : ItemComposition
    {
        [SerializeField] private ItemButtonComponent _hireButton;
        public ItemButtonComponent.SetListener<PersonnelListItem> WithHireButton;

        [SerializeField] private ItemTextComponent _nameText;
        public ItemTextComponent.SetText<PersonnelListItem> WithName;

        [SerializeField] private ItemTextComponent _wageText;
        public ItemTextComponent.SetText<PersonnelListItem> WithWage;


        [SerializeField] private ItemTextComponent _hiringCostText;
        public ItemTextComponent.SetText<PersonnelListItem> WithHiringCost;

        
        [SerializeField] private ItemImageComponent _image;
        public ItemImageComponent.SetSprite<PersonnelListItem> WithImage;

        [SerializeField] private ItemDataComponent<uint> _id = new ItemDataComponent<uint>();
        public uint ID => _id.Value;
        public ItemDataComponent<uint>.SetData<PersonnelListItem> WithID;

        // Diminishing visuals
        private const float ITEM_HEIGHT = 80f;
        private const float DIMINISH_DURATION = 0.5f;
        [SerializeField] private RectTransform _rt;
        [SerializeField] private RectMask2D _mask;
        [SerializeField] private CanvasGroup _canvas;

        /// <summary>
        /// Must run once before any With... delegate is invoked, because these fields are assigned
        /// only here and are null until then.
        /// </summary>
        public override void Initialize()
        {
            ItemButtonComponent.DelegateConnections<PersonnelListItem>(this, _hireButton).ConnectWithClickListenerDelegate(ref this.WithHireButton);

            ItemTextComponent.DelegateConnections<PersonnelListItem>(this, _nameText).ConnectWithTextDelegate(ref this.WithName);
            ItemTextComponent.DelegateConnections<PersonnelListItem>(this, _wageText).ConnectWithTextDelegate(ref this.WithWage);

            ItemTextComponent.DelegateConnections<PersonnelListItem>(this, _hiringCostText).ConnectWithTextDelegate(ref this.WithHiringCost);

            ItemImageComponent.DelegateConnections<PersonnelListItem>(this, _image).ConnectWithSpriteDelegate(ref this.WithImage);
            
            ItemDataComponent<uint>.DelegateConnections<PersonnelListItem>(this, _id).ConnectWithValueDelegate(ref this.WithID);
        }

        public void ResetItem()
        {
            _rt.sizeDelta = new Vector2(_rt.sizeDelta.x, ITEM_HEIGHT); // may need to scale this based upon number of lines of text
            _canvas.alpha = 1f;
            _hireButton.Button.interactable = true;
            _mask.enabled = false;
        }

        public void Diminish(System.Action onUpdate, System.Action onComplete)
        {
            // Disabling the button blocks a second hire click on a row that is going away, and the
            // mask clips the contents as the height shrinks.
            _hireButton.Button.interactable = false;
            _mask.enabled = true;

            // The height goes from its current value to 0 over 0.5 s, starting slowly and ending
            // fast. onUpdate fires on every step so the owner can rebuild its layout, and
            // onComplete fires once at the end. SetUpdate(true) makes both tweens ignore
            // Time.timeScale, so they still run while the game is paused.
            DG.Tweening.Tweener t1 = _rt.DOSizeDelta(new Vector2(_rt.sizeDelta.x, 0), DIMINISH_DURATION).
                SetEase(Ease.InQuint).
                OnUpdate(() =>
                {
                    onUpdate();
                }).
                OnComplete(() =>
                {
                    onComplete();
                }).SetUpdate(true);
            // The fade uses the opposite ease and drops the alpha quickly at first. It has no
            // callbacks and ends together with the height tween, because both last
            // DIMINISH_DURATION.
            Tweener t2 = _canvas.DOFade(0, DIMINISH_DURATION).SetEase(Ease.OutQuint)
                .SetUpdate(true);
        }
    }
}
