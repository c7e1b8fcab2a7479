/*
 * Creates the kernel test modality for reflex decay measurement settings, once, during
 * initialization. Registration happens in the ConfigurationProviderBase constructor. Initialize
 * here replaces the base version, so no configuration-update request is raised, and every
 * forwarded configuration pair is dropped.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Immittance2.Configuration.ConfigurationProvider
{
    [RegisterType(typeof(ISettingsProvider))]
    public class ReflexDecayMeasurementSettingsProvider : ConfigurationProviderBase
    {
        private const string ReflexDecayTM = "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.ReflexDecayTm";
        /// <summary>
        /// The consumed key is the literal MeasSettings followed directly by the full modality
        /// name, with no separator, while the kernel call below takes the bare name.
        /// </summary>
        private const string ReflexDecayMeasurementSettingsKey = "MeasSettings" + ReflexDecayTM;

        public ReflexDecayMeasurementSettingsProvider(
            IMessenger messenger,
            IExternalConfigurationConsumers externalConfigurationConsumers)
            : base(messenger, externalConfigurationConsumers)
        {
        }

        public override IEnumerable<string> ConsumedConfigurationTypes =>
            new List<string>
            {
                ReflexDecayMeasurementSettingsKey
            };

        public override SettingsModelId TargetConfiguration => ReflexDecayMeasurementSettingsModelId.UniqueId;

        /// <summary>
        /// Send runs the delegate on the context captured by the base constructor and blocks until
        /// it ends. The modality therefore exists, and Initialized reads true, before this method
        /// returns.
        /// </summary>
        public override void Initialize()
        {
            // instantiate TM
            _synchronizationContext.Send(_ =>
            {
                Imm2KernelAccess.Instance.InstantiateTm(ReflexDecayTM);

                SetInitialized();
            }, null);
        }

        #region IConfigurationConsumer Implementation

        #region Methods
        /// <summary>
        /// Empty on purpose: once the modality is created, incoming pairs change nothing.
        /// </summary>
        internal override void UpdateConfigurationsInternal(KeyValuePair<string, object> configuration)
        {
            // TMs do not need to be updated
        }

        #endregion
        #endregion
    }
}
