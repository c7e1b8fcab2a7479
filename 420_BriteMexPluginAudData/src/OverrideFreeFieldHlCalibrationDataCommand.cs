/*
 * Sets up an inherited HL calibration write for the portable speech socket that does not write to
 * EEPROM, and exposes its settings through explicit interface members. The offset is stored as an
 * integer in tenths and shown as a double, and the nullable channel maps onto the two portable
 * speech socket ids.
 */
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Sets the HL calibration data for the free-field calibration case
    /// </summary>
    class OverrideFreeFieldHlCalibrationDataCommand : WriteHlCalibrationDataCommand, IOverrideFreeFieldHlCalibrationDataCommand
    {
        /// <summary>
        /// Starts on the Left socket at frequency 0 with a stored offset of 400, which the
        /// interface reads as 40.0.
        /// </summary>
        internal OverrideFreeFieldHlCalibrationDataCommand()
            : base()
        {
            base.EepromWrite = false;
            base.SocketId = SocketId.PortableSpeech;
            base.Frequency = 0;
            base.Offset = 400;
        }

        #region IOverrideFreeFieldHlCalibrationDataCommand implementation

        int IOverrideFreeFieldHlCalibrationDataCommand.Frequency
        {
            get
            {
                return base.Frequency;
            }
            set
            {
                base.Frequency = value;
            }
        }

        double IOverrideFreeFieldHlCalibrationDataCommand.Offset
        {
            get
            {
                return base.Offset / 10.0;
            }
            set
            {
                // Scaling then casting truncates toward zero, so 12.37 stores 123 and reads back
                // as 12.3, and -1.25 stores -12.
                base.Offset = (int)(value * 10.0);
            }
        }

        /// <summary>
        /// Any socket other than the two portable speech ids reads as null.
        /// </summary>
        Channel? IOverrideFreeFieldHlCalibrationDataCommand.Channel
        {
            get
            {
                if (base.SocketId == SocketId.PortableSpeech)
                {return Channel.Left;}
                else if (base.SocketId == SocketId.PortableSpeechNbn)
                {return Channel.Right;}
                return null;
            }
            set
            {
                // Null, and any channel other than Right, selects the Left socket, so setting null
                // reads back as Left, not null.
                if (value != null)
                {
                    if (value == Channel.Left)
                    {base.SocketId = SocketId.PortableSpeech;}
                    else if (value == Channel.Right)
                    {base.SocketId = SocketId.PortableSpeechNbn;}
                    else
                    {
                        base.SocketId = SocketId.PortableSpeech;
                    }
                }
                else
                {
                    base.SocketId = SocketId.PortableSpeech;
                }
            }
        }

        #endregion
    }
}
