/*
 * Builds the ASCII text commands sent to the device for equalizer, speaker-mode and calibration
 * settings. Each class holds its arguments in properties, and its GetCommand override formats them
 * as a mnemonic followed by space-separated values and a closing semicolon. Enum arguments go out
 * as their integer values and bools as 1 or 0. Set the properties before calling GetCommand,
 * because unset ints send 0 and unset enums send their zero member, Phone or BB. Two classes reach
 * outside the command: the read command exposes an array held in SharedMembers, and the
 * calibration flag copies its value onto the device object.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System.Text;
    using BriteMex.Drivers;

    #region Set Commands
    #region Equalizer non-bitfunnel commands
    /// <summary>
    /// Packs SignalOutput and exactly fifteen scaling values into one NEN command. EqualizerScaling
    /// must be non-null and hold at least 15 entries, otherwise indexing throws; any entries past
    /// the fifteenth are never sent.
    /// </summary>
    public class SetEqualizerNbParamsCommand : SparcCommand, IDeviceCommand
    {
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns>The command to send to a device.</returns>
        public override byte[] GetCommand()
        {
            // Example: SignalOutput Bone (2) with scalings 0 to 14 gives "NEN 2 0 1 2 ... 14;".
            string commandString = "NEN " + (int)this.SignalOutput;
            // The count is fixed at 15 rather than taken from the array length, matching the
            // 15-entry EqualizerNbScaling table in the shared members.
            for (int i = 0; i < 15; i++)
            {
                commandString += " " + this.EqualizerScaling[i];
            }
            commandString += ";";
            return Encoding.ASCII.GetBytes(commandString);
        }

        /// <summary>
        /// Gets or sets the signal output.
        /// </summary>
        /// <value>The signal output.</value>
        public SparcOutput SignalOutput { get; set; }


        /// <summary>
        /// Gets or sets the equalizer scaling.
        /// </summary>
        /// <value>The equalizer scaling.</value>
        public int[] EqualizerScaling { get; set; }
    }
    #endregion
    #region Bitfunnel commands

    /// <summary>
    /// Reads the equalizer NB parameters command.
    /// </summary>
    public class ReadEqualizerNbParamsCommand : SparcCommand, IDeviceCommand
    {
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns>The command to send to a device.</returns>
        public override byte[] GetCommand()
        {
            // Sends only the output number, for example "ENEN 3;" for FF1. No scaling values are
            // sent, and the reply is not parsed in this class.
            return Encoding.ASCII.GetBytes("ENEN " + (int)this.SignalOutput + ";");
        }

        /// <summary>
        /// Gets or sets the signal output.
        /// </summary>
        /// <value>The signal output.</value>
        public SparcOutput SignalOutput { get; set; }


        /// <summary>
        /// Gets the equalizer scaling.
        /// </summary>
        /// <value>The equalizer scaling.</value>
        public int[] EqualizerScaling
        {
            // Returns the shared array reference itself, not a copy, so callers see whatever is
            // later written into SharedMembers.EqualizerNbScaling and can modify it.
            get { return this.SharedMembers.EqualizerNbScaling; }
        }
    }
    #endregion
    #region BB and FF SparcCommands
    /// <summary>
    /// Names which output and which equalizer type to act on; EqualizerType is sent as its number,
    /// BB 0, BBFF 1, NB 2.
    /// </summary>
    public class SaveEqualizerDataCommand : SparcCommand, IDeviceCommand
    {
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns>The command to send to a device.</returns>
        public override byte[] GetCommand()
        {
            // Example: Inserts with NB formats as "NEW 1 2;".
            return Encoding.ASCII.GetBytes("NEW " + (int)this.SignalOutput + " " + (int)this.EqualizerType + ";");
        }

        /// <summary>
        /// Gets or sets the signal output.
        /// </summary>
        /// <value>The signal output.</value>
        public SparcOutput SignalOutput { get; set; }


        /// <summary>
        /// Gets or sets the type of the equalizer.
        /// </summary>
        /// <value>The type of the equalizer.</value>
        public EqualizerType EqualizerType { get; set; }
    }
    #endregion

    /// <summary>
    /// Sends three plain integers for one speaker: FFx, EqScaling and BitwiseShift.
    /// </summary>
    public class WriteSpeakerModeEqMiscCommand : AlligatorCommand, IDeviceCommand
    {
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns>The command to send to a device.</returns>
        public override byte[] GetCommand()
        {
            // Example: FFx 1, EqScaling 200 and BitwiseShift 3 give "SWM 1 200 3;".
            return Encoding.ASCII.GetBytes(string.Format("SWM {0} {1} {2};", this.FFx, this.EqScaling, this.BitwiseShift));
        }


        /// <summary>
        /// Gets or sets the ff x.
        /// </summary>
        /// <value>The ff x.</value>
        public int FFx { get; set; }

        /// <summary>
        /// Gets or sets the eq scaling.
        /// </summary>
        /// <value>The eq scaling.</value>
        public int EqScaling { get; set; }

        /// <summary>
        /// Gets or sets the bitwise shift.
        /// </summary>
        /// <value>The bitwise shift.</value>
        public int BitwiseShift { get; set; }
    }

    public class WriteSpeakerModeEqValidCommand : AlligatorCommand, IDeviceCommand
    {
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns>The command to send to a device.</returns>
        public override byte[] GetCommand()
        {
            // Convert.ToByte turns true into 1 and false into 0, so FFx 2 with valid true gives
            // "SWV 2 1;".
            return Encoding.ASCII.GetBytes(string.Format("SWV {0} {1};", this.FFx, System.Convert.ToByte(this.valid)));
        }


        /// <summary>
        /// Gets or sets the ff x.
        /// </summary>
        /// <value>The ff x.</value>
        public int FFx { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool valid { get; set; }
    }

    public class WriteSpeakerModeEqDataCommand : AlligatorCommand, IDeviceCommand
    {
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns>The command to send to a device.</returns>
        public override byte[] GetCommand()
        {
            // Carries only the speaker number, for example "SWE 1;".
            return Encoding.ASCII.GetBytes("SWE " + this.FFx + ";");
        }


        /// <summary>
        /// Gets or sets the ff x.
        /// </summary>
        /// <value>The ff x.</value>
        public int FFx { get; set; }
    }

    public class WriteSpeakerModeOutputConfigCommand : AlligatorCommand, IDeviceCommand
    {
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns>The command to send to a device.</returns>
        public override byte[] GetCommand()
        {
            // Both bools become 1 or 0 in order, so stereo on with line out off gives "SWC 1 0;".
            return Encoding.ASCII.GetBytes(string.Format("SWC {0} {1};", System.Convert.ToByte(this.StereoMode), System.Convert.ToByte(this.LineOut)));
        }


        /// <summary>
        /// Gets or sets a value indicating whether [stereo mode].
        /// </summary>
        /// <value><c>true</c> if [stereo mode]; otherwise, <c>false</c>.</value>
        public bool StereoMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [line out].
        /// </summary>
        /// <value><c>true</c> if [line out]; otherwise, <c>false</c>.</value>
        public bool LineOut { get; set; }
    }

    /// <summary>
    /// Sends one packet of six equalizer coefficients for a speaker, with PacketNo telling the
    /// packets apart.
    /// </summary>
    public class DownloadSpeakerEqCommand : AlligatorCommand, IDeviceCommand
    {
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns>The command to send to a device.</returns>
        public override byte[] GetCommand()
        {
            // Coefficients must be non-null with at least six entries, since indices 0 to 5 are
            // read directly. The strings are inserted verbatim, so their number format is the
            // caller's responsibility. A null entry formats as empty text.
            return Encoding.ASCII.GetBytes(string.Format("NEC {0} {1} {2} {3} {4} {5} {6} {7};", this.FFx, this.PacketNo, this.Coefficients[0], this.Coefficients[1], this.Coefficients[2], this.Coefficients[3], this.Coefficients[4], this.Coefficients[5]));
        }


        /// <summary>
        /// Gets or sets the ff x.
        /// </summary>
        /// <value>The ff x.</value>
        public int FFx { get; set; }

        /// <summary>
        /// Gets or sets the packet no.
        /// </summary>
        /// <value>The packet no.</value>
        public int PacketNo { get; set; }

        /// <summary>
        /// Gets or sets the coefficients.
        /// </summary>
        /// <value>The coefficients.</value>
        public string[] Coefficients { get; set; }
    }

    public class WriteSpeakerTalkBackMicOffsetCommand : AlligatorCommand, IDeviceCommand
    {
        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns>The command to send to a device.</returns>
        public override byte[] GetCommand()
        {
            // Offset is sent as an integer and Date is inserted unchanged between double quotes,
            // for example "SWT 5 \"x\";".
            return Encoding.ASCII.GetBytes(string.Format("SWT {0} \"{1}\";", this.Offset, this.Date));
        }


        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public int Offset { get; set; }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>The date.</value>
        public string Date { get; set; }
    }

    /// <summary>
    /// The calibration flag command is tied to one device object, so setting Flag updates both the
    /// command text and that device's state.
    /// </summary>
    internal class SetPortableSpeechCalibrationFlag : AlligatorCommand, ISetPortableSpeechCalibrationFlag, IDeviceCommand
    {
        private SparcAudDevice sparcAudDevice;

        private bool flag;

        /// <summary>
        /// The device must be non-null, because the Flag setter writes to it.
        /// </summary>
        public SetPortableSpeechCalibrationFlag(SparcAudDevice sparcAudDevice)
        {
            this.sparcAudDevice = sparcAudDevice;
        }

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <returns>The command to send to a device.</returns>
        public override byte[] GetCommand()
        {
            // Example: a true flag gives "PSC 1 ;". GetCommand reads only the private field and
            // not the device.
            return Encoding.ASCII.GetBytes(string.Format("PSC {0} ;", (this.flag ? 1 : 0)));
        }

        /// <summary>
        /// Gets or sets the calibration flag.
        /// </summary>
        /// <value>
        /// The calibration flag.
        /// </value>
        public bool Flag
        {
            get { return this.flag; }
            set
            {
                this.flag = value;
                // The field is set first, so the device always receives the same value that
                // GetCommand will send. Writing the field directly would skip this mirror.
                this.sparcAudDevice.PortableSpeechCalibrationFlag = this.flag;
            }
        }
    }

    #endregion
}
