namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;

    using BriteMex.Plugin.Rem.DataTypes;

    /// <summary>
    /// Interface defining the parts of the configuration that are used by the plotting code
    /// </summary>
    public interface IPluginConfiguration : IBaseOptions, ICloneable
    {
        /// <summary>Occurs when one of RemTestTabs settings changed.</summary>
        event EventHandler<EventArgs<ConfigNotificationID>> IdentifiedOptionChanged;

        /// <summary>
        /// Gets the Graph switches.
        /// </summary>
        /// <value>The GraphSwithes.</value>
        IRemTestTabs RemTestTabs { get; }
    }
}
