/*
 * Builds the "NCA" command that writes SPL calibration offsets for one socket and frequency. A
 * flag chooses whether the values are stored in EEPROM. WriteHlCalibrationDataCommand reuses these
 * fields for "NCH" and leaves out nbnOffset.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Class with members for writing SPL calibration data to the DSP.
    /// </summary>
    public class WriteSplCalibrationDataCommand : AlligatorCommand, IDeviceCommand
    {
        /// <summary>
        /// Kept as 0 or 1 so it can be written straight into the command text; the EepromWrite
        /// property converts to and from bool.
        /// </summary>
        internal int eepromWrite;

        internal SocketId socketId;

        internal int frequency;

        internal int offset;

        internal int nbnOffset;

        internal int nbStimOffset;

        public override byte[] GetCommand()
        {
            // Fields go in a fixed order: eeprom flag, socket, frequency, offset, nbn offset and
            // nb stim offset. For example, values 1, 0, 1000, -3, 2, 4 give "NCA 1 0 1000 -3 2
            // 4;".
            string s = "NCA " +
                       this.eepromWrite + " " +
                       ((int)this.socketId) + " " +
                       this.frequency + " " +
                       this.offset + " " +
                       this.nbnOffset + " " +
                       this.nbStimOffset + ";";

            return Encoding.ASCII.GetBytes(s);
        }

        public bool EepromWrite
        {
            get
			{
                // Only the value 1 counts as true.
                return this.eepromWrite == 1;
			}

            set
			{
                if (value)
				{
                    this.eepromWrite = 1;
				}
				else
				{
                    this.eepromWrite = 0;
				}
			}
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

        public int Offset
        {
            get
			{
                return this.offset;
			}
            set
			{
                this.offset = value;
			}
        }

        public int NbnOffset
        {
            get
			{
                return this.nbnOffset;
			}
            set
			{
                this.nbnOffset = value;
			}
        }

        public int NbStimOffset
        {
            get
			{
                return this.nbStimOffset;
			}
            set
			{
                this.nbStimOffset = value;
			}
        }
    }
}
