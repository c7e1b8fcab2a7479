/*
 * Applies the tymp screening view options from the first configuration pair whose key matches the
 * screening modality name. The base class forwards pairs here only after it is initialized. That
 * happens once the registering source calls with initialUpdate set, since this class never calls
 * SetInitialized. The inherited Initialize asks other modules to send the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.Configuration.TympScreening;
using BriteMex.Plugin.Immittance2.Configuration.ConfigurationProviders;
using BriteMex.Plugin.Immittance2.SettingsAdapters;

namespace BriteMex.Plugin.Immittance2.Configuration.ConfigurationProvider
{
    [RegisterType(typeof(ISettingsProvider))]
    public class TympScreeningViewOptionsProvider : ConfigurationProviderBase
    {
        private const string TM = "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.TympScreeningTm";
        /// <summary>
        /// View-options keys are the bare modality name, unlike measurement-settings keys, which
        /// carry a MeasSettings prefix.
        /// </summary>
        private const string ViewOptionsKey = TM;

        /// <summary>
        /// Latches after the first matching pair; pairs with other keys leave it false.
        /// </summary>
        private bool _initiallyUpdated = false;

        public TympScreeningViewOptionsProvider(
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

        public override SettingsModelId TargetConfiguration => TympScreeningViewOptionsModelId.UniqueId;

        internal override void UpdateConfigurationsInternal(KeyValuePair<string, object> configuration)
        {
            // Example: pairs (other, a), (key, b), (key, c) arrive. The first has another key and
            // is skipped, b is applied, and c is dropped by this check.
            if (_initiallyUpdated)
            {
                return;
            }

            // ConsumedConfigurationTypes builds a fresh one-element list on each access; Contains
            // compares strings case-sensitively.
            if (ConsumedConfigurationTypes.Contains(configuration.Key))
            {
                // The options object is a local, and the provider keeps no reference to it after
                // Initialize.
                TympScreeningViewOptions viewOptions = new TympScreeningViewOptions(new TympScreeningViewOptionsAdapter());
                viewOptions.Initialize(configuration.Value);

                _initiallyUpdated = true;
            }
        }
    }
}
