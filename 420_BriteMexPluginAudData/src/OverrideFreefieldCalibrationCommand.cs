/*
 * Sets up an inherited SPL calibration write for the portable speech socket that does not write to
 * EEPROM, and exposes frequency, three offsets and channel through explicit interface members.
 * Each offset is stored as an integer in tenths. A stored 1800 marks an unset offset, which the
 * interface shows as double.NaN. Channel maps Left and Right onto the two portable speech socket
 * ids.
 */
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.Data
{
    class OverrideFreefieldCalibrationCommand : WriteSplCalibrationDataCommand, IOverrideFreefieldCalibrationCommand
    {
        /// <summary>
        /// All three offsets start at the 1800 marker, so each reads as NaN until it is set.
        /// Frequency starts at 0 on the Left socket.
        /// </summary>
        internal OverrideFreefieldCalibrationCommand()
        {
            base.EepromWrite = false;
            base.SocketId = SocketId.PortableSpeech;
            base.Frequency = 0;
            base.Offset = 1800;
            base.NbnOffset = 1800;
            base.NbStimOffset = 1800;
        }
        
        #region IOverrideFreefieldCalibrationCommand implementation

        int IOverrideFreefieldCalibrationCommand.Frequency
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

        double IOverrideFreefieldCalibrationCommand.NbStimOffset
        {
            get
            {
                // Any value other than the marker is in tenths, so a stored 655 reads as 65.5.
                if (base.NbStimOffset == 1800)
                {
                    return double.NaN;
                }
                else
                {
                    return base.NbStimOffset / 10.0;
                }
            }
            set
            {

                // NaN restores the marker. Other values are truncated, so 65.58 stores 655. A
                // value of 180.0 also stores 1800 and so reads back as NaN.
                if (double.IsNaN(value))
                {
                    base.NbStimOffset = 1800;
                }
                else
                {
                    base.NbStimOffset = (int)(value * 10.0);
                }
                
            }
        }

        double IOverrideFreefieldCalibrationCommand.Offset
        {
            get
            {
                if (base.Offset == 1800)
                {
                    return double.NaN;
                }
                else
                {
                    return base.Offset / 10.0;
                }
            }
            set
            {

                if (double.IsNaN(value))
                {
                    base.Offset = 1800;
                }
                else
                {
                    base.Offset = (int)(value * 10.0);
                }

            }
        }

        /// <summary>
        /// Sockets other than the two portable speech ids read as null.
        /// </summary>
        Channel? IOverrideFreefieldCalibrationCommand.Channel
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
                // Null, or any channel other than Right, falls back to the Left socket.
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

        /// <summary>
        /// Follows the same NaN marker and tenths rules as Offset and NbStimOffset.
        /// </summary>
        double IOverrideFreefieldCalibrationCommand.NbnOffset
        {
            get
            {
                if (base.NbnOffset == 1800)
                {
                    return double.NaN;
                }
                else
                {
                    return base.NbnOffset / 10.0;
                }
            }
            set
            {

                if (double.IsNaN(value))
                {
                    base.NbnOffset = 1800;
                }
                else
                {
                    base.NbnOffset = (int)(value * 10.0);
                }

            }

        }
        #endregion
    }
}
