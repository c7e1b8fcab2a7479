namespace IxbeVel.Pmm.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// ITest interface to set the base for a PMM test
    /// </summary>
    /// <typeparam name="TIMeasurements">The type of the measurements.</typeparam>
    public interface ITest<TIMeasurements> where TIMeasurements : class, IMeasurement
    {
        /// <summary>
        /// Gets the referenced audiogram data identifier.
        /// </summary>
        /// <value>
        /// The referenced audiogram data identifier.
        /// </value>
        DateTime? ReferencedAudiogramDataId { get; }

        /// <summary>
        /// Gets the measurements.
        /// </summary>
        /// <value>
        /// The measurements.
        /// </value>
        IEnumerable<TIMeasurements> Measurements { get; }
    }

    /// <summary>
    /// data class Test for Pmm gui measurements
    /// </summary>
    /// <typeparam name="TMeasurements">The type of the measurements.</typeparam>
    [DataContract]
    public class Test<TMeasurements> where TMeasurements : Measurement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Test{TMeasurements}"/> class.
        /// </summary>
        /// <param name="referencedAudiogramDataId">The audio gram reference.</param>
        /// <param name="measurements">The measurements.</param>
        public Test(DateTime? referencedAudiogramDataId, IEnumerable<TMeasurements> measurements)
        {
            // Null means no audiogram is referenced; the value is a timestamp used as an
            // identifier.
            this.ReferencedAudiogramDataId = referencedAudiogramDataId;
            // The measurements sequence is kept as passed, with no copy and no null check, so
            // later changes to a list passed in show through here.
            this.Measurements = measurements;
        }

        /// <summary>
        /// Gets the referenced audiogram data identifier.
        /// </summary>
        /// <value>
        /// The referenced audiogram data identifier.
        /// </value>
        [DataMember]
        public DateTime? ReferencedAudiogramDataId { get; }

        /// <summary>
        /// Gets the measurements.
        /// </summary>
        /// <value>
        /// The measurements.
        /// </value>
        [DataMember]
        public IEnumerable<TMeasurements> Measurements { get; }
    }
}
