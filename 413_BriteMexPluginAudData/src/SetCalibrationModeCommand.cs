namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Switches the calibration/test mode on or off, or writes a new password (NCP); the device answers error 32 for a wrong password.
    /// </summary>
    public class SetCalibrationModeCommand : AlligatorCommand, IDeviceCommand
    {
        internal CalibrationCommand calibrationCommand;

        internal string password;

        public override byte[] GetCommand()
        {
            // Entering calibration with password "abc" gives "NCP 1 \"abc\";".
            string s = "NCP " + (int)this.calibrationCommand + " \"" + (this.password ?? string.Empty).Replace("\"", string.Empty) + "\";";

            return Encoding.ASCII.GetBytes(s);
        }

        public CalibrationCommand CalibrationCommand
        {
            get { return this.calibrationCommand; }
            set { this.calibrationCommand = value; }
        }

        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }
    }
}
