namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;

    /// <summary>
    /// Class with members for writing HL calibration data to the DSP.
    /// </summary>
    public class WriteHlCalibrationDataCommand : WriteSplCalibrationDataCommand
    {
        /// <summary>
        /// Same argument layout as the SPL command, but without the narrow band noise offset.
        /// NbnOffset is never sent here. Example: "NCH 1 1 1000 5 3;".
        /// </summary>
        public override byte[] GetCommand()
        {
            string s = "NCH " +
                       this.eepromWrite + " " +
                       ((int)this.socketId) + " " +
                       this.frequency + " " +
                       this.offset + " " +
                       this.nbStimOffset + ";";

            return Encoding.ASCII.GetBytes(s);
        }
    }
}
