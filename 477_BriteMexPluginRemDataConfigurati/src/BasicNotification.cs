namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// Notification of options that report no specific item (the persisted configuration, the
    /// view ranges).
    /// </summary>
    public enum BasicNotification
    {
        /// <summary>Unspecified settings.</summary>
        Unspecified = 0,

        /// <summary>Raised only when a value really changed.</summary>
        OnlyWithValueChange00 = 1
    }
}
