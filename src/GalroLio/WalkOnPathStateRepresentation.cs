/*
 * Moves one object along a synchronized path. UpdateState stores the path points, start time and
 * walk speed. DoUpdate asks CarrotHelper for the position and velocity at a given time, sets the
 * world position and passes the velocity to any ActivityRepresentation or PetStateRepresentation
 * on the same object.
 */
using engineflats;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

namespace GalroLio
{
    public class WalkOnPathStateRepresentation : MonoBehaviour
    {
        private float _lastUpdateTime;

        Vector2[] _path;
        float _startTime;
        float _walkspeed;

        ActivityRepresentation _activityRep;
        PetStateRepresentation _petRep;

        /// <summary>
        /// Update current path state using new state information
        /// </summary>
        public void UpdateState(Vector2[] path, float startTime, float walkspeed)
        {
            _path = path;
            _startTime = startTime;
            _walkspeed = walkspeed;

            // The sibling components are looked up again on every state update, so one added after
            // an earlier update is picked up by the next; null means that component is absent.
            _activityRep = GetComponent<ActivityRepresentation>();
            _petRep = GetComponent<PetStateRepresentation>();
        }

        public void UpdateState(WalkOnPathState state)
        {
            // Copies the FlatBuffer path into a new array of Vector2 values, one per path node.
            Vector2[] path = new Vector2[state.PathLength];
            for (int i = 0; i < state.PathLength; i++)
            {
                var vector = state.Path(i);
                path[i] = new Vector2(vector.Value.X, vector.Value.Y);
            }
            UpdateState(path, state.StartTime, state.Walkspeed);
        }

        public Vector2 PositionAtTime(float time)
        {
            return CarrotHelper.CalculateCurrentPosVel(_path, _startTime, _walkspeed, time).Position;
        }

        public void DoUpdate(float localAbsoluteTime)
        {
            var locationAndVelocity = CarrotHelper.CalculateCurrentPosVel(_path, _startTime, _walkspeed, localAbsoluteTime);
            transform.position = locationAndVelocity.Position.XZ();
            if(_activityRep != null)
            {
                _activityRep.UpdateVelocityState(locationAndVelocity.Velocity.x, locationAndVelocity.Velocity.y);
            }
            if (_petRep != null)
            {
                _petRep.UpdateVelocityState(locationAndVelocity.Velocity.x, locationAndVelocity.Velocity.y);
            }

            // Helpers for debugging:
            if (locationAndVelocity.Velocity.x != 0 || locationAndVelocity.Velocity.y != 0)
            {
                // Draws the path segments in blue, slightly above the ground, only while the
                // object is moving.
                for (int i = 1; i < _path.Length; i++)
                {
                    Debug.DrawLine(_path[i - 1].XZ() + Vector3.up * 0.1f, _path[i].XZ() + Vector3.up * 0.1f, Color.blue);
                }
            }
        }
    }
}
