namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Enumeration defines the Store Option, exposes the view with StoreOption 
    /// </summary>
    public enum StoreOption
    {
        /// <summary>
        /// Store the Test
        /// </summary>
        Store,

        /// <summary>
        /// Restore the Test
        /// </summary>
        Restore
    }

}
