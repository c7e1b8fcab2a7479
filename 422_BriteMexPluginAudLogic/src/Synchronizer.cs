using System;
using System.Threading;

namespace BriteMex.Plugin.Aud.Logic {
    /// <summary>
    /// Brings device and timer callbacks onto the main (UI) thread. The first GetInstance call,
    /// made on the main thread when the plug-in starts, captures that thread and its
    /// synchronization context; Nullify forgets them (the plug-in is closed).
    /// </summary>
    public sealed class Synchronizer {
        private static readonly object _lock = new object();
        private static Synchronizer _instance;

        private readonly SynchronizationContext _context;
        private readonly int _mainThreadId;

        private Synchronizer() {
            _context = SynchronizationContext.Current ?? new SynchronizationContext();
            _mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>The synchronizer; caller names the calling site for tracing only.</summary>
        public static Synchronizer GetInstance(string caller = null) {
            lock (_lock) {
                if (_instance == null)
                    _instance = new Synchronizer();
                return _instance;
            }
        }

        public static Synchronizer Instance {
            get { return GetInstance(); }
        }

        public static void Nullify() {
            lock (_lock) {
                _instance = null;
            }
        }

        /// <summary>A thread exception reported from a device or timer thread, raised on the main thread.</summary>
        public event ThreadExceptionEventHandler ErrorReceived;

        public bool IsMainThread {
            get { return Thread.CurrentThread.ManagedThreadId == _mainThreadId; }
        }

        /// <summary>Runs the callback on the main thread: at once when called there, else posted to it.</summary>
        public void Synchronize(SendOrPostCallback callback) {
            if (IsMainThread)
                callback(null);
            else
                _context.Post(callback, null);
        }

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        public void Invoke(ThreadStart action) {
            if (IsMainThread)
                action();
            else
                _context.Send(state => action(), null);
        }

        /// <summary>Runs the callback on the main thread later, after the current work, also when called there.</summary>
        public void LazyCall(SendOrPostCallback callback) {
            _context.Post(callback, null);
        }

        public void OnErrorReceived(Exception exception) {
            Synchronize(state => {
                var handler = ErrorReceived;
                if (handler != null)
                    handler(this, new ThreadExceptionEventArgs(exception));
            });
        }
    }
}
