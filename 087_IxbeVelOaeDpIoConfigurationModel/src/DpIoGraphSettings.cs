using IxbeVel.Oae.DpIoConfigurationModel.Interface;
using System.Windows;

namespace IxbeVel.Oae.DpIoConfigurationModel
{
    /// <summary>
    /// Holds the scale limits of the DP-I/O graph.
    /// </summary>
    public class DpIoGraphSettings : IDpIoGraphSettings
    {
        /// <summary>
        /// Gets the output scale maximum.
        /// </summary>
        /// <value>
        /// The output scale maximum.
        /// </value>
        public double OutputScaleMaximum { get; private set; }

        /// <summary>
        /// Gets the output scale minimum.
        /// </summary>
        /// <value>
        /// The output scale minimum.
        /// </value>
        public double OutputScaleMinimum { get; private set; }

        /// <summary>
        /// Gets the input scale maximum.
        /// </summary>
        /// <value>
        /// The input scale maximum.
        /// </value>
        public double InputScaleMaximum { get; private set; }

        /// <summary>
        /// Gets the input scale minimum.
        /// </summary>
        /// <value>
        /// The input scale minimum.
        /// </value>
        public double InputScaleMinimum { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DpIoGraphSettings"/> class.
        /// </summary>
        /// <param name="outputScaleMax">The output scale maximum.</param>
        /// <param name="outputScaleMin">The output scale minimum.</param>
        /// <param name="inputScaleMax">The input scale maximum.</param>
        /// <param name="inputScaleMin">The input scale minimum.</param>
        public DpIoGraphSettings(double outputScaleMax,
                                 double outputScaleMin,
                                 double inputScaleMax,
                                 double inputScaleMin)
        {
            // Values are stored exactly as given, with no check that each maximum exceeds its
            // minimum or that the limits are finite; callers must supply a usable range.
            OutputScaleMaximum = outputScaleMax;
            // Swapped or equal limits are kept as they are, and any fault appears only when the
            // graph is scaled.
            OutputScaleMinimum = outputScaleMin;
            // The input and output axes are independent; nothing ties the input range to the
            // output range.
            InputScaleMaximum = inputScaleMax;
            // Setters are private, so the limits are fixed after construction, and changing the
            // scale means creating a new instance.
            InputScaleMinimum = inputScaleMin;
        }
    }
}
