/*
 * Marks that an update is in progress with one bool. It does no thread synchronisation; it only
 * makes a second Acquire or an unmatched Release throw InvalidOperationException. Because it is a
 * struct, it has to live in a field, as every copy keeps its own flag.
 */
using System;
using Object = System.Object;

namespace GalroLio.Utilities
{
    public struct UpdateMutex {
        private bool _isUpdating;

        public void Acquire() {
            EnsureFree();
            _isUpdating = true;
        }

        public void Release() {
            EnsureTaken();
            _isUpdating = false;
        }

        public void EnsureTaken() {
            if (!_isUpdating) {
                throw new InvalidOperationException(
                    "Cannot perform operation because lock is not taken. Acquire the update lock beforehand.");
            }
        }

        public void EnsureFree() {
            if (_isUpdating) {
                throw new InvalidOperationException(
                    "Cannot perform operation because the lock is already taken. Make sure to release it before " +
                    "reusing it.");
            }
        }
    }
}
