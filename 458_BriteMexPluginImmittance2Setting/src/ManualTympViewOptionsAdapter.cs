/*
 * Connects a generic configuration interface to the manual tymp view options. Reads come from an
 * IManualTympViewOptions object fetched from the settings repository at construction. Writes are
 * sent through the messenger as SetManualTympViewOptionsCommand messages, each with a new
 * transaction id. No value conversion takes place in either direction.
 */
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.ManualTymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.DiContainer;
using Jalvetro.Framework.DI.Interface.Register;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class ManualTympViewOptionsAdapter : IConfigurationBase, IGlobalSingletonDependency
    {
        private readonly IMessenger _messenger;
        /// <summary>
        /// Holds the view options object that is read for each property request; writes do not go
        /// through it.
        /// </summary>
        private readonly IManualTympViewOptions _manualTympViewOptions;

        public ManualTympViewOptionsAdapter()
        {
            // Both services must already be registered in the shared container when this singleton
            // is built.
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            var repository = DiContainerClass.Instance.Resolve<ISettingsRepository>();
            // The cast throws InvalidCastException if the repository returns a different type for
            // this model id.
            _manualTympViewOptions = (IManualTympViewOptions)repository.GetSettings(ManualTympViewOptionsModelId.UniqueId);
        }

        /// <summary>
        /// The index argument is ignored, and the generic id is unboxed as ManualTympViewOptionId.
        /// </summary>
        object IConfigurationBase.GetProperty<PID>(PID genericConfigurationId, int index)
        {
            var configurationId = (ManualTympViewOptionId)(object)genericConfigurationId;

            return GetPropertyInLocalFormat(configurationId);
        }

        private object GetPropertyInLocalFormat(ManualTympViewOptionId configurationId)
        {
            switch (configurationId)
            {
                case ManualTympViewOptionId.UseBinauralView:
                    return _manualTympViewOptions.UseBinauralView;

                case ManualTympViewOptionId.ManualTympCurvePresentation:
                    // The ManualTympCurvePresentation id maps onto the TympCurvePresentation
                    // property.
                    return _manualTympViewOptions.TympCurvePresentation;
            }

            // Any id other than the two above reads as null rather than throwing.
            return null;
        }

        void IConfigurationBase.SetProperty<PID>(PID genericConfigurationId, object newValue, int index)
        {
            var configurationId = (ManualTympViewOptionId)(object)genericConfigurationId;
            // Conversion returns its input unchanged, so newValue goes into the command exactly as
            // given.
            ConvertToDestinationFormat(configurationId, newValue);

            var command = new SetManualTympViewOptionsCommand(new TransactionId(),
                new System.Collections.Generic.Dictionary<ManualTympViewOptionId, object>
                {
                    { configurationId, newValue }
                });
            _messenger.Send(command);
        }

        /// <summary>
        /// Returns the value untouched for every id, so values of any type reach the command
        /// without checks.
        /// </summary>
        private object ConvertToDestinationFormat(ManualTympViewOptionId configurationId, object newValue)
        {
            return newValue;
        }

        /// <summary>
        /// Every changed entry is sent in a single command under one transaction id.
        /// </summary>
        void IConfigurationBase.SetPropertyList(System.Collections.Generic.Dictionary<object, object> genericChangedProperties)
        {
            var changedProperties = genericChangedProperties.CastKey<ManualTympViewOptionId>()
                .Select(x => new System.Collections.Generic.KeyValuePair<ManualTympViewOptionId, object>(x.Key, ConvertToDestinationFormat(x.Key, x.Value))).ToDictionary();

            var command = new SetManualTympViewOptionsCommand(new TransactionId(), changedProperties);
            _messenger.Send(command);
        }
    }
}
