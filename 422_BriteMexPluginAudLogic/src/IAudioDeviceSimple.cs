/*
 * Exposes a reduced audiometer view: connection and capability flags, the audiometer kind, reading
 * and setting measurement settings, manual storing of points and deleting curves.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic {
    public interface IAudioDeviceSimple {
        bool Connected { get; }
        bool CanBeControlled { get; }
        bool CanStoreSpeechData { get; }
        bool CanSetSpeechMeasurementType { get; }
        Audiometers Audiometer { get; }

        /// <summary>
        /// Settings are available through an out parameter or as a return value.
        /// </summary>
        void GetMeasurementSettings(out IMeasurementSettings measurementSettings);
        IMeasurementSettings GetMeasurementSettings();
        void SetMeasurementSettings(MeasurementSettings measurementSettings);
        void StoreDataManual(DataModifyType dataModifyType, IMeasCond measCond, ITonePoint tonePoint, ISpeechPoint speechPoint, ISisiPoint sisiPoint, IDLIPoint dliPoint, IMldPoint mldPoint);
        void DeleteCurve();
        void DeleteCurve(IMeasurementSettings measurementSettings);
    }
}
