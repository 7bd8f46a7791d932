/*
 * Holds a reference that can be cut off. The constructor rejects null, Invalidate clears the
 * reference, and Value throws InvalidOperationException once it is cleared.
 */
using System;

namespace GalroLio.Utilities {
    public struct UpdaterReference<T> where T : class {
        /// <summary>
        /// A default value skips the constructor, so it starts out invalid. Invalidating one copy
        /// leaves the other copies valid.
        /// </summary>
        private T _reference;

        public UpdaterReference(T reference) {
            if (reference == null) {
                throw new ArgumentNullException("reference");
            }

            _reference = reference;
        }

        public bool IsValid {
            get { return _reference != null; }
        }

        public T Value {
            get {
                EnsureValid();
                return _reference;
            }
        }

        public void Invalidate() {
            _reference = null;
        }

        public void EnsureValid() {
            if (!IsValid) {
                throw new InvalidOperationException(
                    "You are trying to use a reference after it has been invalidated by FinishUpdate. " +
                    "Acquire a new updater.");
            }
        }
    }
}
