using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;

namespace IxbeVel.RequiredMeasurements.Interface.Aud
{
    /// <summary>
    /// The audiometry requirements of a required-measurement configuration (the Aud plug-in's
    /// RequirementInfo element): what tone and speech data a session must hold.
    /// </summary>
    [Serializable]
    public class AudDataRequirements : ICloneable
    {
        public AudDataRequirements()
        {
            ToneDataConfiguration = new ToneDataConfiguration();
            SpeechDataConfiguration = new SpeechDataConfiguration();
        }

        public ToneDataConfiguration ToneDataConfiguration { get; set; }
        public SpeechDataConfiguration SpeechDataConfiguration { get; set; }

        public object Clone()
        {
            return new AudDataRequirements
            {
                ToneDataConfiguration = (ToneDataConfiguration)ToneDataConfiguration?.Clone(),
                SpeechDataConfiguration = (SpeechDataConfiguration)SpeechDataConfiguration?.Clone()
            };
        }
    }

    /// <summary>The tone requirements: air and bone thresholds, most comfortable and discomfort levels.</summary>
    [Serializable]
    public class ToneDataConfiguration : ICloneable
    {
        public ToneDataConfiguration()
        {
            AcConfig = new AcBcConfig();
            BcConfig = new AcBcConfig();
            MclConfig = new MclConfig();
            UclConfig = new UclConfig();
        }

        public AcBcConfig AcConfig { get; set; }
        public AcBcConfig BcConfig { get; set; }
        public MclConfig MclConfig { get; set; }
        public UclConfig UclConfig { get; set; }

        public object Clone()
        {
            return new ToneDataConfiguration
            {
                AcConfig = (AcBcConfig)AcConfig?.Clone(),
                BcConfig = (AcBcConfig)BcConfig?.Clone(),
                MclConfig = (MclConfig)MclConfig?.Clone(),
                UclConfig = (UclConfig)UclConfig?.Clone()
            };
        }
    }

    /// <summary>Limits every tone requirement has: the share of points (percent) that may be entered by hand or be could-not/did-not test or no-response; 0 turns a check off.</summary>
    [Serializable]
    public abstract class ToneConfigBase
    {
        public double MaxManualEntryPercentage { get; set; }
        public double MaxCntDntNrPercentage { get; set; }
    }

    /// <summary>The threshold (air or bone) requirements per frequency.</summary>
    [Serializable]
    public class AcBcConfig : ToneConfigBase, ICloneable
    {
        public AcBcConfig()
        {
            Frequencies = new List<ThresholdFrequencyPointConfiguration>();
        }

        /// <summary>Bone thresholds are required only where the air-bone gap asks for them.</summary>
        public bool AirBoneDependentSelected { get; set; }

        public List<ThresholdFrequencyPointConfiguration> Frequencies { get; set; }

        public object Clone()
        {
            var clone = (AcBcConfig)MemberwiseClone();
            clone.Frequencies = Frequencies?.Select(f => (ThresholdFrequencyPointConfiguration)f.Clone()).ToList();
            return clone;
        }
    }

    [Serializable]
    public class MclConfig : ToneConfigBase, ICloneable
    {
        public MclConfig()
        {
            Frequencies = new List<FrequencyPointConfiguration>();
        }

        public List<FrequencyPointConfiguration> Frequencies { get; set; }

        public object Clone()
        {
            var clone = (MclConfig)MemberwiseClone();
            clone.Frequencies = Frequencies?.Select(f => (FrequencyPointConfiguration)f.Clone()).ToList();
            return clone;
        }
    }

    [Serializable]
    public class UclConfig : ToneConfigBase, ICloneable
    {
        public UclConfig()
        {
            Frequencies = new List<UclFrequencyPointConfiguration>();
        }

        public List<UclFrequencyPointConfiguration> Frequencies { get; set; }

        public object Clone()
        {
            var clone = (UclConfig)MemberwiseClone();
            clone.Frequencies = Frequencies?.Select(f => (UclFrequencyPointConfiguration)f.Clone()).ToList();
            return clone;
        }
    }

    /// <summary>One frequency of a tone requirement: whether the device supports it and the configuration requires it.</summary>
    [Serializable]
    [XmlInclude(typeof(ThresholdFrequencyPointConfiguration))]
    [XmlInclude(typeof(UclFrequencyPointConfiguration))]
    public class FrequencyPointConfiguration : ICloneable
    {
        public FrequencyPointConfiguration()
        {
        }

        public FrequencyPointConfiguration(int frequency, bool supported, bool selected)
        {
            Frequency = frequency;
            Supported = supported;
            Selected = selected;
        }

        [XmlAttribute]
        public int Frequency { get; set; }
        [XmlAttribute]
        public bool Supported { get; set; }
        [XmlAttribute]
        public bool Selected { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// A threshold frequency: also whether masking and the Hughson-Westlake procedure are required,
    /// and the level difference (dB) of its octave neighbours that makes an unselected interoctave
    /// frequency required (int.MaxValue: never).
    /// </summary>
    [Serializable]
    public class ThresholdFrequencyPointConfiguration : FrequencyPointConfiguration
    {
        public ThresholdFrequencyPointConfiguration()
        {
            InterOctaveLevel = int.MaxValue;
        }

        public ThresholdFrequencyPointConfiguration(int frequency, bool supported, bool maskingSelected, bool hughsonWestlakeSelected, bool selected, int interOctaveLevel)
            : base(frequency, supported, selected)
        {
            MaskingSelected = maskingSelected;
            HughsonWestlakeSelected = hughsonWestlakeSelected;
            InterOctaveLevel = interOctaveLevel;
        }

        [XmlAttribute]
        public bool MaskingSelected { get; set; }
        [XmlAttribute]
        public bool HughsonWestlakeSelected { get; set; }
        [XmlAttribute]
        public int InterOctaveLevel { get; set; }
    }

    /// <summary>How far a discomfort level may lie from the level predicted from the air threshold.</summary>
    public enum UclPureToneAssesmentLevel { NotSupported, Strict, Medium, NotStrict }

    [Serializable]
    public class UclFrequencyPointConfiguration : FrequencyPointConfiguration
    {
        [XmlAttribute]
        public UclPureToneAssesmentLevel PureToneAssesmentLevel { get; set; }
    }

    /// <summary>The speech requirements under headphones (Ac) and in the sound field (Sf).</summary>
    [Serializable]
    public class SpeechDataConfiguration : ICloneable
    {
        public SpeechDataConfiguration()
        {
            Ac = new SpeechEvaluation();
            Sf = new SpeechEvaluation();
        }

        public SpeechEvaluation Ac { get; set; }
        public SpeechEvaluation Sf { get; set; }

        public object Clone()
        {
            return new SpeechDataConfiguration
            {
                Ac = (SpeechEvaluation)Ac?.Clone(),
                Sf = (SpeechEvaluation)Sf?.Clone()
            };
        }
    }
}
