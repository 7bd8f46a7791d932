/*
 * Predicts the player's movement locally and tells the server about direction changes.
 * SendMoveDirection writes a predicted Movable state for the player and queues the time and
 * velocity it sent. When a Movable state for the player arrives from elsewhere, queued commands
 * older than its time are dropped and the rest are replayed on top of it to rebuild the
 * prediction. Walking to a position or an interactable is only forwarded to the server. Every send
 * is skipped while time is paused or the player is not idle.
 */
using System.Collections.Generic;
using engineflats;
using FlatBuffers;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Sends movement-related commands (MsgSender) to the server and predicts the player movement locally.
    /// </summary>
    public class PlayerMovementSender
    {
        /// <summary>
        /// Length of every predicted velocity, whatever the input direction.
        /// </summary>
        private const float PlayerSpeed = 3.6f;

        private readonly SessionManager _session;
        private MovementStateRepresentation _movementState;
        private WalkOnPathStateRepresentation _pathWalkState;
        private FlatBufferBuilder _flatbuilder;

        private class MovementMessage
        {
            public float TimeStamp;
            public UnityEngine.Vector2 Velocity;
        }

        /// <summary>
        /// Commands sent but not yet covered by a received state, oldest first; CountCommandsBefore
        /// relies on this time order.
        /// </summary>
        private readonly Queue<MovementMessage> _movementMessages;

        /// <summary>
        /// True while SetState raises the update event, so OnMovableStateUpdated ignores the state
        /// this class has just written.
        /// </summary>
        private bool _isOurUpdate = false;

        public PlayerMovementSender(SessionManager session)
        {
            _session = session;
            _flatbuilder = new FlatBufferBuilder(16);
            _movementMessages = new Queue<MovementMessage>();

            _session.StateSync.RegisterStateUpdateCallback(StateType.Movable, OnMovableStateUpdated);
        }

        /// <summary>
        /// Counts only the leading run of commands stamped before the given time, stopping at the
        /// first that is not; e.g. stamps 1, 2, 5 with time 3 give 2.
        /// </summary>
        private int CountCommandsBefore(float time)
        {
            var count = 0;
            foreach (var message in _movementMessages)
            {
                if (message.TimeStamp < time) count++;
                else break;
            }
            return count;
        }

        private void DropCommands(int n)
        {
            for (var i = 0; i < n; ++i)
            {
                _movementMessages.Dequeue();
            }
        }

        private string GetMoveCommands()
        {
            var result = "Commands:\n";
            foreach (var msg in _movementMessages)
            {
                result += msg.TimeStamp.ToString() + " - " + msg.Velocity.ToString() + '\n';
            }
            return result;
        }

        private void OnMovableStateUpdated(uint entity, ByteBuffer buffer)
        {
            if (_isOurUpdate) return;
            if (_session.Player == null || entity != _session.Player.ID) return;
            // While the player is not idle, incoming states are not reconciled and the queue is
            // left as it is.
            if (!IsPlayerIdle()) return;

            var movableState = MovableState.GetRootAsMovableState(buffer);
            DropCommands(CountCommandsBefore(movableState.AtTime));
            // With nothing left to replay, no predicted state is written.
            if (_movementMessages.Count == 0) return;
            ApplyInputs(movableState);
        }

        UnityEngine.Vector2 GetPosition(MovableState state)
        {
            var pos = state.Position;
            return new UnityEngine.Vector2(pos.Value.X, state.Position.Value.Y);
        }

        UnityEngine.Vector2 GetVelocity(MovableState state)
        {
            var vel = state.Velocity;
            return new UnityEngine.Vector2(vel.Value.X, state.Velocity.Value.Y);
        }

        /// <summary>
        /// Replays the queued commands from the received state: position advances by the velocity
        /// in force until each command's time, and then that command's velocity takes over. E.g. a
        /// state at time 10 at (0,0) with zero velocity, followed by commands at 11 with (3.6,0)
        /// and at 12 with (0,3.6), ends at time 12 at position (3.6,0) with velocity (0,3.6).
        /// </summary>
        private void ApplyInputs(MovableState baseState)
        {
            var curTime = baseState.AtTime;
            var pos = GetPosition(baseState);
            var vel = GetVelocity(baseState);
            foreach (var cmd in _movementMessages)
            {
                var dt = cmd.TimeStamp - curTime;
                curTime = cmd.TimeStamp;
                pos += dt * vel;
                vel = cmd.Velocity;
            }

            SetState(curTime, pos, vel);
        }

        public void SendMoveDirection(sbyte x, sbyte y)
        {
            if (_session.TimeManager.IsPaused)
            {
                return;
            }

            if (_session.Player == null || _session.Player.Object == null)
            {
                Debug.LogWarning("Can't walk: Player doesn't exist yet.");
                return;
            }

            if (!IsPlayerIdle())
            {
                return;
            }

            // The movement component is looked up on each call until found and then cached; the
            // path-walk component is looked up only when no Movable component is found.
            if (_movementState == null)
            {
                _movementState = _session.Player.Object.GetComponent<MovementStateRepresentation>();
                if (_movementState == null && _pathWalkState == null)
                {
                    _pathWalkState = _session.Player.Object.GetComponent<WalkOnPathStateRepresentation>();
                }
            }

            float currentTime = _session.TimeManager.AbsoluteTime;

            UnityEngine.Vector2 currentPosition;
            if (_movementState != null)
            {
                currentPosition = _movementState.PositionAtTime(currentTime);
            } else if (_pathWalkState != null)
            {
                currentPosition = _pathWalkState.PositionAtTime(currentTime);
            }
            else
            {
                Debug.LogWarning("Player has neither WalkOnPath nor Movable component, will use unity transform as position instead (this shouldn't happen).");
                currentPosition = (UnityEngine.Vector2)_session.Player.Object.transform.position.XZ();
            }

            // Diagonal input such as (1, 1) is normalized, so every nonzero direction moves at
            // PlayerSpeed, while (0, 0) stays zero.
            var moveVelocity = new UnityEngine.Vector2(x, y).normalized * PlayerSpeed;
            
            // Local prediction is written only for a Movable player; a path-walking player still
            // sends the message and queues the command.
            if (_movementState != null)
            {
                SetState(currentTime, currentPosition, moveVelocity);
            }

            _session.MsgSender.SendMovementChangeMessage(x, y, currentTime);

            var msg = new MovementMessage();
            msg.TimeStamp = currentTime;
            msg.Velocity = moveVelocity;
            _movementMessages.Enqueue(msg);
        }

        public void SendWalkToPosition(float x, float y)
        {
            if (_session.TimeManager.IsPaused) return;
            if (!IsPlayerIdle()) return;

            _session.MsgSender.SendWalkToPositionMessage(
                (short) Mathf.FloorToInt(x),
                (short) Mathf.FloorToInt(y)
            );
        }

        public void SendWalkToInteractable(uint interactableId, byte interactionType)
        {
            if (_session.TimeManager.IsPaused) return;
            if (!IsPlayerIdle()) return;

            _session.MsgSender.SendWalkToInteractableMessage(interactableId, interactionType);
        }

        private bool IsPlayerIdle()
        {
            var playerId = _session.Player.ID;

            ByteBuffer activityStateBuf;
            // A player with no Activity state counts as idle.
            if (!_session.StateSync.TryGetStateOfObject(playerId, StateType.Activity, out activityStateBuf))
            {
                return true;
            }
			var activityState = ActivityState.GetRootAsActivityState(activityStateBuf);
            
            return activityState.CurrentActivity == ActivityCategory.Idle;
        }

        private void SetState(float currentTime, UnityEngine.Vector2 position, UnityEngine.Vector2 velocity)
        {
            // Overwrites the player's entry in the synchronized Movable states and raises its
            // update event, with _isOurUpdate set so this class's own callback skips the event.
            var states = _session.StateSync.GetStatesOfType(StateType.Movable);
            states.States[_session.Player.ID] = MakeState(currentTime, position, velocity);
            _isOurUpdate = true;
            states.InvokeUpdateEvent(_session.Player.ID);
            _isOurUpdate = false;
        }

        private ByteBuffer MakeState(float currentTime, UnityEngine.Vector2 position, UnityEngine.Vector2 velocity)
        {
            _flatbuilder.Clear();
            MovableState.StartMovableState(_flatbuilder);
            MovableState.AddAtTime(_flatbuilder, currentTime);
            MovableState.AddPosition(_flatbuilder, engineflats.Vector2.CreateVector2(_flatbuilder, position.x, position.y));
            MovableState.AddVelocity(_flatbuilder, engineflats.Vector2.CreateVector2(_flatbuilder, velocity.x, velocity.y));
            _flatbuilder.Finish(MovableState.EndMovableState(_flatbuilder).Value);
            return _flatbuilder.DataBuffer;
        }

    }
}
