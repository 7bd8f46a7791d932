/*
 * Each LateUpdate the mouse ray is intersected with the ground plane at height zero and the object
 * moved to the hit, through GridTransformFollower snapping when one is attached or directly
 * otherwise; a miss moves it to the origin.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    public class CursorFollower : MonoBehaviour
    {
        Camera _cam;

        GridTransformFollower _grid;
        Plane _groundPlane;

        void Start ()
        {
            _cam = Camera.main;
            _grid = GetComponent<GridTransformFollower>();
            _groundPlane = new Plane(Vector3.up, Vector3.zero);
        }
	
        void LateUpdate ()
        {
            var pos = Vector3.zero;
            Ray ray = _cam.ScreenPointToRay (Input.mousePosition);
            if (_groundPlane.Raycast (ray, out float enter)) {
                pos = ray.GetPoint (enter);
            }
            if (_grid) {
                _grid.SetPosition (pos.x, pos.z);
            } else {
                transform.position = new Vector3(pos.x, 0, pos.z);
            }	
        }
    }
}
