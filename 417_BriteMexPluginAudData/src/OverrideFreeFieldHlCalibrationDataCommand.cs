/*
 * Accepts a frequency, an offset and an optional channel for overriding free-field HL calibration.
 * The values are only stored, and no code in this class acts on them.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class OverrideFreeFieldHlCalibrationDataCommand : IOverrideFreeFieldHlCalibrationDataCommand
    {
        #region IOverrideFreeFieldHlCalibrationDataCommand Members

        int IOverrideFreeFieldHlCalibrationDataCommand.Frequency { get; set; }

        double IOverrideFreeFieldHlCalibrationDataCommand.Offset { get; set; }

        Channel? IOverrideFreeFieldHlCalibrationDataCommand.Channel { get; set; }

        #endregion
    }
}
