namespace IxbeVel.Pmm.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// The Pmm Measurement object
    /// contains the measured signal level and its curve
    /// </summary>
    [DataContract]
    public class Measurement : MeasurementBasics
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Measurement"/> class.
        /// </summary>
        /// <param name="curveId">CurveId to seperate multiple Measurements.</param>
        /// <param name="timeOfMeasurement">The time-stamp of the Measurement.</param>
        /// <param name="conditions">The conditions for this measurement.</param>
        /// <param name="comment">An optional comment.</param>
        /// <param name="curve">The CurvePoints of the measurement.</param>
        /// <param name="measuredSignalLevel">The measured signal level.</param>
        public Measurement(int curveId, DateTime? timeOfMeasurement, MeasurementConditions conditions, string comment, IEnumerable<MeasurementPoint> curve, double measuredSignalLevel = double.NaN)
            : base(curveId, timeOfMeasurement, conditions, comment)
        {
            // The sequence is stored as passed, with no copy and no null check; a lazy query is
            // enumerated again on every read of Curve.
            this.Curve = curve;
            // No range check is done; the value is kept exactly as given.
            this.MeasuredSignalLevel = measuredSignalLevel;
        }

        /// <summary>
        /// Gets the curve.
        /// </summary>
        /// <value>
        /// The curve.
        /// </value>
        [DataMember]
        public IEnumerable<MeasurementPoint> Curve { get; }

        /// <summary>
        /// Gets the measured signal level.
        /// </summary>
        /// <value>
        /// The measured signal level.
        /// </value>
        [DataMember]
        public double MeasuredSignalLevel { get; }
    }
}
