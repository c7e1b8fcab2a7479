/*
 * Groups all speech measurements with a device info, the present aided condition, an emptiness
 * flag and default descriptions per measurement.
 */
using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    public interface ISpeechMeasurementAll
    {
        IDeviceInfo DeviceInfo { get; }
        IEnumerable<ISpeechMeasurement> SpeechMeasurements { get; }
        AidedCondition PresentAidedCondition { get; set; }
        bool IsEmpty { get; }
        string GetDefaultDescription(ISpeechMeasurement sm);
    }
}
