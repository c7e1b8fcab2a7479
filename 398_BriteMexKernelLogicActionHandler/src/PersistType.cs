namespace BriteMex.Kernel.Logic.ActionHandler
{
    /// <summary>
    /// <para>Use this type to select which type of settings should be saved/loaded by
    /// PluginConfigurationPersistence or SettingsPersistence.</para>
    /// <para><see cref="BriteMex.Kernel.Logic.ActionHandler.PluginConfigurationPersistence"/></para>
    /// <para><see cref="BriteMex.Kernel.Logic.ActionHandler.FrameworkSettingsPersistence"/></para>
    /// <para><seealso cref="BriteMex.Kernel.Logic.ActionHandler.PersistType"/></para>
    /// </summary>
    public enum PersistType
    {
        /// <summary>
        /// Settings for user
        /// </summary>
        User,

        /// <summary>
        /// Settings used for creating a backup
        /// </summary>
        Backup,

        /// <summary>
        /// Saving to the host database (Noah).
        /// </summary>
        Noah,

        // The names the session file persister uses.
        Save = User,
        BackUp = Backup
    }

}
