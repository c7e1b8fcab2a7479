namespace IxbeVel.Pmm.Interface.Hl2Spl
{
    using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

    /// <summary>
    /// Point of Scale implements <see cref="IPoint"/>
    /// </summary>
    public class ScalePoint : IPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScalePoint"/> class.
        /// </summary>
        /// <param name="frequency">The frequency.</param>
        /// <param name="level">The level.</param>
        public ScalePoint(double frequency, double level)
        {
            // Frequency and Level stay settable after construction, so a point shared between
            // curves changes in all of them.
            Frequency = frequency;
            Level = level;
        }

        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        /// <value>
        /// The frequency.
        /// </value>
        public double Frequency
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        /// <value>
        /// The level.
        /// </value>
        public double Level
        {
            get;
            set;
        }
    }
}
