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
        OccupiedByOffset,

        // Names the symbol offset (059) and the SISI view (430) use: one neighbour to the
        // right, or neighbours on both sides of the spot (codes from 22528 up)
        Right = 22528,
        RightLeft = 22529,

        // Names of the tone/DLI/SISI views' symbol shapes (430), each given from the
        // overlap counts of the spot: nothing else there (Free/None), symbols of other kinds
        // there (OccupiedByOther, the SISI view's Left), only more of its own kind (OccupiedBySame,
        // the SISI view's Right)
        Left = 28672,
        Free = Empty,
        None = Empty,
        OccupiedByOther = Left,
        OccupiedBySame = Right
    }
}
