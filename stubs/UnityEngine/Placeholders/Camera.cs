// Stand-in for Unity's Camera: a perspective projection from the camera's transform; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Field of view and near plane are fixed at 60 degrees and 0.3, Unity's defaults, whereas
        /// Unity's camera lets both be set.
        /// </summary>
        private const float FieldOfView = 60f;
        private const float NearClipPlane = 0.3f;

        private static readonly List<Camera> Cameras = new List<Camera>();

        public Camera()
        {
            Cameras.Add(this);
        }

        // The first enabled camera tagged MainCamera, as in Unity.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in LiveCameras())
                {
                    if (camera.isActiveAndEnabled && camera.gameObject.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> enabled = new List<Camera>();
                foreach (Camera camera in LiveCameras())
                {
                    if (camera.isActiveAndEnabled)
                    {
                        enabled.Add(camera);
                    }
                }
                return enabled.ToArray();
            }
        }

        public RenderTexture targetTexture { get; set; }

        // Renders the camera's view into its target now; nothing is drawn.
        public void Render()
        {
        }

        // Like Unity's, this also moves this camera onto the other one.
        public void CopyFrom(Camera other)
        {
            targetTexture = other.targetTexture;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        // The ray starts on the near plane and goes through the screen point.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float halfHeight = (float)Math.Tan(FieldOfView * 0.5f * Math.PI / 180.0);
            float halfWidth = halfHeight * PixelWidth / PixelHeight;
            Vector3 local = new Vector3(
                (2f * pos.x / PixelWidth - 1f) * halfWidth,
                (2f * pos.y / PixelHeight - 1f) * halfHeight,
                1f);
            Vector3 direction = Rotate(transform.rotation, local);
            Vector3 position = transform.position;
            Vector3 origin = new Vector3(
                position.x + direction.x * NearClipPlane,
                position.y + direction.y * NearClipPlane,
                position.z + direction.z * NearClipPlane);
            return new Ray(origin, direction);
        }

        // Pixels from the lower left corner; z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion rotation = transform.rotation;
            Quaternion inverse = new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
            Vector3 cameraPosition = transform.position;
            Vector3 local = Rotate(inverse, new Vector3(
                position.x - cameraPosition.x,
                position.y - cameraPosition.y,
                position.z - cameraPosition.z));
            float halfHeight = (float)Math.Tan(FieldOfView * 0.5f * Math.PI / 180.0);
            float halfWidth = halfHeight * PixelWidth / PixelHeight;
            return new Vector3(
                (local.x / (local.z * halfWidth) + 1f) * 0.5f * PixelWidth,
                (local.y / (local.z * halfHeight) + 1f) * 0.5f * PixelHeight,
                local.z);
        }

        private float PixelWidth => targetTexture != null ? targetTexture.width : Screen.width;

        private float PixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        private static List<Camera> LiveCameras()
        {
            Cameras.RemoveAll(camera => camera == null);
            return Cameras;
        }

        private static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            float x2 = q.x * 2f;
            float y2 = q.y * 2f;
            float z2 = q.z * 2f;
            float xx = q.x * x2;
            float yy = q.y * y2;
            float zz = q.z * z2;
            float xy = q.x * y2;
            float xz = q.x * z2;
            float yz = q.y * z2;
            float wx = q.w * x2;
            float wy = q.w * y2;
            float wz = q.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
        }
    }
}
