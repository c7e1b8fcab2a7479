namespace IxbeVel.Pmm.Interface
{
    /// <summary>
    /// Interface of the conditions of a Pmm measurement
    /// </summary>
    public interface IMeasurementConditions
    {
        /// <summary>
        /// Gets the requested signal level.
        /// </summary>
        /// <value>
        /// The RSL.
        /// </value>
        double RequestedSignalLevel { get; }

        /// <summary>
        /// Gets the fitting mode of the measurement.
        /// </summary>
        /// <value>
        /// The fitting mode.
        /// </value>
        FittingMode FittingMode { get; }
    }
}
