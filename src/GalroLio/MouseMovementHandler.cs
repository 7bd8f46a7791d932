/*
 * Turns left mouse clicks on empty ground into player movement commands. A short click sends a
 * walk-to-position. Holding the button past a quarter second starts steering: each frame the
 * direction from player to cursor is snapped to one of eight compass steps and sent only when it
 * changes. MouseDown records the time and starts a coroutine that sets the hold flag after the
 * threshold. MouseUp either cancels that coroutine and walks, or ends the hold and sends a zero
 * direction. Activate must be called to hook the mouse events, and steering waits until the player
 * data arrives.
 */
using engineflats;

using UnityEngine;
using Vector2 = UnityEngine.Vector2;

namespace GalroLio
{
    public class MouseMovementHandler
    {
        public MouseMovementHandler(PlayerMovement playerMove, SessionManager session)
        {
            _moveSender = playerMove.Sender;

            _input = session.MouseInput;

            // The player reference arrives later through this callback; until then
            // UpdateMoveDirection returns without sending anything.
            session.PlayerData.WhenAvailable((player) => {
                _player = player;
            });
        }

        private void OnMouseDown(MouseState state)
        {
            if (!state.Click)
                return;

            // The time is recorded for any click, but only a left click on empty ground starts the
            // hold timer.
            _mouseDownTime = Time.unscaledTime;

            if (state.ClickOnVoid && state.ClickButton == MouseButton.Left)
            {
                Vector2 mousePosition = state.Position.World;
                _directionalMovementRoutine = AdvancedCoroutines.CoroutineManager.StartStandaloneCoroutine(StartDirectionalMovement(mousePosition));
            }
        }

        private void OnMouseUp(MouseState state)
        {
            if (!state.Click)
                return;

            if (state.ClickOnVoid && state.ClickButton == MouseButton.Left)
            {
                _mouseButtonHold = false;

                // Compares how long the button was held against the threshold. Down at 10.00 and
                // up at 10.40 gives 10.15 > 10.00, a hold, so steering stops. Up at 10.10 gives
                // 9.85, a click, so the timer is cancelled before it can set the hold flag, and a
                // walk is sent instead.
                if (Time.unscaledTime - CLICK_TIME_THRESHOLD > _mouseDownTime)
                {
                    // The stop is sent only if a nonzero direction was sent during the hold.
                    if (_moveX != 0 || _moveY != 0)
                    {
                        _moveX = 0;
                        _moveY = 0;
                        _moveSender.SendMoveDirection(0, 0);
                    }
                }
                else
                {
                    if (_directionalMovementRoutine != null)
                        AdvancedCoroutines.CoroutineManager.StopCoroutine(_directionalMovementRoutine);

                    Vector2 mousePosition = state.Position.World;
                    _moveSender.SendWalkToPosition(mousePosition.x, mousePosition.y);
                }
            }
        }

        public void Activate()
        {
            _input.Events.MouseDown += OnMouseDown;
            _input.Events.MouseUp += OnMouseUp;
        }

        public void Deactivate()
        {
            _input.Events.MouseDown -= OnMouseDown;
            _input.Events.MouseUp -= OnMouseUp;
        }

        public void DoUpdate()
        {
            if(_mouseButtonHold)
            {
                UpdateMoveDirection(_input.Position.Current.World);
            }
        }

        private System.Collections.IEnumerator StartDirectionalMovement(Vector2 mouseWorldPosition)
        {
            yield return new AdvancedCoroutines.Wait(CLICK_TIME_THRESHOLD);

            // Reached only if MouseUp did not stop this routine first, that is, when the button
            // stayed down past the threshold.
            _mouseButtonHold = true;
        }

        private void UpdateMoveDirection(Vector2 mouseWorldPosition)
        {
            if (_player == null)
                return;

            sbyte moveX = 0;
            sbyte moveY = 0;

            Vector2 direction = (mouseWorldPosition - _player.Position).normalized;
            if (direction == Vector2.zero)
                return;

            // Atan2 gives degrees in -180..180 measured from +x, and each branch covers a
            // 45-degree sector centred on a compass direction. For example, direction (0.71, 0.71)
            // gives 45, which fails the east test and lands in the north-east branch as (1, 1).
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            if (angle < 22.5f && angle >= -22.5f)  // east
            {
                moveX = 1;
                moveY = 0;
            }
            else if (angle >= -22.5f && angle < 67.5f) // north-east
            {
                moveX = 1;
                moveY = 1;
            }
            else if (angle >= 67.5f && angle < 112.5f) // north
            {
                moveX = 0;
                moveY = 1;
            }
            else if (angle >= 112.5f && angle < 157.5f) // north-west
            {
                moveX = -1;
                moveY = 1;
            }
            else if (angle >= 157.5f || angle < -157.5f) // west
            {
                // West straddles ±180, so its test uses an or: both 170 and -170 land here.
                moveX = -1;
                moveY = 0;
            }
            else if (angle >= -157.5f && angle < -112.5f) // south-west
            {
                moveX = -1;
                moveY = -1;
            }
            else if (angle >= -112.5f && angle < -67.5f) // south
            {
                moveX = 0;
                moveY = -1;
            }
            else if (angle >= -67.5f && angle < -22.5f) // south east
            {
                moveX = 1;
                moveY = -1;
            }

            // Sending only on a change avoids a message every frame while the cursor stays in the
            // same sector.
            if(_moveX != moveX || _moveY != moveY)
            {
                _moveX = moveX;
                _moveY = moveY;
                _moveSender.SendMoveDirection(moveX, moveY);
            }
        }

        private const float CLICK_TIME_THRESHOLD = 0.25f;

        private PlayerMovementSender _moveSender;
        private MouseInput _input;
        private PlayerData _player;
        /// <summary>
        /// Starting at the lowest float makes the hold test true for a MouseUp that arrives with no
        /// recorded MouseDown.
        /// </summary>
        private float _mouseDownTime = float.MinValue;
        private bool _mouseButtonHold;
        private AdvancedCoroutines.Routine _directionalMovementRoutine;
        private sbyte _moveX;
        private sbyte _moveY;
    }
}
