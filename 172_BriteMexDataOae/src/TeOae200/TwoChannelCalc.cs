using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.Oae.TeOae200
{
    public class TTeOae6 : ArrayOf<TTeOAECurve>
    {
        protected override int GetSize() {
            return 6;
        }
    }

    // Serializes to xml as Int16
    public class Int1024 : ArrayOfInt16
    {
        protected override int GetSize() {
            return 1024;
        }
    }

    public class Qualifier : ArrayOfFloat
    {
        protected override int GetSize() {
            return 4;
        }
    }

    /// <summary>
    /// Frequency range and samples of a probe-mic curve; -32767 marks a value as unset so it is
    /// left out of the XML.
    /// </summary>
    public class TProbeMicCurve
    {
        /// <summary>   Minimum frequency that the Curve is measured at. Defaults to -32767 to make sure it is not serialized </summary>
        /// <value> The minimum frequency. </value>
        [DefaultValue((short)-32767)]
        public short MinFreq { get; set; } = -32767;
        /// <summary>   Maximum frequency that the Curve is measured at. Defaults to -32767 to make sure it is not serialized </summary>
        /// <value> The maximum frequency. </value>
        [DefaultValue((short)-32767)]
        public short MaxFreq { get; set; } = -32767;
        /// <summary>   Valid samples in the Sample-array. Defaults to -32767 to make sure it is not serialized </summary>
        /// <value> The valid samples. </value>
        [DefaultValue((short)-32767)]
        public short ValidSamples { get; set; } = -32767;
        private Int1024 sample = new Int1024();
        /// <summary>   Gets/sets the Samples </summary>
        /// <value> The sample. </value>
        public Int1024 Sample
        {
            get { return sample; }
            set { sample = value; }
        }
        /// <summary>   Check if the Sample array should be serialized. </summary>
        /// <returns>   True if the first sample is set. </returns>
        public bool ShouldSerializeSample()
        {
            return sample[0] != -32767;
        }
        /// <summary>   Checking if this ProbeMicCurve is valid (should be serialized) by looking at the ValidSamples parameter </summary>
        /// <returns>   True if ValidSamples is set. </returns>
        public bool IsValid()
        {
            return ValidSamples != -32767;
        }
    }

    // Same as TToneBurst, although not the same names.
    public class TClick
    {
        private Polarity polarity = Polarity.Undefined;
        [DefaultValue(Polarity.Undefined)]
        public Polarity Polarity
        {
            get { return polarity;}
            set { polarity = value;}
        }
        private ClickType clkType = ClickType.Undefined;
        [DefaultValue(ClickType.Undefined)]
        public ClickType ClkType
        {
            get { return clkType;}
            set { clkType = value;}
        }
        private short duration = -32767;
        [DefaultValue((short)-32767)]
        public short Duration
        {
            get { return duration; }
            set { duration = value; }
        }
        private short stimDelay = -32767;
        [DefaultValue((short)-32767)]
        public short StimDelay
        {
            get { return stimDelay; }
            set { stimDelay = value; }
        }
        /// <summary> Explicit cast from ToneBurst material </summary>
        public static explicit operator TClick(TToneBurst toneBurst)
        {
            return new TClick()
            {
                polarity = (Polarity)toneBurst.RiseTime,
                clkType = (ClickType)toneBurst.DecayTime,
                duration = toneBurst.Duration,
                stimDelay = toneBurst.StimDelay
            };
        }
    }
    public class TToneBurst
    {
        private short riseTime = -32767;
        public short RiseTime
        {
            get { return riseTime; }
            set { riseTime = value; }
        }
        private short decayTime = -32767;
        public short DecayTime
        {
            get { return decayTime; }
            set { decayTime = value; }
        }
        private short duration = -32767;
        public short Duration
        {
            get { return duration; }
            set { duration = value; }
        }
        private short stimDelay = -32767;
        public short StimDelay
        {
            get { return stimDelay; }
            set { stimDelay = value; }
        }
        public static explicit operator TToneBurst(TClick click)
        {
            return new TToneBurst()
            {
                riseTime = (short)click.Polarity,
                decayTime = (short)click.ClkType,
                duration = click.Duration,
                stimDelay = click.StimDelay
            };
        }
    }
    public class TTEOAEStimPar : IBaseElement
    {
        private TTEOAEStimType stimType = TTEOAEStimType.oaest_UndefInt;
       
        public TTEOAEStimType StimType
        {
            get { return stimType; }
            set { stimType = value; }
        }
        private TClick click = new TClick();
        public TClick Click
        {
            get { return click; }
            set { click = value; }
        }

        /// <summary>
        /// The stimulus counts as valid only when both click values are set; StimType is not
        /// checked.
        /// </summary>
        public bool IsValid()
        {
            return Click.Polarity != Polarity.Undefined &&
                   Click.ClkType != ClickType.Undefined;
        }
    }
}
