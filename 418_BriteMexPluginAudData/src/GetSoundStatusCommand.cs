/*
 * Sends nothing and derives an on/off sound status for each of two channels from the shared
 * channel and reverse flags.
 */
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    // This class is used to compute the sound status value for communicate with the UI class.
    class GetSoundStatusCommand : IteraCommand, IGetSoundStatusCommand
    {
        #region IDeviceCommand Members

        internal SharedMembers sharedMembers;
        internal GetSoundStatusCommand(SharedMembers sharedMembers)
        {
            this.sharedMembers = sharedMembers;
        }

        public override byte[] GetCommand()
        {
            return null;
        }
        #endregion

        #region IGetSoundStatus Members

        /// <summary>
        /// Explicit implementation, so it is reachable only through the interface. The flags are
        /// XORed: on without reverse gives On, on with reverse gives Off, off with reverse gives
        /// On, and off without reverse gives Off.
        /// </summary>
        SoundStatus IGetSoundStatusCommand.SoundStatus1
        {
            get
            {
                if (sharedMembers.channel1On ^ sharedMembers.channel1Reverse)
                    return SoundStatus.On;
                else
                    return SoundStatus.Off;
            }
        }

        /// <summary>
        /// Applies the same XOR rule to the channel 2 flags.
        /// </summary>
        SoundStatus IGetSoundStatusCommand.SoundStatus2
        {
            get
            {
                if (sharedMembers.channel2On ^ sharedMembers.channel2Reverse)
                    return SoundStatus.On;
                else
                    return SoundStatus.Off;
            }
        }

        #endregion
    }
}
