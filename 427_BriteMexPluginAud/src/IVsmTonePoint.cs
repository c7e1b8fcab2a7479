namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Common interface for tone points.
    /// </summary>
    /// <remarks>
    /// For independent level tone points, Frequency and Level is used to define the coordinate, while for
    /// hitzberger tone points Frequency serves as the value x and Level as y 
    /// </remarks>
    public interface IVsmTonePoint
    {
        /// <summary>
        /// The frequency of the persented audio signal in hertz (hz)
        /// </summary>
        int Frequency { get;}

        /// <summary>
        /// The level of the persented audio signal in dB
        /// </summary>
        int Level { get; }

        /// <summary>
        /// Determines if this tone point is deletable; independent level defined hitzberger tone points can sometimes be associated with a default value
        /// which shouldn't be overwritten
        /// </summary>
        bool Deletable { get;}

        /// <summary>
        /// Determines if this tone point can be visible; independent level defined hitzberger tone point can sometimes not have a definte value, e.g. a frequency
        /// but without a level, which doesn't fit within the chart.
        /// </summary>
        bool Visible { get;}
    }
}
