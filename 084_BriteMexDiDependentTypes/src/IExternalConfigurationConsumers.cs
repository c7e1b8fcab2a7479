/*
 * Contract for a globally registered singleton that accepts configuration consumers, exposes
 * configuration type names, raises update requests, and takes configuration values without the
 * initial-update flag that individual consumers receive.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using BriteMex.Plugin;

namespace BriteMex.DiDependentTypes
{
    public interface IExternalConfigurationConsumers : IGlobalSingletonDependency
    {
        IEnumerable<string> ConsumedConfigurationTypes { get; }
        event EventHandler<EventArgs<IEnumerable<string>>> RequestConfigurationUpdate;
        void UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations);
        bool RegisterConsumer (IExternalConfigurationConsumer configurationConsumer);
        /// <summary>
        /// Raised with its own event-args type for support checks on a configuration type.
        /// </summary>
        event EventHandler<IsConfigurationTypeSupportedEventArgs> IsConfigurationTypeSupportedEventHandler;
        
    }


}
