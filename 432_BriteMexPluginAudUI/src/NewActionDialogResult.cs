namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The user's answer in the new action dialog that ConnectCommand shows before connecting.
    /// </summary>
    public enum NewActionDialogResult
    {
        /// <summary>The connect is cancelled.</summary>
        Cancel,
        /// <summary>The new action is based on the existing audiogram (from the device or the PC).</summary>
        UseExisting,
        /// <summary>The new action starts blank.</summary>
        UseBlank
    }
}
