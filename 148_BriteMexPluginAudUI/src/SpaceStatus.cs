namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The status of the space
    /// </summary>
    public enum SpaceStatus
    {
        /// <summary>
        /// The space is empty
        /// </summary>
        Empty,

        /// <summary>
        /// The space is occupied by an item that is not offset vertically
        /// </summary>
        OccupiedByNotOffset,

        /// <summary>
        /// The space is occupied by an item that is offset vertically
        /// </summary>
        OccupiedByOffset
    }
}
