namespace GalroLio
{
	using UnityEngine;

	public class MousePositionTracker
	{
		public MousePosition Current;

		private readonly Camera _camera;
		private readonly Plane _worldPlane;

		public MousePositionTracker(Camera camera)
		{
			_camera = camera;
			// The ground is the y = 0 plane facing up. World stores the hit point's x and z.
			_worldPlane = new Plane(Vector3.up, Vector3.zero);
		}

		public void DoUpdate()
		{
			UpdateWorldPosition();
		}

		private void UpdateWorldPosition()
		{
			// project a ray on the world from the camera, through the mouse position
			var ray = _camera.ScreenPointToRay(Input.mousePosition);

			// get where it intersects with the world plane
			if (!_worldPlane.Raycast(ray, out var projectAlongRayTillHitsPlaneAt))
			{
				// Plane.Raycast returns false when the ray is parallel to the plane or points away
				// from it. This throws on the first such frame.
				throw new System.Exception("The mouse input system is written under the assumption that the camera is never parallel to the ground.");
			}

			// write the result
			{
				var temp = ray.GetPoint(projectAlongRayTillHitsPlaneAt);
				Current.World = new Vector2(temp.x, temp.z);
				Current.Screen = Input.mousePosition;
			}
		}
	}

	public struct MousePosition
	{
		public Vector2 World;
		public Vector2 Screen;

		/// <summary>
		/// Flooring keeps negative cells correct. World (-0.3, 2.7) gives tile (-1, 2), where
		/// truncation would give (0, 2).
		/// </summary>
		public Coordinate2 Tile => new Coordinate2(Mathf.FloorToInt(World.x), Mathf.FloorToInt(World.y));
	}
}
