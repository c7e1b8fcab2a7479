/*
 * Applies the ETFP view options once, from the first received configuration whose key equals the
 * ETFP modality name. The base class forwards pairs only after registration completes with
 * initialUpdate. Before that, the inherited Initialize raises a request to other modules for this
 * key. Every later value is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.ETFP;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.Configuration.ETFP;
using BriteMex.Plugin.Immittance2.Configuration.ConfigurationProviders;
using BriteMex.Plugin.Immittance2.SettingsAdapters;

namespace BriteMex.Plugin.Immittance2.Configuration.ConfigurationProviders
{
    [RegisterType(typeof(ISettingsProvider))]
    public class ETFPViewOptionsProvider : ConfigurationProviderBase
    {
        private const string TM = "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.ETFPTm";
        /// <summary>
        /// Key equals the modality name itself; no prefix is added for view options.
        /// </summary>
        private const string ViewOptionsKey = TM;

        /// <summary>
        /// One-way latch; after it is set, every forwarded pair returns at once.
        /// </summary>
        private bool _initiallyUpdated = false;

        public ETFPViewOptionsProvider(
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

        public override SettingsModelId TargetConfiguration => ETFPViewOptionModelId.UniqueId;

        internal override void UpdateConfigurationsInternal(KeyValuePair<string, object> configuration)
        {
            // Example: a batch holding the ETFP key twice applies only the first value.
            if (_initiallyUpdated)
            {
                return;
            }

            // Contains runs against a new list on each call; pairs for other keys pass through
            // without changing the latch.
            if (ConsumedConfigurationTypes.Contains(configuration.Key))
            {
                // A fresh adapter and options object is built for each application; the provider
                // stores neither.
                ETFPViewOptions viewOptions = new ETFPViewOptions(new ETFPViewOptionsAdapter());
                viewOptions.Initialize(configuration.Value);

                _initiallyUpdated = true;
            }
        }
    }
}
