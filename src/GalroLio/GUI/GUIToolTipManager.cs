using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Shows the tooltip of whatever the pointer is over: the ITooltip on the hovered object or one
    /// of its parents is started when the hover arrives and ended when it leaves, and the text it
    /// sets goes to the tooltip display, which follows the pointer. Also passes the assign arrow,
    /// pickup sprite and out-of-reach prompt on to the display.
    /// </summary>
    public class GUIToolTipManager : ITooltipSetter
    {
        private readonly GUIToolTipDisplay _display;
        private readonly MouseInput _mouseInput;

        private ITooltip _currentSource;

        public GUIToolTipManager(GUIToolTipDisplay display, MouseHoverProvider hoverProvider, MouseInput mouseInput, Camera mainCamera)
        {
            _display = display;
            _mouseInput = mouseInput;

            _display.Initialize(mouseInput, mainCamera);
            _display.SetText(null);

            hoverProvider.HoverChanged += OnHoverChanged;
        }

        public void DoLateUpdate()
        {
            _display.SetToScreenPosition(_mouseInput.Position.Current.Screen);
            _display.DoLateUpdate();
        }

        /// <summary>
        /// Handler of the tooltip scale setting.
        /// </summary>
        public void OnScaleSettingChanged(float scale)
        {
            _display.SetFontScale(scale);
        }

        /// <summary>
        /// Only the source being hovered may set the text; a late call from one that is no longer
        /// hovered is ignored.
        /// </summary>
        public void SetTooltip(ITooltip source, string text)
        {
            if (source != _currentSource)
                return;

            _display.SetText(text);
        }

        public void ShowAssignArrowScreen(RectTransform source)
        {
            _display.ShowAssignArrowScreen(source);
        }

        public void ShowAssignArrowWorld(Transform source)
        {
            _display.ShowAssignArrowWorld(source);
        }

        public void HideAssignArrow()
        {
            _display.HideAssignArrow();
        }

        public void SetAssignArrowSprite(GUIToolTipDisplay.AssignArrowSpriteType spriteType)
        {
            _display.SetAssignArrowSprite(spriteType);
        }

        public void ShowPickupSprite(Sprite sprite)
        {
            _display.SetPickupSprite(sprite);
        }

        public void HidePickupSprite()
        {
            _display.SetPickupSprite(null);
        }

        public void FireOutOfReachPrompt()
        {
            _display.FireOutOfReachPrompt();
        }

        private void OnHoverChanged(GameObject hovered)
        {
            ITooltip source = hovered != null ? hovered.GetComponentInParent<ITooltip>() : null;
            if (source == _currentSource)
                return;

            var previous = _currentSource;
            _currentSource = source;

            _display.SetText(null);
            if (previous != null)
                previous.EndTooltip();

            if (source != null)
                source.StartTooltip(this);
        }
    }
}
