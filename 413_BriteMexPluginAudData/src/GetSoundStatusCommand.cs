namespace BriteMex.Plugin.Aud.Data
{
    using System.Globalization;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// The sound status of both channels as the last RCE reply gave it; it sends nothing.
    /// </summary>
    internal class GetSoundStatusCommand : AlligatorCommand, IGetSoundStatusCommand
    {
        public override byte[] GetCommand()
        {
            return null;
        }

        public SoundStatus SoundStatus1
        {
            get { return TheAlligatorSharedMembers.soundStatus1; }
        }

        public SoundStatus SoundStatus2
        {
            get { return TheAlligatorSharedMembers.soundStatus2; }
        }
    }
}
