/*
 * Creates values under a parent transform and takes them back on release.
 */
using UnityEngine;

namespace GalroLio.Utilities
{
    public interface ILifetimeManager<T>
    {
        T Instantiate(Transform parent);

        void Release(T value);
    }
}
