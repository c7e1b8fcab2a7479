/*
 * Applies the reflex threshold view options from the first forwarded pair keyed by the reflex
 * threshold modality name, then ignores all later values. Forwarding from the base starts once its
 * initialized flag is set by an initialUpdate call; this class never calls SetInitialized. The
 * inherited Initialize asks other modules for the key. The measurement-settings counterpart
 * listens for the same name with a MeasSettings prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Threshold;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.Configuration.ReflexThreshold;
using BriteMex.Plugin.Immittance2.Configuration.ConfigurationProviders;
using BriteMex.Plugin.Immittance2.SettingsAdapters;

namespace BriteMex.Plugin.Immittance2.ConfigurationProviders
{
    [RegisterType(typeof(ISettingsProvider))]
    public class ReflexThresholdViewOptionsProvider : ConfigurationProviderBase
    {
        private const string TM = "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.ReflexThresholdTm";
        /// <summary>
        /// The view-options key is the bare modality name.
        /// </summary>
        private const string ViewOptionsKey = TM;

        /// <summary>
        /// Remains false across batches that lack the key, so a later batch can still apply it.
        /// </summary>
        private bool _initiallyUpdated = false;

        public ReflexThresholdViewOptionsProvider(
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

        public override SettingsModelId TargetConfiguration => ReflexThresholdViewOptionModelId.UniqueId;

        internal override void UpdateConfigurationsInternal(KeyValuePair<string, object> configuration)
        {
            // After the first application, every call returns at once whatever key it carries.
            if (_initiallyUpdated)
            {
                return;
            }

            // Example: with the batch (other, a), (key, b), a is skipped and b is applied.
            if (ConsumedConfigurationTypes.Contains(configuration.Key))
            {
                // Options and adapter are local to this call and are not stored by the provider.
                ReflexThresholdViewOptions viewOptions = new ReflexThresholdViewOptions(new ReflexThresholdViewOptionsAdapter());
                viewOptions.Initialize(configuration.Value);

                _initiallyUpdated = true;
            }
        }
    }
}
