/*
 * Runs the shared set-and-notify path of SetMeasurementSettingsCommandDemo but validates with
 * MeasurementSettingsValidatorManual. That validator is built with a new corrector and transducer
 * provider on every call.
 */
namespace BriteMex.Plugin.Aud.Data
{
    internal sealed class SetManualMeasurementSettingsCommand : SetMeasurementSettingsCommandDemo
    {
        internal SetManualMeasurementSettingsCommand(SharedMembersDemo sharedMembers) : base(sharedMembers)
        {
        }

        protected override MeasurementSettingsValidator GetValidator()
        {
            return new MeasurementSettingsValidatorManual(new DemoCustomCorrector(new DemoTransducerInfoProvider()));
        }
    }
}
