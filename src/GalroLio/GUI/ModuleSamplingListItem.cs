/*
 * Binds one module to a row in the sampling list, showing its icon, name and sampling-data yields,
 * and a checkbox for whether the module may be sampled. The checkbox does not change its own
 * state: a click reports the requested new state through the toggle callback, and the sprite
 * changes only when AllowedForSampling is set from outside. Hover and selection state are kept in
 * two flags so the background and name colours can be worked out from both. Selection takes
 * precedence over hover highlighting.
 */
using GalroLio.Assets;
using GalroLio.Utilities;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace GalroLio.GUI
{
#pragma warning disable CS0414, CS0169, CS0618
    public class ModuleSamplingListItem : ItemComposition, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IGUISelectable<ModuleSamplingListItem>
    {
        // Component Elements

        [SerializeField] private UITheme _theme;
        [SerializeField] private ItemImageComponent _background;
        [SerializeField] private ItemImageComponent _icon;
        [SerializeField] private ItemTextComponent _nameLabel;
        [SerializeField] private ItemTextComponent _yieldLabel;
        [SerializeField] private RectTransform _yieldLabelContent;

        [Header("Checkbox Element")]
        [SerializeField] private Button _checkboxButton;
        [SerializeField] private Sprite _activeCheckboxSprite;
        [SerializeField] private Sprite _inactiveCheckboxSprite;
        /// <summary>
        /// Backing value for AllowedForSampling; it also decides which state a checkbox click asks
        /// for.
        /// </summary>
        private bool _checkboxState;

        // Data
        ItemDataComponent<Module> _module = new ItemDataComponent<Module>();

        /// <summary>
        /// Hover and selection flags are read by the opposite handlers, so leaving hover or losing
        /// selection can restore the colour the other state still needs.
        /// </summary>
        bool _hover;
        bool _selected;

        /// <summary>
        /// Setting this is the only place the checkbox sprite changes, keeping sprite and stored
        /// state in step.
        /// </summary>
        public bool AllowedForSampling
        {
            get => _checkboxState;
            set
            {
                _checkboxState = value;
                _checkboxButton.image.sprite = _checkboxState ? _activeCheckboxSprite : _inactiveCheckboxSprite;
            }
        }
        public Module Module => _module.Value;

        public override void Initialize()
        {
        }

        /// <summary>
        /// Fills the row from a module and returns the item so calls can be chained. Call this
        /// before WithToggleChangedCallback: the click lambda reads Module.ID when the click
        /// happens.
        /// </summary>
        public ModuleSamplingListItem WithModule(Module module)
        {
            _module.Value = module;


            _icon.Image.sprite = module.Icon;
            _nameLabel.Text = module.Name;

            // A yield of Amount 3 produces "+3 " followed by a TextMeshPro sprite tag naming that
            // data type's sprite sheet and entry, then a space. Each further yield is appended in
            // the same form on the same line.
            StringBuilder yieldAmounts = new StringBuilder();
            for (int i = 0; i < module.SamplingDataYield.Length; i++)
            {
                yieldAmounts.AppendFormat("+{0} <sprite=\"{1}\" name=\"{2}\"> ",
                    module.SamplingDataYield[i].Amount,
                    module.SamplingDataYield[i].Type.SpriteSheet.name,
                    module.SamplingDataYield[i].Type.SpriteSheetEntry);
            }

            _yieldLabel.Text = yieldAmounts.ToString();

            // Forces the layout to take the new label width into account right away, not at the
            // next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_yieldLabelContent);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_yieldLabelContent);

            return this;
        }

        /// <summary>
        /// Listeners are removed first, so a reused pooled row does not fire the callbacks of
        /// earlier bindings. The callback receives the module ID and the negation of the current
        /// state. For example, a click on an unchecked row asks for true.
        /// </summary>
        public ModuleSamplingListItem WithToggleChangedCallback(Action<ushort, bool> toggleChangedCallback)
        {
            _checkboxButton.onClick.RemoveAllListeners();
            _checkboxButton.onClick.AddListener(() => toggleChangedCallback?.Invoke(Module.ID, !_checkboxState));
            return this;
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _hover = true;

            // A selected row keeps the selection colour while hovered, and an unselected one gets
            // the highlight.
            _background.Color = !_selected ? _theme.Highlight : _theme.Selection;
            _nameLabel.Color = _theme.White;

        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _hover = false;

            // On exit the background clears and the name turns dark again, unless the row is
            // selected.
            _background.Color = !_selected ? Color.clear : _theme.Selection;
            _nameLabel.Color = !_selected ? _theme.Dark : _theme.White;

        }

        #region IGUISelectable

        /// <summary>
        /// Backing delegate for the explicit interface event, which OnPointerClick raises with this
        /// row.
        /// </summary>
        Action<ModuleSamplingListItem> _clickEvent;
        event Action<ModuleSamplingListItem> IGUISelectable<ModuleSamplingListItem>.OnPointerClick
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
            // The row itself does nothing on click; it raises the event with itself so subscribers
            // can handle it.
            _clickEvent?.Invoke(this);
        }

        void IGUISelectable<ModuleSamplingListItem>.OnSelect()
        {
            _selected = true;

            _background.Color = _theme.Selection;
            _nameLabel.Color = _theme.White;
        }

        void IGUISelectable<ModuleSamplingListItem>.OnDeselect()
        {
            _selected = false;

            // After deselection, a row that is still under the pointer returns to the highlight
            // colour, not to clear.
            _background.Color = !_hover ? Color.clear : _theme.Highlight;
            _nameLabel.Color = !_hover ? _theme.Dark : _theme.White;
        }

        #endregion
    }
}
