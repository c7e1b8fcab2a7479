/*
 * Applies the reflex decay view options from the first forwarded pair keyed by the reflex decay
 * modality name. Pairs flow in only after the base becomes initialized, which for this class
 * happens when the source calls with initialUpdate. The inherited Initialize raises the update
 * request with the key. The matching measurement-settings provider consumes the same name with a
 * MeasSettings prefix, so the two never share a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.Decay;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.Configuration.ReflexDecay;
using BriteMex.Plugin.Immittance2.Configuration.ConfigurationProviders;
using BriteMex.Plugin.Immittance2.SettingsAdapters;

namespace BriteMex.Plugin.Immittance2.ConfigurationProviders
{
    [RegisterType(typeof(ISettingsProvider))]
    public class ReflexDecayViewOptionsProvider : ConfigurationProviderBase
    {
        private const string TM = "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.ReflexDecayTm";
        /// <summary>
        /// Same string as the modality name; no prefix for view options.
        /// </summary>
        private const string ViewOptionsKey = TM;

        /// <summary>
        /// Set only after a matching value is passed to ReflexDecayViewOptions.Initialize.
        /// </summary>
        private bool _initiallyUpdated = false;

        public ReflexDecayViewOptionsProvider(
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

        public override SettingsModelId TargetConfiguration => ReflexDecayViewOptionModelId.UniqueId;

        internal override void UpdateConfigurationsInternal(KeyValuePair<string, object> configuration)
        {
            // Further pairs, including a repeat of the key in the same batch, end here.
            if (_initiallyUpdated)
            {
                return;
            }

            // Case-sensitive match against a newly built one-element list.
            if (ConsumedConfigurationTypes.Contains(configuration.Key))
            {
                // Each application constructs its own adapter; nothing is cached on the provider.
                ReflexDecayViewOptions viewOptions = new ReflexDecayViewOptions(new ReflexDecayViewOptionsAdapter());
                viewOptions.Initialize(configuration.Value);

                _initiallyUpdated = true;
            }
        }
    }
}
