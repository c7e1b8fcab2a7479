namespace IxbeVel.Pmm.Interface
{
    using System.Runtime.Serialization;

    /// <summary>
    /// data class (shared with adapter) PmmMeasurementConditions for Pmm measurements
    /// </summary>
    [DataContract]
    public class MeasurementConditions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementConditions"/> class.
        /// </summary>
        /// <param name="requestedSignalLevel">The requested signal level.</param>
        /// <param name="fittingMode">The fitting mode.</param>
        public MeasurementConditions(double requestedSignalLevel, FittingMode fittingMode)
        {
            // The level asked for by the fitting rule, kept apart from the measured level on
            // Measurement so both can be compared.
            this.RequestedSignalLevel = requestedSignalLevel;
            // FittingMode.Unknown, value 0, is also what an absent member deserializes to.
            this.FittingMode = fittingMode;
        }

        /// <summary>
        /// Gets the signal level requested by the fitting rule.
        /// </summary>
        /// <value>
        /// The RSL.
        /// </value>
        [DataMember]
        public double RequestedSignalLevel { get; }

        /// <summary>
        /// The fittingmode of the measurement.
        /// </summary>
        /// <value>
        /// The fitting mode.
        /// </value>
        [DataMember]
        public FittingMode FittingMode { get; }
    }
}
