/*
 * Creates the kernel test modality behind the tymp measurement-settings model during
 * initialization and otherwise ignores configuration. The modality name points at the screening
 * tymp modality. The key consumed from other modules is that name prefixed with MeasSettings.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Immittance2.Configuration.ConfigurationProvider
{
    [RegisterType(typeof(ISettingsProvider))]
    public class TympMeasurementSettingsProvider : ConfigurationProviderBase
    {
        private const string TympTM = "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.TympScreeningTm";
        /// <summary>
        /// Concatenation, not a lookup: MeasSettings plus the full TympTM string, with nothing
        /// between them.
        /// </summary>
        private const string TympMeasurementSettingsKey = "MeasSettings" + TympTM;

        public TympMeasurementSettingsProvider(
            IMessenger messenger,
            IExternalConfigurationConsumers externalConfigurationConsumers)
            : base(messenger, externalConfigurationConsumers)
        {
        }

        public override IEnumerable<string> ConsumedConfigurationTypes =>
            new List<string>
            {
                TympMeasurementSettingsKey
            };

        public override SettingsModelId TargetConfiguration => TympMeasurementSettingsModelId.UniqueId;

        /// <summary>
        /// Replaces the base Initialize, which would request configuration from other modules.
        /// Instantiation and the initialized flag are both set on the captured context, and Send
        /// waits for them to finish.
        /// </summary>
        public override void Initialize()
        {
            // instantiate TM
            _synchronizationContext.Send(_ =>
            {
                Imm2KernelAccess.Instance.InstantiateTm(TympTM);

                SetInitialized();
            }, null);
        }

        #region IConfigurationConsumer Implementation

        #region Methods
        /// <summary>
        /// No-op, so repeated or late updates have no effect.
        /// </summary>
        internal override void UpdateConfigurationsInternal(KeyValuePair<string, object> configuration)
        {
            // TMs do not need to be updated
        }

        #endregion
        #endregion
    }
}
