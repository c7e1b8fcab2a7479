/*
 * Bridges the ETFP view options to the generic configuration interface: reads come from a settings
 * object fetched once from the settings repository, and writes go out as commands through the
 * messenger. Only the pressure scale is handled. Reads translate it into the local enum, and
 * writes translate it back before sending. Any other id reads as null and is written with a null
 * value.
 */
using ETFPPressureScale = BriteMex.Plugin.Immittance2.Configuration.ETFP.ETFPPressureScale;
using BriteMex.Plugin.Immittance2.Configuration;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.ETFP;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Immittance2.DiContainer;
using System.Collections.Generic;
using System.Linq;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    public class ETFPViewOptionsAdapter : IConfigurationBase, IGlobalSingletonDependency
    {
        private readonly IMessenger _messenger;
        private readonly IETFPViewOptions _etfpViewOptions;

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check even with no
        /// subscribers.
        /// </summary>
        public event System.EventHandler<EventArgs<Dictionary<ETFPViewOptionId, object>>> PropertyUpdated =
            (sender, args) => { return; };

        public ETFPViewOptionsAdapter()
        {
            // Both dependencies come from the global container at construction, so the messenger
            // and settings repository must be registered before this singleton is first created.
            _messenger = DiContainerClass.Instance.Resolve<IMessenger>();
            var settingsRepo = DiContainerClass.Instance.Resolve<ISettingsRepository>();
            _etfpViewOptions =
                (IETFPViewOptions)settingsRepo.GetSettings((SettingsModelId) ETFPViewOptionModelId.UniqueId);
        }

        object IConfigurationBase.GetProperty<PID>(PID genericConfigurationId, int index)
        {
            // Boxing then unboxing only works when PID is exactly ETFPViewOptionId; any other id
            // type throws InvalidCastException here.
            var configurationId = (ETFPViewOptionId) (object) genericConfigurationId;

            if (configurationId == ETFPViewOptionId.PressureScale)
            {
                return ConvertToLocalFormat(configurationId);
            }

            return null;
        }

        /// <summary>
        /// Reads the current value from the repository settings object on every call, so no value
        /// is cached in the adapter.
        /// </summary>
        private object ConvertToLocalFormat(ETFPViewOptionId configurationId)
        {
            if (configurationId == ETFPViewOptionId.PressureScale)
            {
                return EnumConverter.ConvertPressureScaleToLocale(_etfpViewOptions.PressureScale);
            }

            return null;
        }

        private object ConvertToDestinationFormat(ETFPViewOptionId configurationId, object value)
        {
            if (configurationId == ETFPViewOptionId.PressureScale)
            {
                // The direct cast throws if the caller passes anything other than the local
                // ETFPPressureScale enum.
                return EnumConverter.ConvertPressureScaleToDestination((ETFPPressureScale)value);
            }

            return null;
        }

        void IConfigurationBase.SetProperty<PID>(PID genericConfigurationId, object newValue, int index)
        {
            var configurationId = (ETFPViewOptionId) (object) genericConfigurationId;

            var convertedValue = ConvertToDestinationFormat(configurationId, newValue);

            // Each write gets its own TransactionId and a single-entry dictionary; the settings
            // object is not changed here, only the command is sent.
            var command = new SetETFPViewOptionsCommand(new TransactionId(),
                new Dictionary<ETFPViewOptionId, object>() {{configurationId, convertedValue}});

            _messenger.Send(command);
        }

        void IConfigurationBase.SetPropertyList(Dictionary<object, object> changedProperties)
        {
            // All changed entries are converted and sent together in one command under a single
            // TransactionId; entries whose id is not the pressure scale carry a null value.
            var settingsToSend = changedProperties.CastKey<ETFPViewOptionId>().Select(
                x =>
                {
                    var value = x.Value;
                    return new KeyValuePair<ETFPViewOptionId, object>(x.Key, ConvertToDestinationFormat(x.Key, value));
                }).ToDictionary();


            _messenger.Send(new SetETFPViewOptionsCommand(new TransactionId(), settingsToSend));
        }
    }
}
