namespace BriteMex.Plugin.Aud
{
    /// <summary>General status</summary>
    public enum Status
    {
        /// <summary>Unknown</summary>
        Unknown,

        /// <summary>OK</summary>
        OK,

        /// <summary>Warning</summary>
        Warning,

        /// <summary>Error</summary>
        Error
    }
}
