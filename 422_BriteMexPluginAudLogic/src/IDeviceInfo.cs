/*
 * Gives make and model read-only, while serial number and calibration date are writable.
 */
using System;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IDeviceInfo : ICloneable {
        string SerialNumber { get; set; }
        string MakeModel { get; }
        DateTime DateOfLastCalibration { get; set; }
    }
}
