/*
 * Exposes the device's current measurement settings by reading the shared holder on every access,
 * so a replacement made by SetToDefault is seen at once.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using BriteMex.Drivers;

    internal class GetMeasurementSettingsCommand : IGetMeasurementSettingsCommand
    {
        private readonly SharedMembersDemo _sharedMembers;

        internal GetMeasurementSettingsCommand(SharedMembersDemo sharedMembers)
        {
            _sharedMembers = sharedMembers;
        }

        public IMeasurementSettings MeasurementSettings
        {
            get { return _sharedMembers.MeasurementSettings; }
        }
    }
}
