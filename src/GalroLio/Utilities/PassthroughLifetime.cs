using UnityEngine;

namespace GalroLio.Utilities
{
    /// <summary>
    /// Passes instantiation and release on to an inner manager, calling a handler on each instance
    /// it creates and, if given, on each instance before it is released.
    /// </summary>
    public class PassthroughLifetime<T> : ILifetimeManager<T> where T : MonoBehaviour
    {
        public delegate void InstantiateHandler(T instance);

        public delegate void ReleaseHandler(T instance);

        private readonly ILifetimeManager<T> _inner;
        private readonly InstantiateHandler _onInstantiated;
        private readonly ReleaseHandler _onRelease;

        public PassthroughLifetime(ILifetimeManager<T> inner, InstantiateHandler onInstantiated, ReleaseHandler onRelease)
        {
            _inner = inner;
            _onInstantiated = onInstantiated;
            _onRelease = onRelease;
        }

        T ILifetimeManager<T>.Instantiate(Transform parent)
        {
            var instance = _inner.Instantiate(parent);
            _onInstantiated?.Invoke(instance);
            return instance;
        }

        void ILifetimeManager<T>.Release(T value)
        {
            _onRelease?.Invoke(value);
            _inner.Release(value);
        }
    }
}
