/*
 * Holds a frequency, an optional channel and three free-field calibration offsets: general, NbStim
 * and Nbn. They are explicit interface properties, so they are reachable only through the
 * interface, and this class only stores them.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class OverrideFreefieldCalibrationCommand : IOverrideFreefieldCalibrationCommand
    {
        #region IOverrideFreefieldCalibrationCommand Members

        int IOverrideFreefieldCalibrationCommand.Frequency { get; set; }

        double IOverrideFreefieldCalibrationCommand.NbStimOffset { get; set; }

        double IOverrideFreefieldCalibrationCommand.Offset { get; set; }

        double IOverrideFreefieldCalibrationCommand.NbnOffset { get; set; }

        Channel? IOverrideFreefieldCalibrationCommand.Channel { get; set; }

        #endregion
    }
}
