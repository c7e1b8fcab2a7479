namespace BriteMex.Plugin.Aud.Logic.RequiredMeasurements
{
    /// <summary>
    /// Described the Effective masking categorization of an aid
    /// </summary>
    internal class EffectiveMaskingState
    {
        /// <summary>
        /// Starts with both levels set to NaN, so a state that was never filled in can be told
        /// apart from one whose level is really 0; the three flags start false.
        /// </summary>
        public EffectiveMaskingState()
        {
            // NaN never compares equal, so check these values with double.IsNaN and not with ==.
            this.MinimumLevel = double.NaN;
            this.MaximumLevel = double.NaN;
        }

        /// <summary>
        /// Sets or gets Whether the aid is effective
        /// </summary>
        public bool IsEffective { get; set; }

        /// <summary>
        /// Sets or gets Whether the test level fill the criteria
        /// </summary>
        public bool MeetsMinimum { get; set; }

        /// <summary>
        /// Sets or gets Whether the test level is below the maximum level
        /// </summary>
        public bool MeetsMaximum { get; set; }

        /// <summary>
        /// Sets or gets the Used minimum level
        /// </summary>
        public double MinimumLevel { get; set; }

        /// <summary>
        /// Sets or gets the Used maximum Level
        /// </summary>
        public double MaximumLevel { get; set; }
    }
}
