/*
 * Moves an object along an authored timeline of waypoints that walk, wait, turn, show bubbles or
 * invoke events. UpdateWaypointMetaInformation goes through the list in order and gives each
 * waypoint its Meta start time, duration, start position and facing. It carries end positions and
 * angles forward to later waypoints and stores the total in WaypointsDuration. Update then
 * advances Progress and asks the current waypoint to Seek it. A false result moves on to the next
 * waypoint, wrapping to the first. Meta data must be rebuilt after Waypoints is edited.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace GalroLio.Dummy
{
    public class DummyMovement : MonoBehaviour
    {
        /// <summary>
        /// Falls back to a DummyAnimationPlayer on the same GameObject while none is assigned.
        /// </summary>
        public DummyAnimationPlayer AnimationPlayer
        {
            get
            {
                if (_dummyAnimationPlayer == null)
                {
                    _dummyAnimationPlayer = GetComponent<DummyAnimationPlayer>();
                }
                return _dummyAnimationPlayer;
            }
            set
            {
                _dummyAnimationPlayer = value;
            }
        }

        /// <summary>
        /// Its single element is the enum's zero value; with Loop on, the last waypoint of that
        /// type can supply the loop's start position.
        /// </summary>
        public static readonly WaypointType[] Starter = new WaypointType[1];
        /// <summary>
        /// Types that end at a new position. Position propagation stops after reaching one of
        /// these, and that waypoint still receives the start position.
        /// </summary>
        public static readonly WaypointType[] PositionSetters = new WaypointType[] { WaypointType.WalkTo, WaypointType.WalkRandom };
        /// <summary>
        /// Types that compute their own facing; rotation propagation stops just before one of
        /// these.
        /// </summary>
        public static readonly WaypointType[] RotationSetters = new WaypointType[] { WaypointType.WalkTo, WaypointType.LookAt, WaypointType.WalkRandom };

        public DummyBubbles BubbleCanvas;

        public bool Loop = true;
        public bool Playing = true;
        /// <summary>
        /// Current time on the waypoint timeline, in seconds.
        /// </summary>
        public float Progress = 0f;

        public List<Waypoint> Waypoints = new List<Waypoint>();

        private DummyAnimationPlayer _dummyAnimationPlayer;
        public float WaypointsDuration;
        public int CurrentWaypoint = 0;

        /// <summary>
        /// Stops the Animator from running by itself; SeekAnimation poses it explicitly with Play
        /// and Update(0).
        /// </summary>
        public void Start()
        {
            if (AnimationPlayer != null && AnimationPlayer.Animator != null)
            {
                AnimationPlayer.Animator.enabled = false;
            }
        }

        /// <summary>
        /// An empty list counts as a successful seek.
        /// </summary>
        public bool Seek(float seekTime)
        {
            if (Waypoints.Count == 0)
            {
                return true;
            }

            // A zero-length timeline would give NaN here, which no waypoint ever claims.
            if (WaypointsDuration > 0f)
            {
                seekTime.Mod(WaypointsDuration);
            }
            Progress = seekTime;

            // Picks the last waypoint whose start time is not after seekTime, so among equal start
            // times the later waypoint wins. Example: starts 0, 2, 2, 5 with seekTime 3 select
            // index 2; seekTime 6 falls through to the last index.
            int selectedWaypoint = Waypoints.Count - 1;
            for (int i = 0; i < Waypoints.Count; i++)
            {
                if (Waypoints[i].MetaStartTime > seekTime)
                {
                    selectedWaypoint = i - 1;
                    break;
                }
            }

            CurrentWaypoint = selectedWaypoint;
            return Waypoints[selectedWaypoint].Seek(seekTime, this);
        }

        /// <summary>
        /// Outside play mode the unscaled frame time is used. When Playing is off, Progress stays
        /// put but the current waypoint is still posed every frame.
        /// </summary>
        public void Update()
        {
            float deltaT;
            if (Playing)
            {
                if (Application.isPlaying)
                {
                    deltaT = Time.deltaTime;
                }
                else
                {
                    deltaT = Time.unscaledDeltaTime;
                }
                Progress += deltaT;
            }
            if (Waypoints.Count == 0)
            {
                return;
            }
            bool result;
            // Moves through the waypoints until one claims Progress. Zero-length ones (LookAt,
            // ShowBubble, CallFunction) claim only an exact start time, so they normally run their
            // Seek once while being passed. Past the end, the index wraps and Progress drops by
            // the total: with a duration of 10, a Progress of 10.3 continues at 0.3 from waypoint
            // 0.
            do
            {
                result = Waypoints[CurrentWaypoint].Seek(Progress, this);
                if (!result)
                {
                    CurrentWaypoint += 1;
                    if (CurrentWaypoint >= Waypoints.Count)
                    {
                        CurrentWaypoint -= Waypoints.Count;
                        Progress -= WaypointsDuration;
                        // With a zero or negative total, wrapping cannot move Progress back, so
                        // the loop stops here.
                        if (WaypointsDuration <= 0f)
                        {
                            break;
                        }
                    }
                }
            } while (!result);
        }

        /// <summary>
        /// Rebuilds every Meta field and WaypointsDuration from the authored data, then seeks to
        /// Progress again to apply them.
        /// </summary>
        public void UpdateWaypointMetaInformation()
        {
            Vector3 lastPosition = transform.position;
            // When looping, the first walk starts where the list ends. That is the last waypoint
            // of the Starter type or the final sub-waypoint of the last non-empty WalkRandom,
            // whichever comes later in the list; otherwise it is the object's own position.
            if (Loop)
            {
                for (int i = Waypoints.Count - 1; i >= 0; i--)
                {
                    if (Waypoints[i].Type == Starter[0])
                    {
                        lastPosition = Waypoints[i].Position;
                        break;
                    }
                    else if (Waypoints[i].Type == WaypointType.WalkRandom && Waypoints[i].SubWaypoints.Length > 0)
                    {
                        lastPosition = Waypoints[i].SubWaypoints.Last().Position;
                        break;
                    }
                }
            }
            float timeCounter = 0f;
            for (int i = 0; i < Waypoints.Count; i++)
            {
                switch (Waypoints[i].Type)
                {
                    case WaypointType.WalkTo:
                        // Only a WalkTo at index 0 gets its start position here; later waypoints
                        // receive theirs through propagation. Without Loop it starts at its own
                        // target, which makes a zero-length walk.
                        if (i == 0)
                        {
                            if (Loop)
                            {
                                Waypoints[i].MetaStartPosition = lastPosition;
                            }
                            else
                            {
                                Waypoints[i].MetaStartPosition = Waypoints[i].Position;
                            }
                        }
                        timeCounter = UpdateWalkToMeta(i, timeCounter);
                        break;
                    case WaypointType.WaitFor:
                        timeCounter = UpdateWaitForMeta(i, timeCounter);
                        break;
                    case WaypointType.LookAt:
                        timeCounter = UpdateLookAtMeta(i, timeCounter);
                        break;
                    case WaypointType.WalkRandom:
                        timeCounter = UpdateWalkRandomMeta(i, timeCounter);
                        break;
                    case WaypointType.ShowBubble:
                        timeCounter = UpdateShowBubbleMeta(i, timeCounter);
                        break;
                    case WaypointType.CallFunction:
                        timeCounter = UpdateCallFunctionMeta(i, timeCounter);
                        break;
                    default:
                        // An unknown waypoint type throws and ends the rebuild before
                        // WaypointsDuration is set.
                        throw new System.NotImplementedException();
                }
            }
            WaypointsDuration = timeCounter;
            Seek(Progress);
        }

        /// <summary>
        /// Duration is distance divided by Speed: from (0,0,0) to (6,0,8) at speed 2 it is 10/2 = 5
        /// s. Atan2(x, z) gives the yaw from +Z toward +X, which matches Unity's Y rotation, so a
        /// walk along +X faces 90 degrees. Returns the next start time.
        /// </summary>
        public float UpdateWalkToMeta(int index, float startTime)
        {
            Waypoint wp = Waypoints[index];
            wp.MetaDuration = Vector3.Distance(wp.MetaStartPosition, wp.Position) / wp.Speed;
            wp.MetaStartTime = startTime;
            Vector3 direction = wp.Position - wp.MetaStartPosition;
            wp.MetaAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;

            PropagatePositionUntilNextPositionSetter(index, wp.Position);
            PropagateRotationUntilNextRotationSetter(index, wp.MetaAngle);
            return startTime + wp.MetaDuration;
        }

        public float UpdateWaitForMeta(int index, float startTime)
        {
            Waypoint wp = Waypoints[index];
            // WaitFor is the only type whose length is authored directly.
            wp.MetaDuration = wp.Duration;
            wp.MetaStartTime = startTime;
            return startTime + wp.MetaDuration;
        }

        /// <summary>
        /// Turns at once toward Position from wherever the object stands. No time passes and the
        /// position carried forward is left alone.
        /// </summary>
        public float UpdateLookAtMeta(int index, float startTime)
        {
            Waypoint wp = Waypoints[index];
            wp.MetaDuration = 0f;
            wp.MetaStartTime = startTime;
            Vector3 direction = wp.Position - wp.MetaStartPosition;
            wp.MetaAngle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;

            PropagateRotationUntilNextRotationSetter(index, wp.MetaAngle);
            return startTime;
        }

        /// <summary>
        /// An instant event that takes no timeline time.
        /// </summary>
        public float UpdateShowBubbleMeta(int index, float startTime)
        {
            Waypoint wp = Waypoints[index];
            wp.MetaDuration = 0f;
            wp.MetaStartTime = startTime;
            return startTime;
        }

        public float UpdateCallFunctionMeta(int index, float startTime)
        {
            Waypoint wp = Waypoints[index];
            wp.MetaDuration = 0f;
            wp.MetaStartTime = startTime;
            return startTime;
        }

        /// <summary>
        /// Chains the sub-waypoints into legs starting at MetaStartPosition, each with its own
        /// absolute start time and a duration of leg length over Speed. Example: legs of 4 and 6 at
        /// speed 2 starting at time 3 begin at 3 and 5, and the waypoint lasts 5 s. With no
        /// sub-waypoints it lasts 0 s, faces 0 degrees and leaves the position unchanged.
        /// </summary>
        public float UpdateWalkRandomMeta(int index, float startTime)
        {
            Waypoint wp = Waypoints[index];
            wp.MetaStartTime = startTime;

            Vector3 lastPos = wp.MetaStartPosition;
            float metaDurationCounter = startTime;
            float angle = 0f;
            for (int i = 0; i < wp.SubWaypoints.Length; i++)
            {
                Vector3 direction = wp.SubWaypoints[i].Position - lastPos;
                angle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
                wp.SubWaypoints[i].MetaAngle = angle;

                wp.SubWaypoints[i].MetaStartPosition = lastPos;
                wp.SubWaypoints[i].MetaDuration = direction.magnitude / wp.Speed;
                wp.SubWaypoints[i].MetaStartTime = metaDurationCounter;
                metaDurationCounter += wp.SubWaypoints[i].MetaDuration;
                lastPos = wp.SubWaypoints[i].Position;
            }
            wp.MetaDuration = metaDurationCounter - startTime;
            wp.MetaAngle = angle;

            PropagatePositionUntilNextPositionSetter(index, lastPos);
            PropagateRotationUntilNextRotationSetter(index, wp.MetaAngle);
            return startTime + wp.MetaDuration;
        }

        /// <summary>
        /// Each following waypoint, up to and including the next position setter, starts from the
        /// given position.
        /// </summary>
        private void PropagatePositionUntilNextPositionSetter(int index, Vector3 position)
        {
            for (int i = index + 1; i < Waypoints.Count; i++)
            {
                Waypoints[i].MetaStartPosition = position;
                if (PositionSetters.Contains(Waypoints[i].Type))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Each following waypoint before the next rotation setter takes the given angle.
        /// </summary>
        private void PropagateRotationUntilNextRotationSetter(int index, float rotation)
        {
            for (int i = index + 1; i < Waypoints.Count; i++)
            {
                if (RotationSetters.Contains(Waypoints[i].Type))
                {
                    break;
                }
                Waypoints[i].MetaAngle = rotation;
            }
        }

        /// <summary>
        /// Authored settings plus the Meta fields that UpdateWaypointMetaInformation fills in.
        /// Which settings matter depends on Type; Duration, for example, is both a wait's length
        /// and a bubble's lifetime.
        /// </summary>
        [System.Serializable]
        public class Waypoint
        {
            [FormerlySerializedAs("type")]
            public WaypointType Type;
            public float Duration = 1f;

            public bool LoopAnimation = false;
            public string Animation = "idle";
            public float AnimationSpeed = 1f;

            public string Message = "Hello World";

            public Vector3 Position = new Vector3 { x = 7.5f, y = 0, z = -4.5f };
            public Vector3 Dimensions = new Vector3 { x = 4, y = 0, z = 4 };
            public float Speed = 2f;
            public SubWaypoint[] SubWaypoints = new SubWaypoint[0];
            public Sprite Icon;
            public DisplayType Display = DisplayType.Message;

            public UnityEvent FunctionEvent = new UnityEvent();

            public float MetaDuration;
            public Vector3 MetaStartPosition;
            public float MetaStartTime;
            public float MetaAngle;
            /// <summary>
            /// Index of the sub-waypoint where the next search starts, so forward playback usually
            /// finds the right leg at once.
            /// </summary>
            private int _lastUsedSubWaypoint;

            /// <summary>
            /// Each case poses the parent for this time even when it returns false.
            /// </summary>
            public bool Seek(float time, DummyMovement parent)
            {
                switch (Type)
                {
                    case WaypointType.WaitFor:
                        return SeekWaitFor(time, parent);
                    case WaypointType.WalkTo:
                        return SeekWalkTo(time, parent);
                    case WaypointType.LookAt:
                        return SeekLookAt(time, parent);
                    case WaypointType.ShowBubble:
                        return SeekShowBubble(time, parent);
                    case WaypointType.WalkRandom:
                        return SeekWalkRandom(time, parent);
                    case WaypointType.CallFunction:
                        return SeekCallFunction(time, parent);
                    default:
                        throw new System.NotImplementedException();
                }
            }

            /// <summary>
            /// MemberwiseClone is shallow, so the copy shares SubWaypoints, FunctionEvent and Icon
            /// with the original.
            /// </summary>
            public Waypoint Clone()
            {
                return (Waypoint)MemberwiseClone();
            }

            private bool SeekWaitFor(float time, DummyMovement parent)
            {
                SeekAnimation(time, parent);
                parent.transform.position = MetaStartPosition;
                parent.transform.eulerAngles = new Vector3(0f, MetaAngle, 0f);
                // The window is half-open, so its end time belongs to the next waypoint.
                return time >= MetaStartTime && time < MetaStartTime + MetaDuration;
            }

            private bool SeekWalkTo(float time, DummyMovement parent)
            {
                SeekAnimation(time, parent);
                // Vector3.Lerp clamps its fraction, so times outside the window pin the object to
                // the start or the target.
                parent.transform.position = Vector3.Lerp(MetaStartPosition, Position, (time - MetaStartTime) / MetaDuration);
                parent.transform.eulerAngles = new Vector3(0f, MetaAngle, 0f);
                return time >= MetaStartTime && time < MetaStartTime + MetaDuration;
            }
            private bool SeekLookAt(float time, DummyMovement parent)
            {
                parent.transform.position = MetaStartPosition;
                parent.transform.eulerAngles = new Vector3(0f, MetaAngle, 0f);
                // This is an exact float match, so the waypoint claims a time only at its precise
                // start.
                return (time == MetaStartTime);
            }
            private bool SeekCallFunction(float time, DummyMovement parent)
            {
                parent.transform.position = MetaStartPosition;
                parent.transform.eulerAngles = new Vector3(0f, MetaAngle, 0f);
                // The event fires on every call that reaches this waypoint, including calls that
                // return false.
                FunctionEvent.Invoke();
                return (time == MetaStartTime);
            }

            private bool SeekShowBubble(float time, DummyMovement parent)
            {
                parent.transform.position = MetaStartPosition;
                parent.transform.eulerAngles = new Vector3(0f, MetaAngle, 0f);
                
                // Instantiating the BubbleCanvas prefab runs its Awake, which registers it as
                // Instance before the switch below uses it.
                if(DummyBubbles.Instance == null)
                {
                    Instantiate(parent.BubbleCanvas);
                }

                switch (Display)
                {
                    case DisplayType.Message:
                        // Each call spawns a new bubble that lasts Duration seconds.
                        DummyBubbles.Instance.AddTextBubble(parent.transform, Message, Duration);
                        break;
                    case DisplayType.Icon:
                        DummyBubbles.Instance.AddIconBubble(parent.transform, Icon, Duration);
                        break;
                }

                return (time == MetaStartTime);
            }

            private bool SeekWalkRandom(float time, DummyMovement parent)
            {
                // With no legs nothing is posed; only the time window is reported.
                if (SubWaypoints.Length == 0)
                {
                    return time >= MetaStartTime && time < MetaStartTime + MetaDuration;
                }
                //find applicable subwaypoint
                _lastUsedSubWaypoint = _lastUsedSubWaypoint % SubWaypoints.Length;
                bool result;
                SubWaypoint subWaypoint;
                // Searches the legs in a cycle, starting from the cached index after the modulo
                // above keeps it in range. If a full cycle finds no match, subWaypoint is the last
                // leg tested, the one just before the start index, and the clamped Lerp below pins
                // the object to one of that leg's ends.
                int startWaypoint = _lastUsedSubWaypoint;
                do
                {
                    subWaypoint = SubWaypoints[_lastUsedSubWaypoint];
                    result = time >= subWaypoint.MetaStartTime && time < subWaypoint.MetaStartTime + subWaypoint.MetaDuration;
                    if (!result)
                    {
                        _lastUsedSubWaypoint++;
                        if (_lastUsedSubWaypoint >= SubWaypoints.Length)
                        {
                            _lastUsedSubWaypoint -= SubWaypoints.Length;
                        }
                    }
                } while (!result && _lastUsedSubWaypoint != startWaypoint);

                //seek animation
                SeekAnimation(time, parent);

                //move
                parent.transform.position = Vector3.Lerp(subWaypoint.MetaStartPosition, subWaypoint.Position, (time - subWaypoint.MetaStartTime) / subWaypoint.MetaDuration);
                parent.transform.eulerAngles = new Vector3(0f, subWaypoint.MetaAngle, 0f);
                return time >= MetaStartTime && time < MetaStartTime + MetaDuration;
            }

            /// <summary>
            /// Looping animations use timeline time so their cycle runs on across waypoints, while
            /// others restart at this waypoint's start. Animator.Play's third argument is
            /// normalized time, so a value of 1.5 at speed 1 means one and a half state lengths.
            /// Update(0) applies the pose at once because the Animator is disabled.
            /// </summary>
            private void SeekAnimation(float time, DummyMovement parent)
            {
                if (parent.AnimationPlayer != null && parent.AnimationPlayer.Animator != null)
                {
                    float animationTime = time;
                    if (!LoopAnimation)
                    {
                        animationTime = time - MetaStartTime;
                    }
                    animationTime *= AnimationSpeed;
                    parent.AnimationPlayer.Animator.Play(Animation, 0, animationTime);
                    parent.AnimationPlayer.Animator.Update(0f);
                }
            }


            /// <summary>
            /// Chooses whether ShowBubble shows the Message text or the Icon sprite.
            /// </summary>
            public enum DisplayType
            {
                Message,
                Icon
            }
        }

        /// <summary>
        /// One leg of a WalkRandom; only Position is authored, and UpdateWalkRandomMeta fills in
        /// the rest.
        /// </summary>
        [System.Serializable]
        public class SubWaypoint
        {
            public Vector3 Position;

            public Vector3 MetaStartPosition;
            public float MetaStartTime;
            public float MetaDuration;
            public float MetaAngle;
        }
    }
}
