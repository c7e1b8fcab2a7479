namespace IxbeVel.Pmm.Interface
{
    using System;

    /// <summary>
    /// Interface of the members which are needed for every Pmm test measurement
    /// </summary>
    public interface IMeasurementBasics
    {
        /// <summary>
        /// Gets the identifier of the curve.
        /// </summary>
        /// <value>
        /// The Curve identifier.
        /// </value>
        int CurveId { get; }

        /// <summary>
        /// Gets the time of curve measurement.
        /// </summary>
        /// <value>
        /// The time of measurement.
        /// </value>
        DateTime? TimeOfMeasurement { get; }

        /// <summary>
        /// Gets the measurement conditions.
        /// </summary>
        /// <value>
        /// The Conditions.
        /// </value>
        IMeasurementConditions Conditions { get; }

        /// <summary>
        /// Gets the comment on measurement.
        /// </summary>
        /// <value>
        /// The comment
        /// </value>
        string Comment { get; }
    }
}
