/*
 * Keeps an object centered on an integer grid cell in the XZ plane and raises PositionChanged when
 * it moves. Positions come either from SetPosition calls or from a follow transform that DoUpdate
 * samples on each call.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace GalroLio.GUI
{
    public class GridTransformFollower : MonoBehaviour
    {
        [SerializeField]
        bool _animatePositionChange;
        Transform _followTransform;
        public short X { get; private set; }

        public short Y { get; private set; }

        public event Action PositionChanged;

        public Coordinate2 GridPosition
        {
            get { return new Coordinate2 { X = X, Y = Y }; }
        }

        public Vector2 Center
        {
            get { return new Vector2(X + 0.5f, Y + 0.5f); }
        }

		public void DoUpdate()
		{
            if(_followTransform != null)
			{
				SetPosition(_followTransform.position.x, _followTransform.position.z);
			}
		}

        public void SetFollowTransform(Transform tr)
        {
            _followTransform = tr;
            if (_followTransform != null)
            {
                SetPosition(tr.position.x, tr.position.z);
            }
            else
            {
                // Clearing the follow transform stops any move tween still running.
                transform.DOKill();
            }
        }

        public void SetPosition(float x, float y)
        {
            // Coordinates are floored, so (3.7, -0.2) gives cell (3, -1) and world position (3.5,
            // 0, -0.5); staying in the same cell changes nothing and raises no event.
            int tempX = Mathf.FloorToInt(x);
            int tempY = Mathf.FloorToInt(y);
            if (tempX != X || tempY != Y)
            {
                X = (short)tempX;
                Y = (short)tempY;
                if (_animatePositionChange)
                {
                    transform.DOMove(new Vector3(X + 0.5f, 0, Y + 0.5f), 0.1f);
                }
                else
                {
                    transform.position = new Vector3(X + 0.5f, 0, Y + 0.5f);
                }
                PositionChanged?.Invoke();
            }
        }

        public void SetPositionImmediate(short x, short y)
        {
            // Moves without a tween and raises PositionChanged every time, even for the same cell.
            transform.position = new Vector3(x + 0.5f, 0, y + 0.5f);
            PositionChanged?.Invoke();
        }
    }
}
