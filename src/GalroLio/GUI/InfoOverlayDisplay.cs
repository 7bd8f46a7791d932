/*
 * A world-anchored overlay widget with optional setting and problem icons and a background. The
 * background is shown only while at least one icon is active. The owner must call DoLateUpdate
 * every frame to keep the widget placed over its world target.
 */
using UnityEngine;
using UnityEngine.UI;
using GalroLio.GUI;

namespace GalroLio.GUI
{
    /// <summary>
    /// Widget that can show either a filtering or overcrowding icon, as well als any other icon you want.
    /// </summary>
    [GUIElement(Type = ElementType.Widget)]
    public class InfoOverlayDisplay : MonoBehaviour
    {
        #region variables

        public float Alpha
        {
            get => _canvasGroup.alpha;
            set => _canvasGroup.alpha = value;
        }

        /// <summary>
        /// Setting this also toggles raycast blocking, so a non-interactable overlay stops catching
        /// clicks as well.
        /// </summary>
        public bool Interactable
        {
            get => _canvasGroup.interactable;
            set
            {
                _canvasGroup.interactable = value;
                _canvasGroup.blocksRaycasts = value;
            }
        }

        [SerializeField] private Image _settingIndicator = null;
        [SerializeField] private StaticGUITooltip _settingsTooltip = null;
        [SerializeField] private Image _problemIndicator = null;
        [SerializeField] private StaticGUITooltip _problemTooltip = null;
        [SerializeField] private Image _background = null;

        [SerializeField] private GUIWorldPos _worldPos = null;
        [SerializeField] private CanvasGroup _canvasGroup = null;
        [SerializeField] GUIButtonSimple _button = null;

        #endregion

        #region methods

        public void Initialize(Transform worldTarget, Camera mainCamera)
        {
            // A PivotProvider found among the target's children takes precedence over the target
            // transform as the anchor point.
            var pivotProvider = worldTarget.GetComponentInChildren<PivotProvider>();
            if (pivotProvider != null)
            {
                _worldPos.Initialize(pivotProvider.Pivot, null, mainCamera);
            }
            else
            {
                _worldPos.Initialize(worldTarget, null, mainCamera);
            }

            // The scale is reset to one, which undoes any scale change from parenting the widget.
            transform.localScale = Vector3.one;
        }

        public InfoOverlayDisplay WithCrafterSettingIcon(Sprite icon)
        {
            // A null icon hides the indicator, and the background visibility is recalculated right
            // after.
            _settingIndicator.gameObject.SetActive(icon != null);
            UpdateBackgroundVisibility();
            _settingIndicator.sprite = icon;

            return this;
        }

        public InfoOverlayDisplay WithCrafterSettingTooltip(string tooltip)
        {
            return this;
        }

        public InfoOverlayDisplay WithProblemIcon(Sprite icon)
        {
            _problemIndicator.gameObject.SetActive(icon != null);
            UpdateBackgroundVisibility();
            _problemIndicator.sprite = icon;

            return this;
        }

        public InfoOverlayDisplay WithProblemTooltip(string tooltip)
        {
            _problemTooltip.Text = tooltip;

            return this;
        }

        public InfoOverlayDisplay WithProblemClickCallback(System.Action clickCallback)
        {
            // Existing listeners are cleared first, so repeated calls replace the callback instead
            // of stacking callbacks, and a null callback leaves the button with no action.
            _button.OnClick.RemoveAllListeners();
            if (clickCallback != null)
            {
                _button.OnClick.AddListener(() => { clickCallback(); });
            }

            return this;
        }

        public void DoLateUpdate()
        {
            _worldPos.DoLateUpdate();
        }

        public void UpdateBackgroundVisibility()
        {
            _background.enabled = _settingIndicator.gameObject.activeSelf || _problemIndicator.gameObject.activeSelf;
        }

        #endregion
    }
}
