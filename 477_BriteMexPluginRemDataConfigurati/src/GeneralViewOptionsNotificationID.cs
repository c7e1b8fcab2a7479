namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>ID of the general settings that changed.</summary>
    public enum GeneralViewOptionsNotificationID
    {
        /// <summary>Unspecified settings.</summary>
        Unspecified = 0,

        /// <summary>Visibility changed.</summary>
        VisibilityChanged = 1
    }
}
