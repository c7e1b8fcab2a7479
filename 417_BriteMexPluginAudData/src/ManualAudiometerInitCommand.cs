using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Default settings for the simulated manual audiometer, built in full instead of adjusting the
    /// defaults from the base command.
    /// </summary>
    internal class ManualAudiometerInitCommand : AudiometerInitCommand
    {
        internal ManualAudiometerInitCommand(SharedMembersDemo sharedMembers) : base(sharedMembers)
        {
            // Tone and speech levels share the range -200 to 1200 with a stimulus maximum of 900;
            // the frequency range 125 to 20000 matches the demo transducer entries.
            defaultSettings = new MeasurementSettings(
               measCond: new MeasCond(
                   AudiometerTestMode.AudiometerMode, ToneMeasurementType.ManualMeasurement,
                   SpeechMeasurementType.ManualMeasurement, TSignalOutput.Headphones, TSignalOutput.TDH39Headphones,
                   TSignalType.Pulsed, TSignalType.SteadyState, TTransType.TDH39P,
                   TTransType.TDH39P, 1, 1),
               tonePoint: new TonePoint(f: 1000, level: 1000, levelMax: 200, stimLevelMax: 200, status: TPointStatus.Subthreshold, masking: false),
               speechPoint: new SpeechPoint(200, 200, 0, 0, default(AmbientNoiseStatus)),
               sisiPoint: new SisiPoint(f: 1000, level: 200, nbnLevelRelHl: 10, deadCounter: 0, deadStim: 0),
               dliPoint: new DLIPoint(1000, 200, 10),
               mldPoint: new MldPoint(fMld: 1000, levelMld: 200, levelRefMld: 200, mode: MldPresentationMode.PresentationFullBoost),
               talk: new InterCom { },
               sc: new StreamingCond { },
               aj2: new UserDefinedFrequencyRange(),
               useAudiometricZeroCorrection: true,
               showAmbientNoise: false,
               playMode: WordListPlayMode.Auto,
               wordScoreMode: WordCounterMode.PlusMinus,
               wordListMode: WordListMode.CUVA,
               wordListNo: 0,
               speechFilter: 0,
               wordSubListNo: 0,
               useHighFrequencyPreEmphasis: false,
               showPresentationsMonitor: false,
               highFrequencyCuvaEnabled: false,
               triSurfaceSpeechEnabled: false,
               TestMode: AudiometerTestMode.AudiometerMode,
               HflMode: MeasurementState.Off,
               RfsMode: MeasurementState.Off,
               minLevelSpeech: -200,
               maxLevelSpeech: 1200,
               minLevelTone: -200,
               maxLevelTone: 1200,
               maxStimTone: 900,
               maxStimSpeech: 900,
               minMaskingTone: 50,
               minMaskingSpeech: 50,
               plusTinnitus: 50,
               useCalibratedWordList: false,
               useCombinedTriSurfaceList: false,
               minFreq: 125,
               maxFreq: 20000,
               frequencyResolution: FrequencyResolution.AltRes,
               audiometer: Audiometers.Manual
               );
            // These assignments run after construction because the weighting, the step rule, the
            // last channel and the fresh-noise frequency limit are not constructor parameters.
            defaultSettings.MeasCond.dBWeighting1 = defaultSettings.MeasCond.dBWeighting2 = TdBWeighting.Auto;
            defaultSettings.FiveUpTenDownTone = defaultSettings.FiveUpTenDownSpeech = false;
            defaultSettings.MeasCond.dBWeighting1 = defaultSettings.MeasCond.dBWeighting2 = TdBWeighting.Auto;
            defaultSettings.LastModifiedChannel = Channel.Channel1;
            // Kept below the maxFreq of 20000.
            defaultSettings.MaxFrequencyForFresh = 12500;
        }
    }
}
