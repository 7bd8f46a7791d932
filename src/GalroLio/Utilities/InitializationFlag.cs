/*
 * Guards one-time initialization with a single bool. Set throws InvalidCastException if the flag
 * is already set, while Unset and EnsureInitialized throw InvalidOperationException if it is not
 * set. The flag also converts implicitly to bool. Because it is a struct, it must be kept in a
 * field and not copied, since each copy tracks its own state.
 */
using System;
using Object = System.Object;

namespace GalroLio.Utilities
{
    public struct InitializationFlag {
        public bool IsInitialized { get; private set; }

        public void Set() {
            EnsureUninitialized();
            IsInitialized = true;
        }

        public void Unset() {
            EnsureInitialized();
            IsInitialized = false;
        }

        public void EnsureInitialized() {
            if (!IsInitialized) {
                throw new InvalidOperationException(
                    "The class you are trying to use has not been properly initialized! Make sure to call Initialize before using it.");
            }
        }

        public void EnsureUninitialized() {
            if (IsInitialized) {
                throw new InvalidCastException(
                    "The class you are trying to use has already been initialized! Make sure to only call Initialize on it once.");
            }
        }

        public static implicit operator Boolean(InitializationFlag flag) {
            return flag.IsInitialized;
        }
    }
}
