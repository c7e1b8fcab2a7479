using System;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// Names the curve a reflex graph's request (delete, swap ear, threshold, NR) is about, by the
    /// tag the graph was given for it.
    /// </summary>
    public class ReflexCurveArgs : EventArgs
    {
        public object CurveTag { get; private set; }

        public ReflexCurveArgs(object curveTag)
        {
            CurveTag = curveTag;
        }
    }
}
