namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Writes the calibration date of the transducer on a socket (NCD, read back with ENCD).
    /// </summary>
    public class WriteTransducerCalibDateCommand : AlligatorCommand, IDeviceCommand
    {
        internal SocketId socketId;

        internal string transducerCalibrationDate;

        public override byte[] GetCommand()
        {
            // Socket 2 gives "NCD 2 \"24-12-2020 10:00:00\";" (dd-MM-yyyy HH:mm:ss, as the NCD reply is parsed).
            string s = "NCD " + (int)this.socketId + " \"" + (this.transducerCalibrationDate ?? string.Empty).Replace("\"", string.Empty) + "\";";

            return Encoding.ASCII.GetBytes(s);
        }

        public SocketId SocketId
        {
            get { return this.socketId; }
            set { this.socketId = value; }
        }

        public string TransducerCalibrationDate
        {
            get { return this.transducerCalibrationDate; }
            set { this.transducerCalibrationDate = value; }
        }
    }
}
