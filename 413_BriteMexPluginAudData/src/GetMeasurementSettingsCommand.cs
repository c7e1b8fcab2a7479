namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// The measurement settings the device holds, as the replies keep them in the shared members; it sends nothing.
    /// </summary>
    internal class GetMeasurementSettingsCommand : AlligatorCommand, IGetMeasurementSettingsCommand
    {
        private readonly AlligatorSharedMembers alligatorSharedMembers;

        internal GetMeasurementSettingsCommand(AlligatorSharedMembers sharedMembers)
        {
            this.alligatorSharedMembers = sharedMembers;
        }

        public override byte[] GetCommand()
        {
            return null;
        }

        public IMeasurementSettings MeasurementSettings
        {
            get { return new MeasurementSettings(this.alligatorSharedMembers.AlligatorMeasurementSettings); }
        }
    }
}
