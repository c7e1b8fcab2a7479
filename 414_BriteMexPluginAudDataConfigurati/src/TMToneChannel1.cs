/*
 * Defines tone channels whose signal choices are limited to a list of legal Signal values, with a
 * license check that adds or removes WarbleFast. ToneTMChannel fills that list and applies the
 * license. TMToneChannel1 and TMToneChannel2 set different starting values and attach display and
 * serialization attributes. Each also exposes a second pair of properties that reads and writes
 * the same inherited Inverse and Signal state under other converters and visibility rules.
 */
using BriteMex.LowLevelUtility;
using BriteMex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class ToneTMChannel : TMChannel
    {
        /// <summary>
        /// WarbleFast is added here unconditionally, so it stays a legal choice until UpdateLicense
        /// runs.
        /// </summary>
        public ToneTMChannel()
        {
            LegalSignalValues.Add(Signal.Off);
            LegalSignalValues.Add(Signal.OnContinuous);
            LegalSignalValues.Add(Signal.OnInterrupted);
            LegalSignalValues.Add(Signal.OnPulsed);
            LegalSignalValues.Add(Signal.Warble);
            LegalSignalValues.Add(Signal.WarbleFast);
            // this version's stimulus and masking noises (the tone panels' and the converters' choices, the
            // masking noise type's targets), which the audiometer reports back for the channel
            LegalSignalValues.Add(Signal.NBN_Stimulus);
            LegalSignalValues.Add(Signal.NBN_Masking);
            LegalSignalValues.Add(Signal.WhiteNoise);
            LegalSignalValues.Add(Signal.SpeechNoise);
            LegalSignalValues.Add(Signal.TEN);
        }

        /// <summary>
        /// Safe to call repeatedly, because each branch first checks whether WarbleFast is present
        /// or absent. A null answer from IsFeatureEnabled counts as unlicensed. When the feature is
        /// off and WarbleFast is the current signal, the signal switches to Warble before
        /// WarbleFast is removed, so the current signal is not left outside the legal list.
        /// </summary>
        public override void UpdateLicense()
        {
            var isAudBasicLicenced = LazySingletonBase<BriteMex.License.FeatureLicenseControl>.Instance.IsFeatureEnabled(BriteMex.License.ControledFeatures.AuraMeasurementsTemporalModulationTone) ?? false;

            if (isAudBasicLicenced && !LegalSignalValues.Contains(Signal.WarbleFast))
                LegalSignalValues.Add(Signal.WarbleFast);

            if (isAudBasicLicenced == false && LegalSignalValues.Contains(Signal.WarbleFast))
            {
                if (Signal == Signal.WarbleFast)
                    Signal = Signal.Warble;
                LegalSignalValues.Remove(Signal.WarbleFast);
            }
        }
    }

    public class TMToneChannel1 : ToneTMChannel
    {
        const bool InverseDefault = false;
        const Signal SignalDefault = Signal.Off;

        /// <summary>
        /// These starting values match the DefaultValue attributes on Inverse and Signal, so
        /// XmlSerializer leaves them out while they are unchanged.
        /// </summary>
        public TMToneChannel1()
        {
            Inverse = TMToneChannel1.InverseDefault;

            Signal = Signal.Off;
        }
        #region visibletoneControls
        /// <summary>
        /// This override and the Signal override only forward to the base property. Their effect is
        /// to attach this class's default, converter and visibility attributes.
        /// </summary>
        [DefaultValue(InverseDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        public override bool Inverse
        {
            get
            { return base.Inverse; }
            set
            { base.Inverse = value; }
        }

        [DefaultValue(Signal.Off)]
        [TypeConverter(typeof(ToneSignalEnumTypeConverter))]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        public override Signal Signal
        {
            get
            { return base.Signal; }
            set
            { base.Signal = value; }
        }

        #endregion

        #region hiddenToneControls
        /// <summary>
        /// A second view of Inverse. XmlIgnore keeps the value from being stored twice. The getter
        /// reads base.Inverse directly, and the setter goes through this.Inverse so the override
        /// above runs.
        /// </summary>
        [XmlIgnore]
        [PropertyVisible(typeof(VisibleWithSparc))]
        [GlobalizedProperty("StimulusPresentation", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool StimulusInverse
        {
            get { return base.Inverse; }
            set { this.Inverse = value; }
        }

        /// <summary>
        /// Reads and writes the same Signal state under a different converter and visibility rule.
        /// Setting it assigns Signal.
        /// </summary>
        [XmlIgnore]
        [GlobalizedProperty("Type", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(ToneSignalT2EnumTypeConverter))]
        [PropertyVisible(typeof(VisibleWithSparc))]
        public virtual Signal StimulusSignal
        {
            get { return base.Signal; }
            set { this.Signal = value; }
        }
        #endregion

    }

    /// <summary>
    /// Same shape as TMToneChannel1, but it starts at Signal.OnPulsed, and the DefaultValue on
    /// Signal matches that start.
    /// </summary>
    public class TMToneChannel2 : ToneTMChannel
    {
        const bool inverseDefault = false;
        const Signal signalDefault = Signal.OnPulsed;
        public TMToneChannel2()
        {
            Inverse = TMToneChannel2.inverseDefault;
            Signal = Signal.OnPulsed;
        }
        #region visibleToneControls
        [DefaultValue(inverseDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        public override bool Inverse
        {
            get
            { return base.Inverse; }
            set
            { base.Inverse = value; }
        }

        [DefaultValue(Signal.OnPulsed)]
        [TypeConverter(typeof(ToneSignalEnumTypeConverter))]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        public override Signal Signal
        {
            get
            { return base.Signal; }
            set
            { base.Signal = value; }
        }

            #endregion

        #region hiddenToneControls
        /// <summary>
        /// A second view of Inverse under the masking name. As in TMToneChannel1, only Inverse
        /// itself is serialized.
        /// </summary>
        [XmlIgnore]
        [PropertyVisible(typeof(VisibleWithSparc))]
        [GlobalizedProperty("MaskingPresentation", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool MaskingInverse
        {
            get { return base.Inverse; }
            set { this.Inverse = value; }
        }

        /// <summary>
        /// Writes through Signal but uses a different converter than Signal does. XmlIgnore keeps
        /// this duplicate out of the XML.
        /// </summary>
        [XmlIgnore]
        [GlobalizedProperty("Type", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(ToneMaskingSignalT2EnumTypeConverter))]
        [PropertyVisible(typeof(VisibleWithSparc))]
        public virtual Signal MaskingSignal
        {
            get { return base.Signal; }
            set { this.Signal = value; }
        }

        #endregion


    }


}
