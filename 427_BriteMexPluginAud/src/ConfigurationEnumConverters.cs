using NorsaVel.BinarySerializer;
using BriteMex.LowLevelUtility;
using BriteMex.License;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Speech stimulus choices: the sources and the microphone.
    /// </summary>
    public class SpeechSignalEnumTypeConverter : EnumTypeConverter
    {
        private SpeechSignalEnumTypeConverter()
            : base(typeof(Enumx))
        {
            this.Hide(Signal.Tone);
            this.Hide(Signal.Warble);
            this.Hide(Signal.NBN_Masking);
            this.Hide(Signal.NBN_Stimulus);
            this.Hide(Signal.SpeechNoise);
            this.Hide(Signal.WhiteNoise);
            this.Hide(Signal.TEN);
            this.Hide(Signal.ISTS);
        }
    }

    /// <summary>
    /// Masking choices for tone tests: the noises; TEN only with its licensed feature.
    /// </summary>
    public class ToneMaskingSignalT2EnumTypeConverter : EnumTypeConverter
    {
        private ToneMaskingSignalT2EnumTypeConverter()
            : base(typeof(Enumx))
        {
            this.Hide(Signal.Tone);
            this.Hide(Signal.Warble);
            this.Hide(Signal.NBN_Stimulus);
            this.Hide(Signal.Mic);
            this.Hide(Signal.SourceA);
            this.Hide(Signal.SourceB);
            this.Hide(Signal.ISTS);
            if (LazySingletonBase<FeatureLicenseControl>.Instance.IsFeatureEnabled(ControledFeatures.ENDBOSModule) != true)
            {
                this.Hide(Signal.TEN);
            }
        }
    }

    /// <summary>
    /// Masking noise for tone tests; TEN only with its licensed feature.
    /// </summary>
    public class ToneNoiseTypeEnumTypeConverter : EnumTypeConverter
    {
        public ToneNoiseTypeEnumTypeConverter()
            : base(typeof(Enumx))
        {
            if (LazySingletonBase<FeatureLicenseControl>.Instance.IsFeatureEnabled(ControledFeatures.ENDBOSModule) != true)
            {
                this.Hide(MaskingNoiseType.TEN);
            }
        }
    }

    /// <summary>
    /// Masking noise for speech tests: narrow band noise and TEN are tone maskers.
    /// </summary>
    public class SpeechNoiseTypeEnumTypeConverter : EnumTypeConverter
    {
        public SpeechNoiseTypeEnumTypeConverter()
            : base(typeof(Enumx))
        {
            this.Hide(MaskingNoiseType.NBN);
            this.Hide(MaskingNoiseType.TEN);
        }
    }

    /// <summary>
    /// Aided conditions of speech tests.
    /// </summary>
    public class SpeechAidedConditionEnumTypeConverter : EnumTypeConverter
    {
        private SpeechAidedConditionEnumTypeConverter()
            : base(typeof(Enumx))
        {
        }
    }

    /// <summary>
    /// Speech measurement types.
    /// </summary>
    public class SpeechMeasurementTypeConverter : EnumTypeConverter
    {
        private SpeechMeasurementTypeConverter()
            : base(typeof(Enumx))
        {
        }
    }

    /// <summary>
    /// Transducers of the lip-reading test: no bone conductor.
    /// </summary>
    public class LipReadTransducerConverter : EnumTypeConverter
    {
        private LipReadTransducerConverter()
            : base(typeof(Enumx))
        {
            this.Hide(TransducerSelection.BoneConductor);
        }
    }

    /// <summary>
    /// Transducers of the Bekesy test: air conduction phones only.
    /// </summary>
    public class BekesyTransducerConverter : EnumTypeConverter
    {
        private BekesyTransducerConverter()
            : base(typeof(Enumx))
        {
            this.Hide(TransducerSelection.BoneConductor);
            this.Hide(TransducerSelection.SoundField);
        }
    }

    /// <summary>
    /// Stimuli of loudness scaling: tone-like stimuli and the sources, no maskers or microphone.
    /// </summary>
    public class LoudnessScalingSignalConverter : EnumTypeConverter
    {
        private LoudnessScalingSignalConverter()
            : base(typeof(Enumx))
        {
            this.Hide(Signal.Mic);
            this.Hide(Signal.NBN_Masking);
            this.Hide(Signal.SpeechNoise);
            this.Hide(Signal.WhiteNoise);
            this.Hide(Signal.TEN);
        }
    }

    /// <summary>
    /// Loudness scaling methods without the unknown one.
    /// </summary>
    public class LoudnessScalingMethodConverter : EnumTypeConverter
    {
        private LoudnessScalingMethodConverter()
            : base(typeof(Enumx))
        {
            this.Hide(LoudnessScalingMethod.Unknown);
        }
    }
}
