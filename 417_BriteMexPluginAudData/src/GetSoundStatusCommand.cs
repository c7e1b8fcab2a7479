/*
 * Reports the on/off state of both stimulus channels from the shared settings. It computes each
 * state on every read, using the same channel rule as DemoDevice's status helpers.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using BriteMex.Plugin.Aud;
    using BriteMex.Drivers;

    internal class GetSoundStatusCommand : IGetSoundStatusCommand
    {
        internal SharedMembersDemo sharedMembers;

        internal GetSoundStatusCommand(SharedMembersDemo sharedMembers)
        {
            this.sharedMembers = sharedMembers;
        }

        BriteMex.Plugin.Aud.SoundStatus IGetSoundStatusCommand.SoundStatus1
        {
            get
            {
                // Since && binds tighter than ||, the channel counts as on when it is on itself or
                // when the other channel is on with stimulus lock. XOR with reverse then inverts
                // the result when reverse is set. Unlike DemoDevice.GetSoundStatus1 there is no
                // free-field waiting status, so only On or Off is returned.
                var channel1On =
                    (sharedMembers.MeasurementSettings.Channel1On.Value ||
                     sharedMembers.MeasurementSettings.Channel2On.Value &&
                     sharedMembers.MeasurementSettings.StimLock.Value) ^
                    sharedMembers.MeasurementSettings.Channel1Reverse.Value;
                return channel1On ? BriteMex.Plugin.Aud.SoundStatus.On : BriteMex.Plugin.Aud.SoundStatus.Off;
            }
        }

        BriteMex.Plugin.Aud.SoundStatus IGetSoundStatusCommand.SoundStatus2
        {
            get
            {
                var channel2On =
                    (sharedMembers.MeasurementSettings.Channel2On.Value ||
                     sharedMembers.MeasurementSettings.Channel1On.Value &&
                     sharedMembers.MeasurementSettings.StimLock.Value) ^
                    sharedMembers.MeasurementSettings.Channel2Reverse.Value;
                return channel2On ? BriteMex.Plugin.Aud.SoundStatus.On : BriteMex.Plugin.Aud.SoundStatus.Off;
            }
        }
    }
}
