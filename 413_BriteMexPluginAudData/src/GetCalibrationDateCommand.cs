namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Command to get the calibration date for a transducer on a specified output socket.
    /// </summary>
    public class GetCalibrationDateCommand : AlligatorCommand, IDeviceCommand
    {
		internal SocketId socketId;

        /// <summary>
        /// Example: socket 2 gives "ENCD 2;".
        /// </summary>
        public override byte[] GetCommand()
        {
            string s = "ENCD " + ((int)this.socketId) + ";";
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
        /// Returns the stored string as the device reported it; it is not parsed into a date.
        /// </summary>
        public string CalibrationDate
        {
            get
			{
                return TheAlligatorSharedMembers.transducerCalibDate[(int)this.socketId];
			}
        }
    }
}
