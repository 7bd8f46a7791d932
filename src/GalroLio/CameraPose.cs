using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// A position in the world the camera can be.
    /// </summary>
    [System.Serializable]
    public class CameraPose
    {
        /// <summary>
        /// Name used to refer to this pose.
        /// </summary>
        public string Name;

        /// <summary> Position of the camera relative to the world scene. </summary>
        public Vector3 Position;
        
        /// <summary> Rotation of the camera. </summary>
        public Quaternion Rotation;
    }
}
