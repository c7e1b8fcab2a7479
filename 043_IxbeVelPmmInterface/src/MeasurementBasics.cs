namespace IxbeVel.Pmm.Interface
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// class MeasurementBasics containing members which are needed for every Pmm test measurement
    /// </summary>
    [DataContract]
    public class MeasurementBasics
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementBasics"/> class.
        /// </summary>
        /// <param name="curveId">The curve identifier.</param>
        /// <param name="timeOfMeasurement">The time of measurement.</param>
        /// <param name="conditions">The conditions.</param>
        /// <param name="comment">The comment.</param>
        public MeasurementBasics(int curveId, DateTime? timeOfMeasurement, MeasurementConditions conditions, string comment)
        {
            // CurveId tells apart several measurements in one test; nothing here enforces that it
            // is unique.
            this.CurveId = curveId;
            // Null means the measurement time is not known; the value is stored without any time
            // zone handling.
            this.TimeOfMeasurement = timeOfMeasurement;
            // Conditions may be null; readers of Conditions must allow for that.
            this.Conditions = conditions;
            // The comment is optional and may be null or empty.
            this.Comment = comment;
        }

        /// <summary>
        /// Gets the identifier of the curve.
        /// </summary>
        /// <value>
        /// The Curve identifier.
        /// </value>
        [DataMember]
        public int CurveId { get; }

        /// <summary>
        /// Gets the time of  curve measurement.
        /// </summary>
        /// <value>
        /// The time of measurement.
        /// </value>
        [DataMember]
        public DateTime? TimeOfMeasurement { get; }

        /// <summary>
        /// Gets the measurement conditions.
        /// </summary>
        /// <value>
        /// The Conditions.
        /// </value>
        [DataMember]
        public MeasurementConditions Conditions { get; }

        /// <summary>
        /// Gets the comment on measurement.
        /// </summary>
        /// <value>
        /// The comment
        /// </value>
        [DataMember]
        public string Comment { get; }
    }
}
