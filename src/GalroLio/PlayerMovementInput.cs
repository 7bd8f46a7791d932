/*
 * Turns the four move states into a combined direction: each active state adds a fixed diagonal
 * delta, and the sum is broadcast through OnDirectionChanged whenever one of those states changes.
 * Losing focus or calling StopMovement zeroes the direction, and the receiver reports the four
 * move states as blocked.
 */
using UnityEngine;

namespace GalroLio
{
    public class PlayerMovementInput : IInputReceiver
    {
        public delegate void DirectionChanged(sbyte x, sbyte y);

        /// <summary>
        /// Starts as an empty delegate so it can be invoked without a null check.
        /// </summary>
        public DirectionChanged OnDirectionChanged = (sbyte x, sbyte y) => { };

        public struct MovementDelta
        {
            public sbyte X;
            public sbyte Y;

            public MovementDelta(sbyte x, sbyte y)
            {
                X = x;
                Y = y;
            }
        }
        
        private readonly InputState[] _movementStates = {InputState.MoveUp, InputState.MoveLeft, InputState.MoveDown, InputState.MoveRight };
        /// <summary>
        /// Deltas line up with _movementStates by index, e.g. MoveUp is (1, 1) and MoveRight is (1,
        /// -1); holding both sums to (2, 0), and opposite keys cancel to zero.
        /// </summary>
        private readonly MovementDelta[] _movementDeltas = {
            new MovementDelta(1, 1), 
            new MovementDelta(-1, 1), 
            new MovementDelta(-1, -1), 
            new MovementDelta(1, -1)
        };

        /// <summary>
        /// Set by OnFocus; RecomputeMovementDirection reads from it, so focus must arrive before
        /// any state change is handled.
        /// </summary>
        private InputStates _inputStates;
        private MovementDelta _moveDirection;
        private MouseInput _mouseInput;

        public MovementDelta MoveDirection
        {
            get
            {
                return _moveDirection;
            }
        }
        
        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            return false;
        }
        
        public void StopMovement()
        {
            _moveDirection.X = _moveDirection.Y = 0;
            OnDirectionChanged(0, 0);
        }

        private void RecomputeMovementDirection()
        {
            _moveDirection.X = _moveDirection.Y = 0;
            for (int i = 0; i < _movementStates.Length; i++)
            {
                if (_inputStates.QueryState(_movementStates[i]).IsActive)
                {
                    _moveDirection.X += _movementDeltas[i].X;
                    _moveDirection.Y += _movementDeltas[i].Y;
                }
            }
            OnDirectionChanged(_moveDirection.X, _moveDirection.Y);
        }

        void IInputReceiver.HandleStateChange(InputStateData data)
        {
            for (int i = 0; i < _movementStates.Length; i++)
            {
                // Only changes to the four move states trigger a recompute, and the loop stops at
                // the first match.
                if (_movementStates[i] == data.InputState)
                {
                    RecomputeMovementDirection();
                    break;
                }
            }
        }

        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason)
        {
            _moveDirection.X = _moveDirection.Y = 0;
            OnDirectionChanged(0, 0);
        }

        void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
        {
            _inputStates = states;
        }

        bool IInputReceiver.BlocksState(InputState state)
        {
            for (int i = 0; i < _movementStates.Length; i++)
            {
                if (state == _movementStates[i])
                {
                    return true;
                }
            }
            return false;
        }
    }
}
