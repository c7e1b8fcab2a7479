namespace IxbeVel.Pmm.Interface
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface of a Pmm measurement with its curve and measured signal level
    /// </summary>
    public interface IMeasurement : IMeasurementBasics
    {
        /// <summary>
        /// Gets the curve.
        /// </summary>
        /// <value>
        /// The curve.
        /// </value>
        IEnumerable<IMeasurementPoint> Curve { get; }

        /// <summary>
        /// Gets the measured signal level.
        /// </summary>
        /// <value>
        /// The measured signal level.
        /// </value>
        double MeasuredSignalLevel { get; }
    }
}
