/*
 * Defines the startup measurement settings of the manual demo audiometer. The constructor lets
 * AudiometerInitCommand run first, then replaces the inherited defaultSettings with one fully
 * spelled-out MeasurementSettings. It then adjusts a few members that are set after construction.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Data
{
    internal class ManualAudiometerInitCommand : AudiometerInitCommand
    {
        internal ManualAudiometerInitCommand(SharedMembersDemo sharedMembers) : base(sharedMembers)
        {
            // Both transducer types are TDH39P, the type DemoTransducerInfoProvider gives the
            // Tdh39 transducers, and the Audiometer argument at the end is Manual. Audiometer,
            // MinFreq and MaxFreq are the fields SetMeasurementSettingsCommandDemo refuses to
            // change away from their current values.
            defaultSettings = new MeasurementSettings(
               new MeasCond(
                   AudiometerTestMode.AudiometerMode, ToneMeasurementType.ManualMeasurement,
                   SpeechMeasurementType.ManualMeasurement, TSignalOutput.Headphones, TSignalOutput.TDH39Headphones,
                   TSignalType.Pulsed, TSignalType.SteadyState, TTransType.TDH39P,
                   TTransType.TDH39P, 1, 1),
               new TonePoint(1000, 1000, 200, 200, TPointStatus.Subthreshold, false),
               new SpeechPoint(200, 200, 0, 0, default(AmbientNoiseStatus)),
               new SisiPoint(1000, 200, 10, 0, 0),
               new DLIPoint(1000, 200, 10),
               new MldPoint(1000, 200, 200, MldPresentationMode.PresentationFullBoost),
               new InterCom { },
               new StreamingCond { },
               new UserDefinedFrequencyRange(),
               true,
               false,
               WordListPlayMode.Auto,
               WordCounterMode.PlusMinus,
               WordListMode.CUVA,
               0,
               0,
               0,
               false,
               false,
               false,
               false,
               AudiometerTestMode.AudiometerMode,
               MeasurementState.Off,
               MeasurementState.Off,
               -200,
               1200,
               -200,
               1200,
               900,
               900,
               50,
               50,
               50,
               false,
               false,
               125,
               20000,
               FrequencyResolution.AltRes,
               Audiometers.Manual
               );
            // The chained assignment sets both channel weightings to Auto on the MeasCond object
            // held by defaultSettings.
            defaultSettings.MeasCond.dBWeighting1 = defaultSettings.MeasCond.dBWeighting2 = TdBWeighting.Auto;
            defaultSettings.FiveUpTenDownTone = defaultSettings.FiveUpTenDownSpeech = false;
            defaultSettings.MeasCond.dBWeighting1 = defaultSettings.MeasCond.dBWeighting2 = TdBWeighting.Auto;
            // Marks Channel1 as the last modified channel in the defaults.
            defaultSettings.LastModifiedChannel = Channel.Channel1;
            defaultSettings.MaxFrequencyForFresh = 12500;
        }
    }
}
