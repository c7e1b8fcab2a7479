namespace IxbeVel.Pmm.Interface
{
    using System.Runtime.Serialization;

    /// <summary>
    /// data class (shared with adapter) PmmMeasurementPoint for Pmm test measurement
    /// containing the exact measurement coordinates from one measurement procedure
    /// </summary>
    [DataContract]
    public class MeasurementPoint
    {
        /// <summary>
        /// The frequency of a point the stored data leaves undefined.
        /// </summary>
        public const int UnknownValue = -32767;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementPoint"/> class for a Pmm measurement.
        /// </summary>
        /// <param name="frequency">the frequency.</param>
        /// <param name="input">the input value.</param>
        /// <param name="output">the output value.</param>
        public MeasurementPoint(int frequency, double input, double output)
        {
            // Frequency is a whole number here, while ScalePoint holds it as a double.
            this.Frequency = frequency;
            this.Input = input;
            // Input and Output are stored as given; no unit or range is checked.
            this.Output = output;
        }

        /// <summary>
        /// Gets the frequency
        /// </summary>
        /// <value>
        /// The frequency
        /// </value>
        [DataMember]
        public int Frequency { get; }

        /// <summary>
        /// Gets the input value
        /// </summary>
        /// <value>
        /// The input value
        /// </value>
        [DataMember]
        public double Input { get; }

        /// <summary>
        /// Gets the output value
        /// </summary>
        /// <value>
        /// The output value
        /// </value>
        [DataMember]
        public double Output { get; }
    }
}
