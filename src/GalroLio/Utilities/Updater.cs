/*
 * Pairs a value with an UpdateMutex so that updates on it are bracketed. StartUpdate takes the
 * mutex, each EndUpdate overload runs an optional callback and then releases it, and AbortUpdate
 * releases it without any callback.
 */
namespace GalroLio.Utilities {
    public struct Updater<T> where T : class {
        private UpdateMutex _mutex;
        private readonly T _value;

        public Updater(T value) {
            _value = value;
            _mutex = new UpdateMutex();
        }

        public void StartUpdate() {
            _mutex.Acquire();
        }

        /// <summary>
        /// The callback runs while the mutex is still taken, so EnsureUpdating passes inside it. If
        /// the callback throws, the release is skipped and the mutex stays taken.
        /// </summary>
        public void EndUpdate(ref UpdateCallback<T> callback) {
            if (callback != null) {
                callback(_value);
            }

            EndUpdate();
        }

        public void EndUpdate(UpdateCallback<T> callback) {
            if (callback != null) {
                callback(_value);
            }

            EndUpdate();
        }

        public void EndUpdate(ref UpdateCallback callback) {
            if (callback != null) {
                callback();
            }

            EndUpdate();
        }

        public void EndUpdate(UpdateCallback callback) {
            if (callback != null) {
                callback();
            }

            EndUpdate();
        }

        public void EndUpdate() {
            _mutex.Release();
        }

        public void AbortUpdate() {
            _mutex.Release();
        }

        public void EnsureUpdating() {
            _mutex.EnsureTaken();
        }

        public void EnsureNotUpdating() {
            _mutex.EnsureFree();
        }
    }
}
