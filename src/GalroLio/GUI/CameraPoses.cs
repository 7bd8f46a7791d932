using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The camera of an image generator and the place it draws from: back far enough for an object
    /// scaled to fit.
    /// </summary>
    public class CameraPoses : MonoBehaviour
    {
        [SerializeField] private Camera _camera;
        [SerializeField] private Transform _objectPose;

        public Camera Camera => _camera;

        public void TakeObjectPose()
        {
            TakePose(_objectPose);
        }

        private void TakePose(Transform pose)
        {
            _camera.transform.position = pose.position;
            _camera.transform.rotation = pose.rotation;
        }
    }
}
