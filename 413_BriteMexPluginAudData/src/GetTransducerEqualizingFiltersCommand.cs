/*
 * Builds the "ENTF" query for one output socket. The private properties read that socket's
 * equalizer filter for six signal kinds from shared state: pure tone, narrow band noise, narrow
 * band stimulus, speech noise, white noise and speech. The six kinds match the fields that
 * WriteTransducerEqualizingFilters sends.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// The GetTransducerEqualizingFilters command.
    /// </summary>
    public class GetTransducerEqualizingFiltersCommand : AlligatorCommand, IDeviceCommand
    {
		internal SocketId socketId;

        public override byte[] GetCommand()
        {
            // For example, socket value 4 gives "ENTF 4;".
            string s = "ENTF " + ((int)this.socketId) + ";";
            return System.Text.Encoding.ASCII.GetBytes(s);
        }

        public SocketId SocketId
        {
            get
			{
                return this.socketId;
			}
            set
			{
                this.socketId = value;
			}
        }

        /// <summary>
        /// Each filter property indexes its own shared array by the socket's number; all six follow
        /// the same pattern.
        /// </summary>
        private TransducerEqualizerFilters PureToneFilter
        {
            get
			{
                return TheAlligatorSharedMembers.pureToneFilters[(int)this.socketId];
			}
        }

        private TransducerEqualizerFilters NbnFilter
        {
            get
			{
                return TheAlligatorSharedMembers.nbnFilters[(int)this.socketId];
			}
        }

        private TransducerEqualizerFilters NbStimFilter
        {
            get
			{
                return TheAlligatorSharedMembers.nbStimFilters[(int)this.socketId];
			}
        }

        private TransducerEqualizerFilters SnFilter
        {
            get
			{
                return TheAlligatorSharedMembers.snFilters[(int)this.socketId];
			}
        }

        private TransducerEqualizerFilters WnFilter
        {
            get
			{
                return TheAlligatorSharedMembers.wnFilters[(int)this.socketId];
			}
        }

        private TransducerEqualizerFilters SpeechFilter
        {
            get
			{
                return TheAlligatorSharedMembers.speechFilters[(int)this.socketId];
			}
        }
    }
}
