/*
 * Opens the context menu for an entity only when the mouse's ground point is within 6 units of the
 * player. Otherwise it flashes a range ring around the player and shows an out-of-range text at
 * the mouse position. While a menu target is set, each DoUpdate closes the menu once the mouse
 * moves out of range, and the menu's close event clears that target. Activate pushes the handler
 * as an input receiver so that Cancel closes an open menu.
 */
using DG.Tweening;
using UnityEngine;

namespace GalroLio
{
    public class ContextInteractionHandler : IInputReceiver
    {
        /// <summary>
        /// Measured from the mouse's ground point (y = 0) to the player's full world position, so
        /// any height of the player counts in the distance.
        /// </summary>
        private const float CONTEXT_MENU_RANGE = 6f;
        
        
        private SessionManager _session;
        private GUI.ContextMenuDisplay _contextDisplay;
        
        private GameObject _rangeIndicator;
        private MeshRenderer _rangeIndicatorRenderer;
        private Color _indicatorColor;
        private Tween _tween;
        private Transform _playerTransform;
        
        private GameObject _contextTarget;
        
        public ContextInteractionHandler(SessionManager session)
        {
            _session = session;
            _contextDisplay = session.ContextMenuDisplay;
            _contextDisplay.Initialize(session);
            
            // Clearing the target on every close stops the range check in DoUpdate, whether the
            // menu was closed by range, by Cancel or by the display itself.
            _contextDisplay.ContextMenuClosed += () => _contextTarget = null;
            
            session.PlayerData.WhenAvailable(player =>
            {
                _playerTransform = player.Object.transform;
                // The ring is parented to the player so it moves with them, and the zero local
                // position centres it on the player.
                _rangeIndicator = GameObject.Instantiate(session.AssetDB.BuildRangeIndicator, player.Object.transform);
                _rangeIndicator.transform.localPosition = Vector3.zero;
                _rangeIndicator.SetActive(false);
                _rangeIndicatorRenderer = _rangeIndicator.GetComponent<MeshRenderer>();
                // The material's starting circle color is kept so that each fade can restore full
                // alpha afterwards.
                _indicatorColor = _rangeIndicatorRenderer.material.GetColor("_circleColor");
            });
        }

        public void Activate()
        {
            _session.InputHandler.PushReceiver(this);
        }

        public void Deactivate()
        {
            _session.InputHandler.PopReceiver(this);
        }
        
        public void FlashRangeIndicator()
        {
            // A flash that is still running is killed and reset first, so repeated out-of-range
            // clicks restart the fade from full alpha instead of from a half-faded value.
            if (_tween != null)
            {
                _tween.Kill();
                _rangeIndicatorRenderer.material.SetColor("_circleColor", _indicatorColor);
                _rangeIndicator.SetActive(false);
            }

            _rangeIndicator.SetActive(true);

            // Fades only the alpha of the circle color to 0 over 0.8 seconds while keeping the
            // saved RGB; on completion the color is restored, the ring is hidden and the tween is
            // cleared.
            _tween = DOTween.To(
                () => _rangeIndicatorRenderer.material.GetColor("_circleColor").a,
                a => _rangeIndicatorRenderer.material.SetColor("_circleColor",
                    new Color(_indicatorColor.r, _indicatorColor.g, _indicatorColor.b, a)), 0, 0.8f
            ).OnComplete(() =>
            {
                _rangeIndicatorRenderer.material.SetColor("_circleColor", _indicatorColor);
                _rangeIndicator.SetActive(false);
                _tween = null;
            });
        }

        public void OpenContextMenuWithEntity(uint entityID)
        {
            // An ID with no object yields null, and the method then does nothing.
            _contextTarget = _session.IDManager.GetObject(entityID);
            if (_contextTarget != null)
            {
                // The mouse's world position is a ground coordinate whose y maps to world z.
                var worldPosition = new Vector3(_session.MouseInput.Position.Current.World.x, 
                    0,
                    _session.MouseInput.Position.Current.World.y);
                
                // Example: the mouse at (3, 0, 4) with the player at the origin gives a distance
                // of 5, which is ≤ 6, so the menu opens; the mouse at (6, 0, 4) gives about 7.2,
                // which is out of range.
                if (Vector3.Distance(worldPosition, _playerTransform.position) <= CONTEXT_MENU_RANGE)
                {
                    _contextDisplay.OpenContextMenu(Input.mousePosition, entityID);
                }
                else
                {
                    _contextTarget = null;
                    FlashRangeIndicator();
                    _session.RisingTexts.IndicateOutOfRange(worldPosition);
                }
            }
        }

        public void DoUpdate()
        {
            if (_contextTarget != null)
            {
                var position = _session.MouseInput.Position.Current.World;
                
                if (Vector3.Distance(new Vector3(position.x, 0, position.y), _playerTransform.position) > CONTEXT_MENU_RANGE)
                {
                    _contextDisplay.CloseContextMenu();
                }
            }
        }

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            // Cancel is reported as handled only when a menu was open; otherwise this returns
            // false.
            if (action == InputAction.Cancel && _contextDisplay.IsOpen)
            {
                _contextDisplay.CloseContextMenu();
                return true;
            }

            return false;
        }

        void IInputReceiver.HandleStateChange(InputStateData state) { }
        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason) { }
        void IInputReceiver.OnFocus(InputStates states, FocusReason reason) { }
        bool IInputReceiver.BlocksState(InputState state) { return false; }
    }
}
