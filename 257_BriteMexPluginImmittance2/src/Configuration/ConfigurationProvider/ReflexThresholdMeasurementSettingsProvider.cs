/*
 * Creates the kernel test modality for reflex threshold measurement settings, once, when
 * initialized. The base constructor registers the provider as a configuration consumer. Overriding
 * Initialize without calling the base means no update request is raised. The provider never reacts
 * to configuration values.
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
    public class ReflexThresholdMeasurementSettingsProvider : ConfigurationProviderBase
    {
        private const string ReflexThresholdTM = "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.ReflexThresholdTm";
        /// <summary>
        /// Key is MeasSettings concatenated straight onto ReflexThresholdTM; only the bare modality
        /// name goes to InstantiateTm.
        /// </summary>
        private const string ReflexThresholdMeasurementSettingsKey = "MeasSettings" + ReflexThresholdTM;

        public ReflexThresholdMeasurementSettingsProvider(
            IMessenger messenger,
            IExternalConfigurationConsumers externalConfigurationConsumers)
            : base(messenger, externalConfigurationConsumers)
        {
        }

        public override IEnumerable<string> ConsumedConfigurationTypes =>
            new List<string>
            {
                ReflexThresholdMeasurementSettingsKey
            };

        public override SettingsModelId TargetConfiguration => ReflexThresholdMeasurementSettingsModelId.UniqueId;

        /// <summary>
        /// Requires that a SynchronizationContext was current when the base constructor ran,
        /// because Send is called on that captured value. Send is synchronous, so SetInitialized
        /// has already run when this returns.
        /// </summary>
        public override void Initialize()
        {
            // instantiate TM
            _synchronizationContext.Send(_ =>
            {
                Imm2KernelAccess.Instance.InstantiateTm(ReflexThresholdTM);

                SetInitialized();
            }, null);
        }

        #region IConfigurationConsumer Implementation

        #region Methods
        /// <summary>
        /// Left empty: values for the consumed key arrive here after initialization and are
        /// dropped.
        /// </summary>
        internal override void UpdateConfigurationsInternal(KeyValuePair<string, object> configuration)
        {
            // TMs do not need to be updated
        }

        #endregion
        #endregion
    }
}
