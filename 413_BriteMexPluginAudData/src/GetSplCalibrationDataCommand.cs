namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Command to get SPL calibration data for a transducer on a specified output socket.
    /// </summary>
    public class GetSplCalibrationDataCommand : AlligatorCommand, IDeviceCommand, IGetSplCalibrationDataCommand
    {
		internal SocketId socketId;

		internal int frequency;

        /// <summary>
        /// The frequency is sent as a plain integer. Example: socket 1 at 1000 gives "ENCA 1
        /// 1000;".
        /// </summary>
        public override byte[] GetCommand()
        {
            string s = "ENCA " + ((int)this.socketId) + " " + this.frequency + ";";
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

        public int Frequency
        {
            get
			{
                return this.frequency;
			}
            set
			{
                this.frequency = value;
			}
        }

        /// <summary>
        /// Gets the speech noise SPL offset in dB.
        /// </summary>
        public int SpeechNoiseSplOffset
        {
            // Noise, white noise and speech offsets are indexed by socket only, since they do not
            // depend on Frequency.
            get
			{
                return TheAlligatorSharedMembers.speechNoiseSplOffset[(int)this.socketId];
			}
        }

        /// <summary>
        ///  Gets the white noise SPL offset in dB.
        /// </summary>
        public int WhiteNoiseSplOffset
        {
            get
			{
                return TheAlligatorSharedMembers.whiteNoiseSplOffset[(int)this.socketId];
			}
        }

        /// <summary>
        /// Gets the speech SPL offset in dB.
        /// </summary>
        public int SpeechSplOffset
        {
            get
			{
                return TheAlligatorSharedMembers.speechSplOffset[(int)this.socketId];
			}
        }

        /// <summary>
        /// Gets the tone SPL offset in dB.
        /// </summary>
        public int ToneSplOffset
        {
            get
			{
                // Per-frequency tables are indexed through FreqToIndex, so Frequency has to be a
                // value that FreqToIndex maps. It should also match the frequency sent in the last
                // command.
                return TheAlligatorSharedMembers.toneSplOffset[(int)this.socketId, AlligatorSharedMembers.FreqToIndex(this.frequency)];
			}
        }

        /// <summary>
        /// Gets the narrow band noise SPL offset in dB.
        /// </summary>
        public int NbnSplOffset
        {
            get
			{
                return TheAlligatorSharedMembers.nbnSplOffset[(int)this.socketId, AlligatorSharedMembers.FreqToIndex(this.frequency)];
			}
        }

        /// <summary>
        /// Gets the narrow band stimulus SPL offset in dB.
        /// </summary>
        public int NbStimSplOffset
        {
            get
			{
				return TheAlligatorSharedMembers.nbStimSplOffset[(int)this.socketId, AlligatorSharedMembers.FreqToIndex(this.frequency)];
			}
        }
    }
}
