/*
 * Connects a generic configuration interface to the monitor view options. Reads come from an
 * IMonitorViewOptions object resolved from the settings repository at construction. Writes are
 * sent through the messenger as SetMonitorViewOptionsCommand messages, each with a new transaction
 * id. Values pass through unconverted, and only DeflectionScale reads back a non-null value.
 */
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Monitor;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.DiContainer;
using Jalvetro.Framework.DI.Interface.Register;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class MonitorViewOptionsAdapter : IConfigurationBase, IGlobalSingletonDependency
    {
        private readonly IMessenger _messenger;
        /// <summary>
        /// Holds the view options object that serves reads; writes never assign to it.
        /// </summary>
        private readonly IMonitorViewOptions _monitorViewOptions;

        public MonitorViewOptionsAdapter()
        {
            // Both services are resolved from the shared container, so they must be registered
            // before this singleton is constructed.
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            var repository = DiContainerClass.Instance.Resolve<ISettingsRepository>();
            // The cast throws InvalidCastException if the repository returns another type for this
            // model id.
            _monitorViewOptions = (IMonitorViewOptions)repository.GetSettings(MonitorViewOptionModelId.UniqueId);
        }

        /// <summary>
        /// The index is ignored, and the generic id is unboxed as MonitorViewOptionId.
        /// </summary>
        object IConfigurationBase.GetProperty<PID>(PID genericConfigurationId, int index)
        {
            var configurationId = (MonitorViewOptionId)(object)genericConfigurationId;

            return GetPropertyInLocalFormat(configurationId);
        }

        private object GetPropertyInLocalFormat(MonitorViewOptionId configurationId)
        {
            switch (configurationId)
            {
                case MonitorViewOptionId.ShowPlotRange:
                    // ShowPlotRange leaves the switch and reads as null, as does any id that is
                    // not listed.
                    break;

                case MonitorViewOptionId.DeflectionScale:
                    return _monitorViewOptions.DeflectionScale;
            }

            return null;
        }

        void IConfigurationBase.SetProperty<PID>(PID genericConfigurationId, object newValue, int index)
        {
            var configurationId = (MonitorViewOptionId)(object)genericConfigurationId;
            // Conversion returns its input unchanged, so the command carries newValue as passed.
            ConvertToDestinationFormat(configurationId, newValue);

            var command = new SetMonitorViewOptionsCommand(new TransactionId(),
                new System.Collections.Generic.Dictionary<MonitorViewOptionId, object>
                {
                    { configurationId, newValue }
                });
            _messenger.Send(command);
        }

        /// <summary>
        /// Returns the value unchanged for every id.
        /// </summary>
        private object ConvertToDestinationFormat(MonitorViewOptionId configurationId, object newValue)
        {
            return newValue;
        }

        /// <summary>
        /// All changed entries share one command and one transaction id.
        /// </summary>
        void IConfigurationBase.SetPropertyList(System.Collections.Generic.Dictionary<object, object> genericChangedProperties)
        {
            var changedProperties = genericChangedProperties.CastKey<MonitorViewOptionId>()
                .Select(x => new System.Collections.Generic.KeyValuePair<MonitorViewOptionId, object>(x.Key, ConvertToDestinationFormat(x.Key, x.Value))).ToDictionary();

            var command = new SetMonitorViewOptionsCommand(new TransactionId(), changedProperties);
            _messenger.Send(command);
        }
    }
}
