/*
 * Accepts a channel and a calibration state but discards both. Reads always return Channel1 and
 * true, whatever was written before.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class OverrideWriteTransducerCalibStateCommand : IOverrideWriteTransducerCalibStateCommand
    {
        #region IOverrideWriteTransducerCalibStateCommand Members

        Channel? IOverrideWriteTransducerCalibStateCommand.Channel
        {
            get { return Channel.Channel1; }
            // The setter is empty, so writing a value and then reading it back does not
            // round-trip.
            set { }
        }

        bool IOverrideWriteTransducerCalibStateCommand.CalibrationValid
        {
            get { return true; }
            set { }
        }

        #endregion
    }
}
