using System;
using System.ServiceModel;

using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Logic.Configuration
{
    /// <summary>
    /// The OAE configuration as the screens reach it: the properties of IConfigurationBase and the
    /// notice of one changed property.
    /// </summary>
    [ServiceContract]
    public interface IConfiguration : IConfigurationBase
    {
        event EventHandler<EventArgs<ConfigPropertyInfo>> ConfigurationPropertyChanged;

        void SendConfigurationPropertyChanged(ConfigPropertyInfo configProperyInfo);
    }
}
