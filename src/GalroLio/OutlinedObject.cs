/*
 * Marks a GameObject to be outlined in a chosen color and supplies its meshes and renderers to the
 * outline effect. Enabled instances add themselves to the static ActiveOutlinedObjects list and
 * remove themselves when disabled, and the outline renderer reads that list each frame. Awake
 * gathers the object's mesh filters and renderers and falls back to skinned renderers only when
 * there are no mesh filters. ExecuteInEditMode makes all of this run in the editor as well.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio
{
    [ExecuteInEditMode]
    public class OutlinedObject : MonoBehaviour
    {
        [SerializeField] private bool _alsoUseChildMeshes;
        public Color color = Color.magenta;

        public static List<OutlinedObject> ActiveOutlinedObjects = new List<OutlinedObject>();

        private MeshFilter[] _staticMeshFilter;
        private MeshRenderer[] _staticRenderer;
        private SkinnedMeshRenderer[] _skinnedRenderer;

        private Mesh[] _staticMeshes;
        private Mesh[] _skinnedMeshes;

        private void Awake()
        {
            // With the flag off, only this GameObject's own components are used. The skinned
            // fallback below always searches the children, and that search includes this object.
            if (_alsoUseChildMeshes)
            {
                _staticMeshFilter = this.GetComponentsInChildren<MeshFilter>();
                _staticRenderer = this.GetComponentsInChildren<MeshRenderer>();
            }
            else
            {
                _staticMeshFilter = this.GetComponents<MeshFilter>();
                _staticRenderer = this.GetComponents<MeshRenderer>();
            }

            if (_staticMeshFilter.Length == 0)
            {
                _skinnedRenderer = this.GetComponentsInChildren<SkinnedMeshRenderer>();
            }

            if (_skinnedRenderer == null && _staticRenderer == null)
            {
                Debug.LogWarning("Outlined Object " + this.gameObject.name + " has no mesh");
            }
        }

        public Mesh[] GetMesh()
        {
            if (_staticMeshFilter.Length > 0)
            {
                if (_staticMeshes == null)
                {
                    _staticMeshes = new Mesh[_staticMeshFilter.Length];
                }

                for (int i = 0; i < _staticMeshFilter.Length; i++)
                {
                    // Read again on every call and written into an array that is reused between
                    // calls.
                    _staticMeshes[i] = _staticMeshFilter[i].mesh;
                }

                return _staticMeshes;
            }
            else if (_skinnedRenderer.Length > 0)
            {
                if (_skinnedMeshes == null)
                {
                    _skinnedMeshes = new Mesh[_skinnedRenderer.Length];
                }

                for (int i = 0; i < _skinnedRenderer.Length; i++)
                {
                    // Each baked Mesh is created once and overwritten by BakeMesh on later calls,
                    // so the result always reflects the skinned renderers' current pose.
                    if (_skinnedMeshes[i] == null)
                    {
                        _skinnedMeshes[i] = new Mesh();
                    }
                    _skinnedRenderer[i].BakeMesh(_skinnedMeshes[i]);
                }

                return _skinnedMeshes;
            }

            return null;
        }

        public Renderer[] GetRenderer()
        {
            // Static renderers take precedence. A null result means there is nothing to draw, and
            // the outline renderer skips it.
            if (_staticRenderer.Length > 0)
            {
                return _staticRenderer;
            }
            else if (_skinnedRenderer.Length > 0)
            {
                return _skinnedRenderer;
            }

            return null;
        }

        private void OnEnable()
        {
            ActiveOutlinedObjects.Add(this);
        }

        private void OnDisable()
        {
            ActiveOutlinedObjects.Remove(this);
        }

        private void OnDestroy()
        {
            // Frees every mesh held in the cached arrays, including the baked meshes created in
            // GetMesh.
            if (_skinnedMeshes != null)
            {
                for (int i = 0; i < _skinnedMeshes.Length; i++)
                {
                    DestroyImmediate(_skinnedMeshes[i]);
                }
            }

            if (_staticMeshes != null)
            {
                for (int i = 0; i < _staticMeshes.Length; i++)
                {
                    DestroyImmediate(_staticMeshes[i]);
                }
            }
        }
    }
}
