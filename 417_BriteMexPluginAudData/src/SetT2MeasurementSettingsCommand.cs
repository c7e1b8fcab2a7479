/*
 * Follows the same set-and-notify path as SetMeasurementSettingsCommandDemo but validates with
 * MeasurementSettingsValidatorT2, passing the flag true. A new corrector and transducer provider
 * are built on every call.
 */
namespace BriteMex.Plugin.Aud.Data
{
    internal sealed class SetT2MeasurementSettingsCommand : SetMeasurementSettingsCommandDemo
    {
        internal SetT2MeasurementSettingsCommand(SharedMembersDemo sharedMembers) : base(sharedMembers)
        {
        }

        protected override MeasurementSettingsValidator GetValidator()
        {
            return new MeasurementSettingsValidatorT2(new DemoCustomCorrector(new DemoTransducerInfoProvider()), true);
        }
    }
}
