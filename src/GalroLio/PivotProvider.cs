using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Component helper to provide pivot points in arbitrary game objects.
    /// </summary>
    public class PivotProvider : MonoBehaviour
    {
        [SerializeField] private Transform _pivot;

        /// <summary>
        /// Returns the pivot Transform of this prefab.
        /// </summary>
        public Transform Pivot
        {
            get
            {
                // A missing pivot is logged, and the object's own transform is returned instead so
                // callers never get null.
                if (_pivot == null)
                {
                    Debug.LogError("PivotProvider: Pivot transform not set for object" + gameObject.name + "! Returning parent transform!");
                    return transform;
                }

                return _pivot;
            }
        }
    }
}
