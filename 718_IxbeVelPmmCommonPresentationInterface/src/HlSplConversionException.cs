using System;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// Thrown when a curve cannot be converted for the graph's scale (usually missing fitting
    /// details); the graphs show its message instead of the curve.
    /// </summary>
    public class HlSplConversionException : Exception
    {
        public HlSplConversionException(Scale scale)
            : base("The curve could not be converted to the " + scale + " scale.")
        {
            Scale = scale;
        }

        public Scale Scale { get; private set; }
    }
}
