/*
 * Validator variant that hands both the pre- and post-validation hooks to one ExtraT2Validation
 * instance and keeps the base rule of not always allowing loud play.
 */
namespace BriteMex.Plugin.Aud
{
    public sealed class MeasurementSettingsValidatorT2 : MeasurementSettingsValidator
    {
        /// <summary>
        /// Created with the validator and reused by every Validate call made on it.
        /// </summary>
        readonly ExtraT2Validation _extraT2Validation = new ExtraT2Validation();

        /// <summary>
        /// acceptNoTransducers defaults to true and is forwarded to the base unchanged.
        /// </summary>
        public MeasurementSettingsValidatorT2(ICustomCorrector customCorrector,
            bool acceptNoTransducers = true) 
            : base(customCorrector, acceptNoTransducers)
        {
        }

        protected override void ExtraPreValidation(MeasurementSettings mergedSettings,
            MeasurementSettings oldSettings, MeasurementSettings deltaSettings)
        {
            _extraT2Validation.ExtraPreT2Validation(
                mergedSettings, oldSettings, deltaSettings);
        }

        protected override void ExtraPostValidation(MeasurementSettings mergedSettings,
            MeasurementSettings oldSettings, MeasurementSettings deltaSettings)
        {
            _extraT2Validation.ExtraPostT2Validation(
                mergedSettings, oldSettings, deltaSettings);
        }
    }
}
