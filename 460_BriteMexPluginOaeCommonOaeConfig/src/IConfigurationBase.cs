#region Using directives

using System;
using System.Collections.Generic;
using System.ServiceModel;
using BriteMex.Plugin.Oae.Common.Types;

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Service contract for reading and changing configuration properties.
    /// </summary>
    [ServiceContract]
    public interface IConfigurationBase : IDisposable
    {
        /// <summary>
        /// Gets the property with the given configuration id and index.
        /// </summary>
        [OperationContract]
        ConfigPropertyInfo GetProperty(ConfigurationId configurationId, int index);

        /// <summary>
        /// Sets a changed property.
        /// </summary>
        [OperationContract]
        Status SetProperty(ConfigPropertyInfo changedProperty);

        /// <summary>
        /// Sets a list of changed properties.
        /// </summary>
        [OperationContract]
        List<ConfigPropertyInfo> SetPropertyList(List<ConfigPropertyInfo> changedProperties);

        /// <summary>
        /// Occurs when a list of configuration properties has changed.
        /// </summary>
        event EventHandler<EventArgs<List<ConfigPropertyInfo>>> ConfigurationPropertyListChanged;

        /// <summary>
        /// Sends the configuration property list changed notification.
        /// </summary>
        void SendConfigurationPropertyListChanged(List<ConfigPropertyInfo> configPropertyInfoList);
    }
}
