/*
 * Links a UI panel that shows the grid texture to a GridDesigner. Each frame, DoUpdate turns the
 * cursor position into texture pixel coordinates and passes on mouse moves and button presses, and
 * the scroll wheel rotates. Initialize must run before DoUpdate or any scroll, because it sets up
 * the designer, caches the rect and subscribes handlers that OnDestroy later removes. The
 * designer's pickup and placing events show or hide the trash button, and its hover events set the
 * tooltip text.
 */
using DG.Tweening;
using GalroLio.Assets;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class GridDesignerView : MonoBehaviour
    {
        [SerializeField] private RawImage _gridTargetImage;
        [SerializeField] private GUIButtonSimple _trashButton;
        [SerializeField] private DynamicGUITooltip _tooltip;
        [SerializeField] private CanvasGroup _canvasGroup;

        private GridDesigner _gridDesigner;
        private RectTransform _gridTargetRect;

        private GameDB _gameDB;
        private MouseInput _mouseInput;

        /// <summary>
        /// Zero means no module is hovered; a repeated id is ignored so the tooltip is not rebuilt.
        /// </summary>
        private ushort _hoveredModuleId;

        public event Action<ushort> ModulePickedUp;
        private float ANIMATION_DURATION = 0.2f;

        public void Initialize(GridDesigner designer, GameDB gameDB, InputHandler inputHandler, MouseInput mouseInput, BlueprintDesigner.IControl control)
        {
            _gameDB = gameDB;
            _gridDesigner = designer;

            _gridDesigner.Initialize(inputHandler, control);
            // Both events pass their bool straight to SetActive, so the trash button follows the
            // designer's pickup and placing state.
            _gridDesigner.PickedUp += _trashButton.gameObject.SetActive;
            _gridDesigner.PlacingMode += _trashButton.gameObject.SetActive;
            _gridDesigner.HoveredOverModule += HoveredModuleChanged;
            
            _gridTargetRect = _gridTargetImage.GetComponent<RectTransform>();

            _trashButton.OnClick.AddListener(OnTrashButtonClicked);
            // Hidden until the designer reports a pickup or placing mode.
            _trashButton.gameObject.SetActive(false);

            _mouseInput = mouseInput;
            _mouseInput.Events.MouseScroll += OnMouseScroll;
        }

        private void HoveredModuleChanged(ushort moduleID)
        {
            if (_hoveredModuleId == moduleID) return;

            _hoveredModuleId = moduleID;

            // Ids above zero are looked up for a tooltip; zero clears it.
            if (_hoveredModuleId > 0)
            {
                var module = _gameDB.Modules.Find(_hoveredModuleId);
                _tooltip.Text = AssetUtility.GetModuleTooltip(module, 0f);
            }
            else
            {
                _tooltip.Text = string.Empty;
            }
        }
        
        private void OnMouseScroll(MouseState state)
        {
            // Wheel input outside the grid rect is dropped, so scrolling elsewhere never rotates.
            if (!IsCursorInsideView)
            {
                return;
            }
            
            if (state.Wheel.ScrolledUp)
            {
                _gridDesigner.Rotate(false);
            }
            else if (state.Wheel.ScrolledDown)
            {
                _gridDesigner.Rotate(true);
            }
            return;
        }

        public void DoUpdate()
        {
            if (!IsCursorInsideView) return;

            // A null camera maps the screen point as for a screen-space overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                _gridTargetRect,
                Input.mousePosition,
                null,
                out var eventPosition);

            // InverseLerp clamps to 0..1. With a rect from -100 to 100 and the cursor at x 50, the
            // result is 0.75. For a 256-wide texture that gives pixel 192, with y counted up from
            // the rect's bottom.
            var percentage = new Vector2(
                Mathf.InverseLerp(_gridTargetRect.rect.min.x, _gridTargetRect.rect.max.x, eventPosition.x),
                Mathf.InverseLerp(_gridTargetRect.rect.min.y, _gridTargetRect.rect.max.y, eventPosition.y));

            var targetPosition = new Vector2(
                percentage.x * _gridTargetImage.texture.width,
                percentage.y * _gridTargetImage.texture.height);

            _gridDesigner.MouseMoved(targetPosition);

            // Presses are checked before releases. A click that starts and ends in one frame
            // reaches the designer as MouseDown then MouseUp. A release while the cursor is
            // outside is not forwarded, because of the early return.
            if (Input.GetMouseButtonDown(0))
            {
                _gridDesigner.MouseDown(PointerEventData.InputButton.Left);
            }

            if (Input.GetMouseButtonDown(1))
            {
                _gridDesigner.MouseDown(PointerEventData.InputButton.Right);
            }

            if (Input.GetMouseButtonDown(2))
            {
                _gridDesigner.MouseDown(PointerEventData.InputButton.Middle);
            }

            if (Input.GetMouseButtonUp(0))
            {
                _gridDesigner.MouseUp(PointerEventData.InputButton.Left);
            }

            if (Input.GetMouseButtonUp(1))
            {
                _gridDesigner.MouseUp(PointerEventData.InputButton.Right);
            }

            if (Input.GetMouseButtonUp(2))
            {
                _gridDesigner.MouseUp(PointerEventData.InputButton.Middle);
            }
        }

        public void SetVisibility(bool visible)
        {
            // Killing running tweens stops an earlier fade-out's OnComplete from deactivating a
            // panel just made visible.
            _canvasGroup.DOKill();
            transform.DOKill();

            if (visible)
            {
                // Activated first so the panel can be seen while it fades in.
                gameObject.SetActive(true);
                _canvasGroup.DOFade(1, ANIMATION_DURATION);
                // Shown position is local x -50; hidden slides to -150.
                transform.DOLocalMoveX(-50, ANIMATION_DURATION);
            }
            else
            {
                _canvasGroup.DOFade(0, ANIMATION_DURATION).OnComplete(() =>
                {
                    gameObject.SetActive(false);
                });
                transform.DOLocalMoveX(-150, ANIMATION_DURATION);
            }
        }

        private void OnTrashButtonClicked()
        {
            // Removes the held module before cancelling the pickup.
            _gridDesigner.DeleteCurrentPickup();
            _gridDesigner.Cancel(true);
        }

        private void OnDestroy()
        {
            _gridDesigner.PickedUp -= _trashButton.gameObject.SetActive;
            _gridDesigner.PlacingMode -= _trashButton.gameObject.SetActive;
            _gridDesigner.HoveredOverModule -= HoveredModuleChanged;
            _mouseInput.Events.MouseScroll -= OnMouseScroll;
        }

        private bool IsCursorInsideView
        {
            get
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    _gridTargetRect,
                    Input.mousePosition,
                    null,
                    out var eventPosition);

                // Tests the point in the rect's local space, the same space the conversion above
                // returns.
                return _gridTargetRect.rect.Contains(eventPosition);
            }
        }
    }
}
