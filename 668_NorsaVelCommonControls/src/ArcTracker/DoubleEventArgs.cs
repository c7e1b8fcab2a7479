using System;

namespace NorsaVel.CommonControls.ArcTracker
{
    /// <summary>
    /// The value an arc tracker reports when it is turned (a level change, in steps or dB).
    /// </summary>
    public class DoubleEventArgs : EventArgs
    {
        public DoubleEventArgs(double value)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }
}
