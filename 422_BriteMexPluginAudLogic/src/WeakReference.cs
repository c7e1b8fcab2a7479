/*
 * Gives a typed wrapper over the non-generic System.WeakReference; each member forwards to the
 * wrapped instance, and Target casts the stored object to T.
 */
using System;
using System.Diagnostics;

namespace BriteMex.Plugin.Aud.Logic {
    [Serializable]
    public sealed class WeakReference<T> {
        private WeakReference weakRef;

        [DebuggerStepThrough]
        public WeakReference(T target) {
            weakRef = new WeakReference(target);
        }

        [DebuggerStepThrough]
        public WeakReference(object target, bool trackResurrection) {
            weakRef = new WeakReference(target, trackResurrection);
        }

        public bool IsAlive {
            [DebuggerStepThrough]
            get {
                return weakRef.IsAlive;
            }
        }

        public T Target {
            [DebuggerStepThrough]
            get {
                // A collected target reads as null for reference types and makes this cast throw
                // for value types; check the returned value rather than IsAlive, which can change
                // in between.
                return (T)weakRef.Target;
            }
            [DebuggerStepThrough]
            set {
                weakRef.Target = value;
            }
        }

        public bool TrackResurrection {
            [DebuggerStepThrough]
            get {
                return weakRef.TrackResurrection;
            }
        }
    }
}
