/*
 * Describes a data change carrying a new calibration date value.
 */
using System;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IAudiometricPropertiesCalibrationDateChange : IDataChange {
        DateTime CalibrationDate { get; set; }
    }
}
