using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The camera of an image generator and the places it draws from: close on a character's face
    /// for a portrait, or further back for an object scaled to fit.
    /// </summary>
    public class CameraPoses : MonoBehaviour
    {
        [SerializeField] private Camera _camera;
        [SerializeField] private Transform _portraitPose;
        [SerializeField] private Transform _objectPose;

        public Camera Camera => _camera;

        public void TakePortraitPose()
        {
            TakePose(_portraitPose);
        }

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
