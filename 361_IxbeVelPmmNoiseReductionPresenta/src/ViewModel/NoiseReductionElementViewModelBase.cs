/*
 * Base view model for noise reduction report elements. The constructor looks up the noise
 * reduction configuration from the configuration repository and logs an error if it is absent or
 * of the wrong type. It also offers a mapping from curve visibility setting names to Curves
 * values.
 */
using IxbeVel.Pmm.CommonPresentation.ViewModel;
using IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel
{
    public abstract class NoiseReductionElementViewModelBase : RemElementViewModelBase, IHandlePrintConditionReportElement, IHandleShowOnlyIfContent
    {
        /// <summary>
        /// This stays null if the lookup failed, so subclasses must check it before use.
        /// </summary>
        protected INoiseReductionConfiguration NoiseReductionConfiguration;

        public NoiseReductionElementViewModelBase(IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger) :
            base(configurationRepository, logger)
        {
            // This must be set before InitializeConfiguration, which writes to Logger when the
            // lookup fails.
            Logger = logger;
            InitializeConfiguration();
        }

        /// <summary>
        /// Only the six visibility names map to a curve. Any other string, such as "Curve1Color",
        /// falls through and returns 0.
        /// </summary>
        public Curves SettingKeyToCurve(string curveString)
        {
            Curves curve = 0;
            switch (curveString)
            {
                case NoiseReductionElementSettingKeys.CURVE1_VISIBILITY_KEY:
                    curve = Curves.Curve1;
                    break;
                case NoiseReductionElementSettingKeys.CURVE2_VISIBILITY_KEY:
                    curve = Curves.Curve2;
                    break;
                case NoiseReductionElementSettingKeys.CURVE3_VISIBILITY_KEY:
                    curve = Curves.Curve3;
                    break;
                case NoiseReductionElementSettingKeys.CURVE4_VISIBILITY_KEY:
                    curve = Curves.Curve4;
                    break;
                case NoiseReductionElementSettingKeys.CURVE5_VISIBILITY_KEY:
                    curve = Curves.Curve5;
                    break;
                case NoiseReductionElementSettingKeys.CURVE6_VISIBILITY_KEY:
                    curve = Curves.Curve6;
                    break;
            }
            return curve;
        }

        private void InitializeConfiguration()
        {
            if (NoiseReductionConfiguration == null)
            {
                // The as cast gives null for a configuration of another type. That case is then
                // logged like a missing one rather than throwing.
                NoiseReductionConfiguration = ConfigurationRepository.GetConfiguration(NoiseReductionConfigurationId.UniqueId) as INoiseReductionConfiguration;

                if (NoiseReductionConfiguration == null)
                {
                    Logger.WriteError("Noise reduction configuration model is null.");
                }
            }
        }
    }
}
