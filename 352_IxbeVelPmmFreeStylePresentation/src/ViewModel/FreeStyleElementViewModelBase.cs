/*
 * Base for FreeStyle element view models that adds the FreeStyle configuration to the inherited
 * RemElementViewModelBase. The constructor passes the repository and logger to the base class. It
 * then fetches the configuration stored under FreeStyleConfigurationId.UniqueId and keeps it only
 * if it implements IFreeStyleConfiguration. SettingKeyToCurve turns a curve visibility setting key
 * into its Curves member.
 */
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.CommonPresentation.ViewModel;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel {
    public abstract class FreeStyleElementViewModelBase : RemElementViewModelBase {

        /// <summary>
        /// Stays null when the repository returns nothing or another type. The error is logged but
        /// construction continues, so derived classes should check the field before use.
        /// </summary>
        protected IFreeStyleConfiguration FreeStyleConfiguration;
        protected FreeStyleElementViewModelBase(IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger) : base(
            configurationRepository, logger) {
            InitializeFreeStyleConfiguration();
        }

        private void InitializeFreeStyleConfiguration() {
            if (FreeStyleConfiguration == null) {
                var modelId = FreeStyleConfigurationId.UniqueId;
                // ConfigurationRepository and Logger are inherited members set by the base
                // constructor, which runs before this call.
                var configuration = ConfigurationRepository.GetConfiguration(modelId);
                FreeStyleConfiguration = configuration as IFreeStyleConfiguration;
                if (FreeStyleConfiguration == null) {
                    Logger.WriteError(string.Format("FreeStyle configuration model is null."));
                }
            }
        }

        protected Curves SettingKeyToCurve(string curveString)
        {
            // Any key not matched below, including color keys, unknown strings and null, yields
            // Curve1.
            var curve = Curves.Curve1;
            switch (curveString)
            {
                case FreeStyleElementsSettingKeys.FreeStyle_CURVE1_VISIBILITY_KEY:
                    curve = Curves.Curve1;
                    break;
                case FreeStyleElementsSettingKeys.FreeStyle_CURVE2_VISIBILITY_KEY:
                    curve = Curves.Curve2;
                    break;
                case FreeStyleElementsSettingKeys.FreeStyle_CURVE3_VISIBILITY_KEY:
                    curve = Curves.Curve3;
                    break;
                case FreeStyleElementsSettingKeys.FreeStyle_CURVE4_VISIBILITY_KEY:
                    curve = Curves.Curve4;
                    break;
                case FreeStyleElementsSettingKeys.FreeStyle_CURVE5_VISIBILITY_KEY:
                    curve = Curves.Curve5;
                    break;
                case FreeStyleElementsSettingKeys.FreeStyle_CURVE6_VISIBILITY_KEY:
                    curve = Curves.Curve6;
                    break;
            }
            return curve;
        }
    }
}
