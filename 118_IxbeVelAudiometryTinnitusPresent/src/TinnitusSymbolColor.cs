namespace IxbeVel.Audiometry.TinnitusPresentation.Interface
{
    /// <summary>
    /// Defines the TinnitusSymbolColor enum
    /// </summary>
    public enum TinnitusSymbolColor
    { 
        /// <summary>
        /// The ear is at red, the color will be red.
        /// </summary>
        Red,

        /// <summary>
        /// The ear is at blue, the color will be blue.
        /// </summary>
        Blue,

        /// <summary>
        /// The observation is not valid or no ear is found.
        /// </summary>
        Black
    }
}
