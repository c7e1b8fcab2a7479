/*
 * Wraps a Windows Forms timer that raises the given tick handler every 100 ms, on the UI thread,
 * between Start and Stop.
 */
using System;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud {
    internal sealed class KeyUpDownTimer {
        private Timer _interrupterKeysTimer;
        private EventHandler _tickHandler;

        internal KeyUpDownTimer(EventHandler tickHandler) {
            _interrupterKeysTimer = new Timer { Interval = 100 };
            _tickHandler = tickHandler;
            _interrupterKeysTimer.Tick += _tickHandler;
        }

        internal void Start() {
            _interrupterKeysTimer.Start();
        }

        internal void Stop() {
            _interrupterKeysTimer.Stop();
        }

        /// <summary>
        /// Unsubscribes the handler and drops both references, so calling Start or Stop afterwards
        /// throws NullReferenceException.
        /// </summary>
        internal void Dispose() {
            if (_interrupterKeysTimer != null && _tickHandler != null) {
                _interrupterKeysTimer.Tick -= _tickHandler;
            }

            _interrupterKeysTimer = null;
            _tickHandler = null;
        }
    }
}
