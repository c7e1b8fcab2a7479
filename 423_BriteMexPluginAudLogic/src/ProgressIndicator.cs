using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// A class that provides indications of progess, for the Suite.
    /// </summary>
    public class ProgressIndicator : IProgressIndicator
    {
        /// <summary>
        /// Gets or sets the maximum value for CurrentProgress. Can be set, to enable using 
        /// a non-relative value.
        /// </summary>
        public double MaximumValue { get; set; }
        /// <summary>
        /// Gets or sets the amount of progress made. Can be set to track progress for 
        /// use where Maximum Value is not 100%.
        /// </summary>
        public double CurrentProgress { get; set; }
        /// <summary>
        /// Gets or sets a flag of whether any of the criteria being monitored have been violated.
        /// </summary>
        public bool IsCriteriaViolated { get; set; }
        /// <summary>
        /// Gets or sets the number of criteria checks that have been violated.
        /// </summary>
        public int NumberOfViolations { get; set; }
        /// <summary>
        /// Gets or sets a string that can enable the display of more detailed information
        /// to the user, on the reasons the progress is not at 100%.
        /// </summary>
        public string ToolTipText { get; set; }
    }
}
