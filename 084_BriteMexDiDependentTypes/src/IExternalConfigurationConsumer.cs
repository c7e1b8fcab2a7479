/*
 * Contract for a component that names the configuration keys it reads, asks for updates through an
 * event, and receives key/value pairs with an initial-update flag.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin;

namespace BriteMex.DiDependentTypes
{
    public interface IExternalConfigurationConsumer
    {
        event EventHandler<EventArgs<IEnumerable<string>>> RequestConfigurationUpdate;
        void UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool InitialUpdate);
        IEnumerable<string> ConsumedConfigurationTypes { get; }
    }


}
