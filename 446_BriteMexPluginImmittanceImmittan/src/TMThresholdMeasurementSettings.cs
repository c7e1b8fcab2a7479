using System;
using System.ComponentModel;

using BriteMex.Utility;

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using HHImpDef = HHImpDef;

    /// <summary>
    /// Reflex threshold measurement settings: what MeasurementSetupFacade writes into and reads from the
    /// ReflexThreshold block of the device's measurement settings (timing and pressure, detection level,
    /// automatic level steps, stimulus order and the manual limits).
    /// </summary>
    [Serializable]
    [CLSCompliant(false)]
    [TypeConverter(typeof(PropertySorter))]
    public class TMThresholdMeasurementSettings : MeasurementSettingsBase, IDisposable
    {
        private const string Table = "BriteMex.Plugin.Immittance.ImmittanceSettings.ViewOptionsCommon";

        private short myProbeFrequency = 226;
        private bool myPumpDuringStimulus = true;
        private short myCustomTPPOffset = 20;
        private short myUseTPOffset;
        private short myReflexCriterion = 20;
        private short myThresholdDetctionLevelComplexUnitReal;
        private short myThresholdDetctionLevelComplexUnitImg;
        private short myPreStimulus = 300;
        private short myStimulus = 10000;
        private short myPostStimulus = 1700;
        private short myPauseStimulus = 5000;
        private short myVerification;
        private HHImpDef.t_ReflexManual myManual;
        private ThresholdStimulusIntensityCalculator myCalculator = new ThresholdStimulusIntensityCalculator(5, 105, 80);
        private StimulusTypesSelectionTymp myStimulusTypes;

        public TMThresholdMeasurementSettings()
        {
            // Through the setter so that changes of the selection are reported.
            StimulusTypes = new StimulusTypesSelectionTymp();
        }

        /// <summary>Probe tone frequency in Hz (226 or 1000); the threshold view offers mmho only at 1000 Hz.</summary>
        [Browsable(false)]
        [DefaultValue(226)]
        public short ProbeFrequency
        {
            get { return myProbeFrequency; }
            set { Set(ref myProbeFrequency, value); }
        }

        [GlobalizedPropertyAttribute("PumpDuringStimulus", Table = Table, Category = "General")]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyOrderAttribute(1)]
        [DefaultValue(true)]
        public bool PumpDuringStimulus
        {
            get { return myPumpDuringStimulus; }
            set { Set(ref myPumpDuringStimulus, value); }
        }

        [GlobalizedPropertyAttribute("CustomTPPOffset", Table = Table, Category = "General")]
        [TypeConverter(typeof(CustomTTPOffsetConverter))]
        [PropertyOrderAttribute(2)]
        [DefaultValue(20)]
        public short CustomTPPOffset
        {
            get { return myCustomTPPOffset; }
            set { Set(ref myCustomTPPOffset, value); }
        }

        [Browsable(false)]
        public short UseTPOffset
        {
            get { return myUseTPOffset; }
            set { Set(ref myUseTPOffset, value); }
        }

        [GlobalizedPropertyAttribute("ReflexCriterion", Table = Table, Category = "General")]
        [TypeConverter(typeof(TympReflexCriterionConverter))]
        [PropertyOrderAttribute(3)]
        [DefaultValue(20)]
        public short ReflexCriterion
        {
            get { return myReflexCriterion; }
            set { Set(ref myReflexCriterion, value); }
        }

        [Browsable(false)]
        public short ThresholdDetctionLevelComplexUnitReal
        {
            get { return myThresholdDetctionLevelComplexUnitReal; }
            set { Set(ref myThresholdDetctionLevelComplexUnitReal, value); }
        }

        [Browsable(false)]
        public short ThresholdDetctionLevelComplexUnitImg
        {
            get { return myThresholdDetctionLevelComplexUnitImg; }
            set { Set(ref myThresholdDetctionLevelComplexUnitImg, value); }
        }

        [GlobalizedPropertyAttribute("PreStimulus", Table = Table, Category = "StimulusTiming")]
        [TypeConverter(typeof(StimulusTimingConverter))]
        [PropertyOrderAttribute(4)]
        [DefaultValue(300)]
        public short PreStimulus
        {
            get { return myPreStimulus; }
            set { Set(ref myPreStimulus, value); }
        }

        [GlobalizedPropertyAttribute("Stimulus", Table = Table, Category = "StimulusTiming")]
        [TypeConverter(typeof(StimulusTimingConverter))]
        [PropertyOrderAttribute(5)]
        [DefaultValue(10000)]
        public short Stimulus
        {
            get { return myStimulus; }
            set { Set(ref myStimulus, value); }
        }

        [GlobalizedPropertyAttribute("PostStimulus", Table = Table, Category = "StimulusTiming")]
        [TypeConverter(typeof(StimulusTimingConverter))]
        [PropertyOrderAttribute(6)]
        [DefaultValue(1700)]
        public short PostStimulus
        {
            get { return myPostStimulus; }
            set { Set(ref myPostStimulus, value); }
        }

        [GlobalizedPropertyAttribute("PauseStimulus", Table = Table, Category = "StimulusTiming")]
        [TypeConverter(typeof(StimulusTimingConverter))]
        [PropertyOrderAttribute(7)]
        [DefaultValue(5000)]
        public short PauseStimulus
        {
            get { return myPauseStimulus; }
            set { Set(ref myPauseStimulus, value); }
        }

        /// <summary>Start level of the automatic threshold search in dB.</summary>
        [GlobalizedPropertyAttribute("StimulusIntensities", Table = Table, Category = "StimulusIntensities")]
        [TypeConverter(typeof(ThresholdStimulusIntensityStartConverter))]
        [PropertyOrderAttribute(8)]
        public short StartLevel
        {
            get { return myCalculator.StartLevel; }
            set { SetLevel(() => myCalculator.StartLevel, v => myCalculator.StartLevel = v, value); }
        }

        /// <summary>Highest level of the automatic threshold search in dB.</summary>
        [TypeConverter(typeof(ThresholdStimulusIntensityEndConverter))]
        [PropertyOrderAttribute(9)]
        public short MaxLevel
        {
            get { return myCalculator.MaxLevel; }
            set { SetLevel(() => myCalculator.MaxLevel, v => myCalculator.MaxLevel = v, value); }
        }

        /// <summary>Level step of the automatic threshold search in dB.</summary>
        [TypeConverter(typeof(ThresholdStimulusIntensityIncrementConverter))]
        [PropertyOrderAttribute(10)]
        public short Increment
        {
            get { return myCalculator.Incement; }
            set { SetLevel(() => myCalculator.Incement, v => myCalculator.Incement = v, value); }
        }

        /// <summary>Whether a found threshold is verified by a repeat (device flag, 0 or 1).</summary>
        [Browsable(false)]
        public short Verification
        {
            get { return myVerification; }
            set { Set(ref myVerification, value); }
        }

        [Browsable(false)]
        public HHImpDef.t_ReflexManual Manual
        {
            get { return myManual; }
            set
            {
                myManual = value;
                OnMeasurementSettingsChanged();
            }
        }

        [GlobalizedProperty("StimulusTypes", Table = Table, Category = "StimulusTypes")]
        [TypeConverter(typeof(ExpandableConverter<StimulusTypesSelectionTymp>))]
        public StimulusTypesSelectionTymp StimulusTypes
        {
            get { return myStimulusTypes; }
            set
            {
                if (myStimulusTypes != null)
                {
                    myStimulusTypes.OptionsChanged -= StimulusTypesOptionsChanged;
                }
                myStimulusTypes = value;
                if (myStimulusTypes != null)
                {
                    myStimulusTypes.OptionsChanged += StimulusTypesOptionsChanged;
                    OnMeasurementSettingsChanged();
                }
            }
        }

        /// <summary>The level steps, which MeasurementSetupFacade copies to and from the device block.</summary>
        internal ThresholdStimulusIntensityCalculator ThresholdStimulusIntensityCalculator
        {
            get { return myCalculator; }
        }

        private void StimulusTypesOptionsChanged(object sender, EventArgs e)
        {
            OnMeasurementSettingsChanged();
        }

        private void Set<T>(ref T field, T value)
        {
            if (!object.Equals(field, value))
            {
                field = value;
                OnMeasurementSettingsChanged();
            }
        }

        private void SetLevel(Func<short> get, Action<short> set, short value)
        {
            if (get() != value)
            {
                set(value);
                OnMeasurementSettingsChanged();
            }
        }

        public void Dispose()
        {
            StimulusTypes = null;
            GC.SuppressFinalize(this);
        }
    }
}
