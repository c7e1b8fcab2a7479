namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Command to get HL calibration data for a transducer on a specified output socket.
    /// </summary>
    public class GetHlCalibrationDataCommand : AlligatorCommand, IDeviceCommand
    {
        // ReSharper disable InconsistentNaming

        // disables Resharper warnings on non standard member naming rules
        internal SocketId socketId;

        // disables Resharper warnings on non standard member naming rules
        // ReSharper enable InconsistentNaming
        internal int frequency;

        /// <summary>
        /// Example: socket 1 at 500 gives "ENCH 1 500;".
        /// </summary>
        public override byte[] GetCommand()
        {
            string s = "ENCH " + ((int)this.socketId) + " " + this.frequency + ";";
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
        /// Gets the speech noise HL offset in dB
        /// </summary>
        public int SpeechNoiseHlOffset
        {
            get
			{
                return TheAlligatorSharedMembers.speechNoiseHlOffset[(int)this.socketId];
			}
        }

        /// <summary>
        /// Gets the tone HL offset in dB.
        /// </summary>
        public int ToneHlOffset
        {
            get
            {
                // Indexed by socket and by the frequency index from FreqToIndex.
                return TheAlligatorSharedMembers.toneHlOffset[
                    (int)this.socketId, AlligatorSharedMembers.FreqToIndex(this.frequency)];
            }
        }

        /// <summary>
        /// Gets the narrow band noise HL offset in dB.
        /// </summary>
        public int NbnHlOffset
        {
            get
            {
                // This table is indexed by frequency only, so the result is the same for every
                // socket.
                return TheAlligatorSharedMembers.nbnHlOffset[AlligatorSharedMembers.FreqToIndex(this.frequency)];
            }
        }

        /// <summary>
        /// Gets the narrow band stimulus HL offset in dB.
        /// </summary>
        public int NbStimHlOffset
        {
            get
			{
                return TheAlligatorSharedMembers.nbStimHlOffset[(int)this.socketId, AlligatorSharedMembers.FreqToIndex(this.frequency)];
			}
        }
    }
}
