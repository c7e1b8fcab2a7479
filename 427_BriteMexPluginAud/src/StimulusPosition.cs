namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Enumeration defines the view Stimulus Position
    /// </summary>
    public enum StimulusPosition
    {
        /// <summary>
        /// View Stimulus Position Follow With Wave Graph
        /// </summary>
        FollowGraphsAndTables,

        /// <summary>
        /// View Stimulus Position Fix To Left
        /// </summary>
        FixToLeft,

        /// <summary>
        /// View Stimulus Position Fix To Right
        /// </summary>
        FixToRight,
        // names the configuration defaults use
        RightUpperArm = FollowGraphsAndTables,
        // names the configuration uses
        Audiometer = FollowGraphsAndTables, Configuration = FixToLeft, Reverse = FixToRight,
        // names 423 uses (other version)
        Normal = 12288, Tonotopical = 12289,
        // names 433's flipping-of-controls dialog uses
        Follow = FollowGraphsAndTables, FixedToLeft = FixToLeft, FixedToRight = FixToRight
    }
}
