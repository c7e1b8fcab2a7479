namespace IxbeVel.Pmm.Interface
{
    /// <summary>
    /// Interface of a single point of a Pmm measurement curve
    /// </summary>
    public interface IMeasurementPoint
    {
        /// <summary>
        /// Gets the frequency
        /// </summary>
        /// <value>
        /// The frequency
        /// </value>
        int Frequency { get; }

        /// <summary>
        /// Gets the input value
        /// </summary>
        /// <value>
        /// The input value
        /// </value>
        double Input { get; }

        /// <summary>
        /// Gets the output value
        /// </summary>
        /// <value>
        /// The output value
        /// </value>
        double Output { get; }
    }
}
