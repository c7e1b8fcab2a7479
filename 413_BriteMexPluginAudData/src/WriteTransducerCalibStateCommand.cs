/*
 * Builds the "NCS" command that marks a socket's calibration as valid or not valid, with the flag
 * sent as 0 or 1.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// The write transducer calibration state command.
    /// </summary>
    public class WriteTransducerCalibStateCommand : AlligatorCommand, IDeviceCommand
    {
        internal SocketId socketId;

        /// <summary>
        /// Holds 1 for valid and 0 otherwise, ready to be written into the command text.
        /// </summary>
        internal int calibrationValid;

        public override byte[] GetCommand()
        {
            // For example, socket value 1 marked valid gives "NCS 1 1;".
            string s = "NCS " +
                       ((int)this.socketId) + " " +
                       this.calibrationValid + ";";

            return Encoding.ASCII.GetBytes(s);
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

        public bool CalibrationValid
        {
            get
			{
                // Only the value 1 reads as valid.
                return this.calibrationValid == 1;
			}

            set
			{
                if (value)
				{
                    this.calibrationValid = 1;
				}
				else
				{
                    this.calibrationValid = 0;
				}
			}
        }
    }
}
