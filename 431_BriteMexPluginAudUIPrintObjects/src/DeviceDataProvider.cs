using System;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    /// <summary>
    /// The audiometer facts printed with a measurement: the serial number and the date of last
    /// calibration of the audiometer its tone measurements were taken with.
    /// </summary>
    internal sealed class DeviceDataProvider
    {
        public static readonly DeviceDataProvider Instance = new DeviceDataProvider();

        /// <summary>Short or long date; empty when the calibration date is not known.</summary>
        public string GetCalibrationDate(IAudioMeasurement meas, bool shortFormat)
        {
            DateTime date = meas.Tone.DeviceInfo.DateOfLastCalibration;
            if (date == DateTime.MinValue)
            {
                return string.Empty;
            }
            return shortFormat ? date.ToShortDateString() : date.ToLongDateString();
        }

        public string GetSerialNumber(IAudioMeasurement meas)
        {
            return meas.Tone.DeviceInfo.SerialNumber;
        }
    }
}
