namespace BriteMex.Plugin.Vsm.VsmTypes
{
    /// <summary>
    /// Identifiers of the object-changed notifications the VSM service sends.
    /// </summary>
    public enum NotificationIdentifier
    {
        /// <summary>The selected device or the list of known devices changed: told to the REM plug-in (module 9654), which shares the devices.</summary>
        SelectedDevice = 9654
    }
}
