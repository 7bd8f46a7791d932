/*
 * A collection that reports changes to its registered observers. Observers hear about clears,
 * invalidation, and each value added or removed, always along with the collection involved.
 */
using System.Collections.Generic;

namespace GalroLio.Utilities
{
    public interface ICollectionObserver<T>
    {
        void OnCleared(IObservedCollection<T> collection);

        void OnInvalidated(IObservedCollection<T> collection);

        void OnAdded(IObservedCollection<T> collection, T value);

        void OnRemoved(IObservedCollection<T> collection, T value);
    }

    public interface IObservedCollection<T> : ICollection<T>
    {
        void AddObserver(ICollectionObserver<T> observer);

        void RemoveObserver(ICollectionObserver<T> observer);
    }
}
