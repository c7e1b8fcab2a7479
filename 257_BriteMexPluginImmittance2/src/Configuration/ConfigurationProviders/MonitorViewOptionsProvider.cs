/*
 * Loads the monitoring view options a single time, from the first forwarded configuration whose
 * key matches the monitoring modality name. The base class gates forwarding on its initialized
 * flag, which this class leaves to an initialUpdate call. The inherited Initialize asks other
 * modules to send the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Monitor;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.Configuration.Monitor;
using BriteMex.Plugin.Immittance2.SettingsAdapters;

namespace BriteMex.Plugin.Immittance2.Configuration.ConfigurationProviders
{
    [RegisterType(typeof(ISettingsProvider))]
    public class MonitorViewOptionsProvider : ConfigurationProviderBase
    {
        private const string TM = "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.MonitoringTm";
        /// <summary>
        /// View-options key and modality name are the same string.
        /// </summary>
        private const string ViewOptionsKey = TM;

        /// <summary>
        /// Prevents reapplying options when the key appears again, whether within one batch or in
        /// later batches.
        /// </summary>
        private bool _initiallyUpdated = false;

        public MonitorViewOptionsProvider(
            IMessenger messenger,
            IExternalConfigurationConsumers externalConfigurationConsumers)
            : base(messenger, externalConfigurationConsumers)
        {
        }

        public override IEnumerable<string> ConsumedConfigurationTypes =>
            new List<string>
            {
                ViewOptionsKey
            };

        public override SettingsModelId TargetConfiguration => MonitorViewOptionModelId.UniqueId;

        internal override void UpdateConfigurationsInternal(KeyValuePair<string, object> configuration)
        {
            // Example: a first batch with no matching key leaves the latch false, and a second
            // batch with the key applies it.
            if (_initiallyUpdated)
            {
                return;
            }

            // Builds a new list on each check; pairs with keys not in it are skipped silently.
            if (ConsumedConfigurationTypes.Contains(configuration.Key))
            {
                // The created options object and its adapter are not retained by the provider.
                MonitorViewOptions viewOptions = new MonitorViewOptions(new MonitorViewOptionsAdapter());
                viewOptions.Initialize(configuration.Value);

                _initiallyUpdated = true;
            }
        }
    }
}
