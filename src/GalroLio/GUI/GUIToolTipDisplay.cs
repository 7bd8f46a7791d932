/*
 * Drives an on-screen tooltip panel. It shows localized text with a fade-in and a divider for
 * wrapped text, scales its font and width, and keeps the panel inside the screen. It also pins a
 * pickup sprite to the mouse, replays an out-of-reach prompt, and draws an assign arrow from a
 * world or UI source to the pointer. Initialize must run first, because it caches the canvas,
 * input, camera, default sizes and single-line height that the other methods read. The owner calls
 * DoLateUpdate each frame to redraw the active arrow.
 */
using DG.Tweening;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// Class that is responsible for notifying the user of various states they are in
    /// </summary>
    [GUIElement(Type = ElementType.Misc)]
    public class GUIToolTipDisplay : MonoBehaviour
    {
        /// <summary>
        /// Chooses which arrow UpdateAssignArrow redraws each frame; None redraws neither.
        /// </summary>
        public enum AssignArrowMode
        {
            None,
            WorldSpace,
            ScreenSpace
        }

        /// <summary>
        /// Selects which serialized sprite SetAssignArrowSprite puts on _arrowImage.
        /// </summary>
        public enum AssignArrowSpriteType
        {
            Assign,
            FromSource,
            FromDestination
        }

        #region Fields

        [Header("UI Elements")]
        [SerializeField]
        private CanvasGroup _containerCanvasGroup;

        /// <summary>
        /// Panel whose bounds SetPosition reads after moving _pivot to keep the tooltip on screen.
        /// </summary>
        [SerializeField]
        private RectTransform _container;

        /// <summary>
        /// Its width is the wrap width used to measure text, and SetFontScale scales that width.
        /// </summary>
        [SerializeField]
        private RectTransform _containterAnchor;

        /// <summary>
        /// Text from the gui
        /// </summary>
        [SerializeField]
        private TMP_Text _label;

        /// <summary>
        /// Moved by SetPosition; the container's bounds shift with it, which is why they are
        /// re-read afterwards.
        /// </summary>
        [SerializeField]
        private RectTransform _pivot;

        /// <summary>
        /// Shown only when the text wraps past one line; its y offset scales with the font.
        /// </summary>
        [SerializeField]
        private GameObject _divider;

        /// <summary>
        /// Placed at the mouse in _pivot's local space on every SetPosition call.
        /// </summary>
        [SerializeField]
        private Image _pickupSprite;

        /// <summary>
        /// Anchored at the mouse's world point by FireOutOfReachPrompt.
        /// </summary>
        [Header("Out of Reach Prompt")]
        [SerializeField]
        private GUIWorldPos _outOfReachPivot;

        [SerializeField]
        private GameObject _outOfReachAnimatedText;

        /// <summary>
        /// Follows a world Transform while the world-space arrow is showing.
        /// </summary>
        [Header("Assign Arrows")]
        [SerializeField]
        private GUIWorldPos _worldSpaceArrow;

        /// <summary>
        /// The world arrow's x size is its length toward the mouse, and its y size is its
        /// thickness.
        /// </summary>
        [SerializeField]
        private RectTransform _worldArrowRect;

        /// <summary>
        /// Follows _screenSpaceTarget while the screen-space arrow is showing.
        /// </summary>
        [SerializeField]
        private RectTransform _screenAssignArrow;

        /// <summary>
        /// Uses the opposite axes from _worldArrowRect: y size is the length and x size is the
        /// thickness.
        /// </summary>
        [SerializeField]
        private RectTransform _screenArrowRect;

        /// <summary>
        /// Toggled together by SetActive to show or hide the tooltip body.
        /// </summary>
        [SerializeField]
        private GameObject[] _contents;

        [Header("Assign Arrow Sprites")]
        [SerializeField]
        private Image _arrowImage;

        [SerializeField]
        private Sprite _defaultAssignSprite;

        [SerializeField]
        private Sprite _fromDestinationSprite;

        [SerializeField]
        private Sprite _fromSourceSprite;

        /// <summary>
        /// Starts at None, so no arrow is updated until a Show method runs.
        /// </summary>
        private AssignArrowMode _showingAssignArrow;
        private Canvas _canvas;
        private MouseInput _input;
        /// <summary>
        /// Preferred height of one line of text; any taller measurement means the text has wrapped.
        /// </summary>
        private float _lineHeight;
        private Camera _mainCamera;
        /// <summary>
        /// Defaults captured once in Initialize, so repeated SetFontScale calls multiply from these
        /// values instead of compounding.
        /// </summary>
        private float _defaultFontSize;
        private float _defaultDividerPos;
        private float _defaultAnchorWidth;
        /// <summary>
        /// Starts true, so the first SetActive(false) really runs and hides the contents.
        /// </summary>
        private bool _isActive = true;

        private RectTransform _screenSpaceTarget;
        #endregion

        #region Properties

        public bool IsSpriteAttached => _pickupSprite.sprite != null;
        public RectTransform DisplayRect { get; private set; }
        #endregion

        /// <summary>
        /// Toggles the container object
        /// </summary>
        /// <param name="value"></param>
        private void SetActive(bool value)
        {
            // Skips redundant calls, so the contents are not toggled again.
            if (_isActive == value)
                return;

            _isActive = value;

            for (var i = 0; i < _contents.Length; i++)
                _contents[i].SetActive(value);

            // The divider is only forced off here; on activation SetText decides whether to show
            // it.
            if (!_isActive)
                _divider.SetActive(false);
        }

        #region Public Methods
        /// <summary>
        /// Initializes the mouse input
        /// </summary>
        /// <param name="input"></param>
        public void Initialize(MouseInput input, Camera mainCamera)
        {
            DisplayRect = GetComponent<RectTransform>();
            _canvas = GetComponent<Canvas>();
            // "Jj" covers both ascender and descender height, and 99999 leaves the height
            // unconstrained so only the width limits wrapping.
            _lineHeight = _label.GetPreferredValues("Jj", _containterAnchor.rect.width, 99999).y; // Gets the height of a single line
            _input = input;
            _mainCamera = mainCamera;

            // Starts the out-of-reach pivot at the origin until a prompt sets its position.
            _outOfReachPivot.Initialize(Vector3.zero, null, _mainCamera);
            // The defaults are read before SetFontScale, so the saved setting is applied to
            // unscaled values.
            _defaultFontSize = _label.fontSize;
            _defaultDividerPos = _divider.GetComponent<RectTransform>().anchoredPosition.y;
            _defaultAnchorWidth = _containterAnchor.sizeDelta.x;

            SetFontScale(GlobalSettings.TooltipScale.Value);
        }

        public void DoLateUpdate()
        {
            UpdateAssignArrow();
            _outOfReachPivot.DoLateUpdate();
        }

        /// <summary>
        /// Sets the text on the component
        /// </summary>
        /// <param name="text"></param>
        public void SetText(string text)
        {
            // Null or empty text hides the tooltip and stops any running fade; _label.text itself
            // is left unchanged.
            if (text == null || text.Length == 0)
            {
                _containerCanvasGroup.DOKill();
                SetTooltipVisibility(false);
                _label.textInfo.Clear();
                return;
            }

            _label.text = text.LocalizeAndParse();

            // Rebuilds the layout at once, so the anchor width is current before the text is
            // measured.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_container);
            
            // Example: with a line height of 20, text measuring 40 has wrapped to two lines, so
            // the divider shows.
            if(_label.GetPreferredValues(_label.text, _containterAnchor.rect.width, 99999).y > _lineHeight)
            {
                // Replays the divider animation only when it newly appears, not on every text
                // change.
                if (_divider.activeSelf == false)
                {
                    _divider.SetActive(true);
                    _divider.GetComponent<DOTweenAnimation>().DORestart();
                }
            }
            else
            {
                _divider.SetActive(false);
            }

            SetTooltipVisibility(true);

            // Each new text kills the current fade and restarts it from alpha 0, reaching full
            // opacity in 0.2 seconds.
            _containerCanvasGroup.DOKill();
            _containerCanvasGroup.alpha = 0;
            _containerCanvasGroup.DOFade(1, 0.2f);
            
        }

        public void SetFontScale(float scale)
        {
            // Example: a default size of 24 at scale 1.5 gives 36; the divider offset and anchor
            // width scale the same way.
            _label.fontSize = _defaultFontSize * scale;
            var dividerRect = _divider.GetComponent<RectTransform>();
            dividerRect.anchoredPosition = new Vector2(dividerRect.anchoredPosition.x, _defaultDividerPos * scale);
            // Only the width is scaled; the height is copied from _container's current size.
            _containterAnchor.sizeDelta = new Vector2(_defaultAnchorWidth * scale, _container.sizeDelta.y);
            // The line height is measured again because both the font size and the wrap width
            // changed.
            _lineHeight = _label.GetPreferredValues("Jj", _containterAnchor.rect.width, 99999).y; // Gets the height of a single line
        }

        /// <summary>
        /// Sets the tooltip visibility
        /// </summary>
        /// <param name="visible"></param>
        public void SetTooltipVisibility(bool visible)
        {
            SetActive(visible);
        }

        /// <summary>
        /// Attaches a sprite to move with the tooltip
        /// </summary>
        /// <param name="sprite"></param>
        public void SetPickupSprite(Sprite sprite)
        {
            _pickupSprite.sprite = sprite;
            // A null sprite hides the image, and IsSpriteAttached then reports false.
            _pickupSprite.gameObject.SetActive(sprite != null);
        }

        /// <summary>
        /// Fires the out of reach prompt
        /// </summary>
        public void FireOutOfReachPrompt()
        {
            // The input's 2D world point maps to x and z on the ground plane, with y set to 0.
            _outOfReachPivot.FollowPosition = new Vector3(_input.Position.Current.World.x, 0, _input.Position.Current.World.y);
            // Disabling and then re-enabling makes components that react to being enabled run
            // again, replaying the prompt.
            _outOfReachAnimatedText.SetActive(false);
            _outOfReachAnimatedText.SetActive(true);
        }

        /// <summary>
        /// Sets the position of the pivot point of the tooltip based on a screen position
        /// </summary>
        /// <param name="position"></param>
        public void SetToScreenPosition(Vector2 position)
        {
            Vector3 localPosition;
            // A null camera treats the point as a screen-overlay position on DisplayRect's plane.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(DisplayRect, position, null, out localPosition);
            SetPosition(localPosition);
        }

        public void ShowAssignArrowWorld(Transform source)
        {
            _showingAssignArrow = AssignArrowMode.WorldSpace;
            _worldSpaceArrow.gameObject.SetActive(true);
            _worldSpaceArrow.Initialize(source, null, _mainCamera);
        }

        public void ShowAssignArrowScreen(RectTransform source)
        {
            _showingAssignArrow = AssignArrowMode.ScreenSpace;
            _screenAssignArrow.gameObject.SetActive(true);
            _screenSpaceTarget = source;
            // Snaps the arrow to the target at once instead of waiting for the next DoLateUpdate.
            _screenAssignArrow.position = _screenSpaceTarget.position;
        }

        public void HideAssignArrow()
        {
            _showingAssignArrow = AssignArrowMode.None;
            _worldSpaceArrow.gameObject.SetActive(false);
            _screenAssignArrow.gameObject.SetActive(false);
        }

        public void SetAssignArrowSprite(AssignArrowSpriteType spriteType)
        {
            // Any value outside the three cases leaves the current sprite unchanged.
            switch (spriteType)
            {
            case AssignArrowSpriteType.Assign:
                _arrowImage.sprite = _defaultAssignSprite;
                break;
            case AssignArrowSpriteType.FromSource:
                _arrowImage.sprite = _fromSourceSprite;
                break;
            case AssignArrowSpriteType.FromDestination:
                _arrowImage.sprite = _fromDestinationSprite;
                break;
            }
        }

        private void UpdateAssignArrow()
        {
            if (_showingAssignArrow == AssignArrowMode.WorldSpace)
            {
                _worldSpaceArrow.DoLateUpdate();
                Vector2 mousePosition = _input.Position.Current.Screen;
                Vector2 pointDirection = mousePosition - (Vector2)_worldSpaceArrow.transform.position;
                // Rotates to face the mouse; for example, a pointer 100 px right and 100 px up
                // gives 45 degrees.
                _worldSpaceArrow.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(pointDirection.y, pointDirection.x) * Mathf.Rad2Deg);
                // Screen distance divided by scaleFactor gives canvas units, minus the rect's x
                // offset. Example: 300 px at scale 1.5 with x = -10 gives a length of 210 and a
                // thickness of 20.
                _worldArrowRect.sizeDelta = new Vector2(pointDirection.magnitude / _canvas.scaleFactor - _worldArrowRect.localPosition.x, _worldArrowRect.localPosition.x * -2);
            }
            else if (_showingAssignArrow == AssignArrowMode.ScreenSpace)
            {
                // Re-reads the target each frame, so the arrow follows a moving UI element.
                _screenAssignArrow.position = _screenSpaceTarget.position;
                Vector2 mousePosition = _input.Position.Current.Screen;
                Vector2 pointDirection = mousePosition - (Vector2)_screenAssignArrow.transform.position;
                _screenAssignArrow.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(pointDirection.y, pointDirection.x) * Mathf.Rad2Deg);
                _screenArrowRect.sizeDelta = new Vector2(_screenArrowRect.localPosition.x * -2, pointDirection.magnitude / _canvas.scaleFactor - _screenArrowRect.localPosition.x);
            }
        }

        /// <summary>
        /// Sets the position of the tooltip
        /// </summary>
        /// <param name="pos"></param>
        public void SetPosition(Vector3 pos)
        {
            _pivot.position = pos;

            //check to see if right edge of tooltip goes off the screen  
            var rightMax = _container.TransformPoint(_container.rect.max).x;
            var leftMin = _container.TransformPoint(_container.rect.min).x;
            var totalSize = _container.TransformVector(_container.rect.size);
            var sizeAdjust = _container.TransformVector(_containterAnchor.localPosition);

            // If the right edge passes the screen width, the pivot moves left so the edge lands on
            // the border, allowing for the container pivot and the anchor offset.
            if (rightMax > Screen.width)
                _pivot.position = new Vector2(Screen.width - ((1 - _container.pivot.x) * totalSize.x + sizeAdjust.x), _pivot.position.y);

            //check to see if top of tooltip goes off the screen
            var topMax = _container.TransformPoint(_container.rect.max).y;
            var bottomMin = _container.TransformPoint(_container.rect.min).y;
            if (topMax > Screen.height)
                _pivot.position = new Vector2(_pivot.position.x, Screen.height - ((1 - _container.pivot.y) * totalSize.y + sizeAdjust.y));

            if (leftMin < 0)
                _pivot.position = new Vector2(-((1 - _container.pivot.x) * totalSize.x) + totalSize.x + sizeAdjust.x, _pivot.position.y);

            if (bottomMin < 0)
                _pivot.position = new Vector2(_pivot.position.x, -((1 - _container.pivot.y) * totalSize.y) + totalSize.y - sizeAdjust.y);

            Vector2 pivotLocalPoint = _pickupSprite.rectTransform.localPosition;
            // Uses the legacy Input.mousePosition, and its result overwrites the starting value
            // read above.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_pivot, Input.mousePosition, null, out pivotLocalPoint);
            _pickupSprite.rectTransform.localPosition = pivotLocalPoint;
        }
    }
    #endregion
}
