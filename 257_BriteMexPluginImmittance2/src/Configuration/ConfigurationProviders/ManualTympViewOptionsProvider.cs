/*
 * Feeds the manual tymp view options from the first matching configuration pair and ignores
 * everything after. Pairs reach this class only once the base has been marked initialized by an
 * initialUpdate call, since this provider never calls SetInitialized. Initialize is inherited, so
 * it requests the key from other modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.ManualTymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.Configuration.ManualTymp;
using BriteMex.Plugin.Immittance2.SettingsAdapters;

namespace BriteMex.Plugin.Immittance2.Configuration.ConfigurationProviders
{
    [RegisterType(typeof(ISettingsProvider))]
    public class ManualTympViewOptionsProvider : ConfigurationProviderBase
    {
        private const string TM = "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.ManualTympTm";
        /// <summary>
        /// The consumed key is the manual tymp modality name unchanged.
        /// </summary>
        private const string ViewOptionsKey = TM;

        /// <summary>
        /// Stays false until a pair with the consumed key arrives, however many unrelated pairs
        /// come first.
        /// </summary>
        private bool _initiallyUpdated = false;

        public ManualTympViewOptionsProvider(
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

        public override SettingsModelId TargetConfiguration => ManualTympViewOptionsModelId.UniqueId;

        internal override void UpdateConfigurationsInternal(KeyValuePair<string, object> configuration)
        {
            // Later values for the same key, such as changes made after start-up, are dropped
            // here.
            if (_initiallyUpdated)
            {
                return;
            }

            // String comparison is exact and case-sensitive, so a key differing only in case is
            // skipped.
            if (ConsumedConfigurationTypes.Contains(configuration.Key))
            {
                // Only the value object is passed on; its shape is interpreted inside
                // ManualTympViewOptions.Initialize.
                ManualTympViewOptions viewOptions = new ManualTympViewOptions(new ManualTympViewOptionsAdapter());
                viewOptions.Initialize(configuration.Value);

                _initiallyUpdated = true;
            }
        }
    }
}
