using System;

namespace BriteMex.Drivers
{
    /// <summary>
    /// VU meter levels in dB of the two channels and the microphone; -500 stands for no signal.
    /// </summary>
    public class VuDataEventArgs : EventArgs
    {
        public VuDataEventArgs(float vuCh1, float vuCh2, float vuMic)
        {
            VuCh1 = vuCh1;
            VuCh2 = vuCh2;
            VuMic = vuMic;
        }

        public float VuCh1 { get; private set; }

        public float VuCh2 { get; private set; }

        public float VuMic { get; private set; }
    }
}
