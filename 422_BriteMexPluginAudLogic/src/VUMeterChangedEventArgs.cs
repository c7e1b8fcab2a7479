/*
 * Carries three dB readings for a VU meter event: channel one, channel two and the microphone.
 * Fields are readonly and set once in the constructor, so an instance cannot change after
 * creation.
 */
using System;
using System.Diagnostics;

namespace BriteMex.Plugin.Aud.Logic {
    [Serializable]
    public sealed class VUMeterChangedEventArgs : EventArgs {
        private readonly float _dBCh1;
        private readonly float _dBCh2;
        private readonly float _dBMic;

        [DebuggerStepThrough]
        public VUMeterChangedEventArgs(float dBCh1, float dBCh2, float dBMic) {
            _dBCh1 = dBCh1;
            _dBCh2 = dBCh2;
            _dBMic = dBMic;
        }

        public float dBCh1 {
            get {
                return _dBCh1;
            }
        }

        public float dBCh2 {
            get {
                return _dBCh2;
            }
        }

        public float dBMic {
            get {
                return _dBMic;
            }
        }
    }
}
