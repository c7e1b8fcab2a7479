/*
 * Holds a fixed set of default measurement settings. When DemoDevice executes this command, it
 * installs a fresh settings object built from those defaults as the device's shared settings. The
 * defaults are made in the field initializer and then adjusted once in the constructor, so every
 * later SetToDefault call starts from the same adjusted values. No settings-changed event is
 * raised here, so listeners are not told of the reset.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.Diagnostics;
    using BriteMex.Drivers;

    internal class AudiometerInitCommand : IAudiometerInitCommand
    {
        internal SharedMembersDemo sharedMembers;

        /// <summary>
        /// Built once per command instance, and only the constructor changes it afterwards.
        /// SetToDefault hands a new MeasurementSettings built from it to the shared state, never
        /// this object itself.
        /// </summary>
        internal MeasurementSettings defaultSettings = new MeasurementSettings(
            new MeasCond(
                AudiometerTestMode.Tone,
                ToneMeasurementType.BoneConduction,
                SpeechMeasurementType.PhoneticallyBalanced50WordList,
                TSignalOutput.BoneRight,
                TSignalOutput.BoneLeft,
                TSignalType.Tone,
                TSignalType.NarrowBandNoise,
                TTransType.TDH39,
                TTransType.TDH39,
                1,
                1),
            new TonePoint(1000, 1000, 200, 200, TPointStatus.Normal, false),
            new SpeechPoint(200, 200, 0, 0, AmbientNoiseStatus.ChannelOff),
            new SisiPoint(1000, 200, 10, 0, 0),
            new DLIPoint(1000, 200, 10),
            new MldPoint(1000, 200, 200, MldPresentationMode.Delta),
            new InterCom(),
            new StreamingCond(),
            new UserDefinedFrequencyRange(),
            true,
            false,
            WordListPlayMode.Continuous,
            WordCounterMode.IncorrectResponses,
            WordListMode.Words,
            0,
            0,
            0,
            false,
            false,
            false,
            false,
            AudiometerTestMode.Tone,
            MeasurementState.IDLE,
            MeasurementState.IDLE,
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
            FrequencyResolution.Octave,
            Audiometers.IDAGunnar);

        internal AudiometerInitCommand(SharedMembersDemo sharedMembers)
        {
            this.sharedMembers = sharedMembers;
            // These overrides apply on top of the initializer values, so they carry into every set
            // of defaults installed later. The chained assignment gives both weightings the same
            // value.
            this.defaultSettings.MeasCond.dBWeighting1 =
                this.defaultSettings.MeasCond.dBWeighting2 = TdBWeighting.Digital;

            defaultSettings.FiveUpTenDownTone = false;
            defaultSettings.FiveUpTenDownSpeech = false;

            defaultSettings.LastModifiedChannel = Channel.Channel1;

            defaultSettings.MaxFrequencyForFresh = 12500;
        }

        internal void SetToDefault()
        {
            // Replaces the shared object rather than editing it, so readers that go through
            // SharedMembersDemo on each access, such as GetMeasurementSettingsCommand and
            // DemoDevice's handlers, see the defaults on their next read.
            sharedMembers.MeasurementSettings = new MeasurementSettings(defaultSettings);
        }
    }
}
