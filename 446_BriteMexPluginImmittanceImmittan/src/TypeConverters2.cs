namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;

    using BriteMex.Utility;

    /// <summary>
    /// Tymp stimulus intensity increment: the steps StimulusIntensity.Incement accepts (10 to 20 in 5 dB steps).
    /// ThresholdStimulusIntensityIncrementConverter replaces the list with the threshold steps.
    /// </summary>
    public class TympStimulusIntensityIncrementConverter : DynamicStandardValuesIntConverter
    {
        public TympStimulusIntensityIncrementConverter()
        {
            values = new ArrayList(new short[] { 10, 15, 20 });
            svc = new TypeConverter.StandardValuesCollection(values);
        }
    }

    /// <summary>Stimulus timing in ms (pre, stimulus, post and pause): a number typed in.</summary>
    public class StimulusTimingConverter : Int16Converter
    {
    }

    /// <summary>Custom offset from the tympanometric peak pressure in daPa: a number typed in.</summary>
    public class CustomTTPOffsetConverter : Int16Converter
    {
    }

    /// <summary>Pump speed in daPa/s: a number typed in.</summary>
    public class PumpSpeedConverter : Int16Converter
    {
    }

    /// <summary>Reflex criterion (smallest admittance change counted as a reflex): a number typed in.</summary>
    public class TympReflexCriterionConverter : Int16Converter
    {
    }

    /// <summary>Intensity safety: shown as On/Off.</summary>
    public class IntensitySafetyConverter : OnOffConverter
    {
    }

    /// <summary>Side of the reflex stimulus.</summary>
    [CLSCompliant(false)]
    public class StimulusSideConverter : EnumConverter
    {
        public StimulusSideConverter()
            : base(typeof(HHImpDef.e_StimOutput))
        {
        }
    }

    /// <summary>X axis scale of the ETF graph.</summary>
    [CLSCompliant(false)]
    public class ETFPConverter : EnumConverter
    {
        public ETFPConverter()
            : base(typeof(TMSettings.TETFPXScale))
        {
        }
    }

    /// <summary>Test type of the measurement sequence.</summary>
    [CLSCompliant(false)]
    public class TestTypeConverter : EnumConverter
    {
        public TestTypeConverter()
            : base(typeof(HHImpDef.e_TestType))
        {
        }
    }

    /// <summary>
    /// The test started when the probe seals: none, or the screening sequence.
    /// </summary>
    [CLSCompliant(false)]
    public class AutoStartOnSealConverter : TestTypeConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new HHImpDef.e_TestType[] { HHImpDef.e_TestType.mstNONE, HHImpDef.e_TestType.mstScreeningDone });
        }
    }

    /// <summary>First ear to test: only left or right is offered.</summary>
    [CLSCompliant(false)]
    public class TEarSelectionLeftRightOnlyConverter : EnumConverter
    {
        public TEarSelectionLeftRightOnlyConverter()
            : base(typeof(MSSCommon.TEarSelection))
        {
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new MSSCommon.TEarSelection[] { MSSCommon.TEarSelection.esLeftEar, MSSCommon.TEarSelection.esRightEar });
        }
    }

    /// <summary>
    /// Stimulus type of one slot of a stimulus selection. The selection sets ValidValues before each read
    /// (StimulusTypesSelectionDecay.GetValidValues), so the editor offers only those.
    /// </summary>
    [CLSCompliant(false)]
    public class TympStimulusTypeConverter : EnumConverter
    {
        private List<HHImpDef.e_StimFreqMask> myValidValues;

        public TympStimulusTypeConverter()
            : base(typeof(HHImpDef.e_StimFreqMask))
        {
        }

        public List<HHImpDef.e_StimFreqMask> ValidValues
        {
            get { return myValidValues; }
            set { myValidValues = value; }
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (myValidValues == null)
            {
                return base.GetStandardValues(context);
            }
            return new StandardValuesCollection(myValidValues.ToArray());
        }
    }

    /// <summary>
    /// Y axis scale of the reflex graphs. The settings set the scale factor from the current unit
    /// (micro for ERYU_UL, else milli) before each read.
    /// </summary>
    [CLSCompliant(false)]
    public class TRxYSCaleConverter : EnumConverter
    {
        public enum ScaleFactor
        {
            micro,
            milli
        }

        private ScaleFactor myScaleFactor = ScaleFactor.milli;

        public TRxYSCaleConverter()
            : base(typeof(TMSettings.TRxYSCale))
        {
        }

        public ScaleFactor Factor
        {
            get { return myScaleFactor; }
        }

        public void SetScaleFactor(ScaleFactor factor)
        {
            myScaleFactor = factor;
        }
    }

    /// <summary>
    /// Y axis unit of the reflex graphs. The settings narrow the choice with EnableOnly (a 1000 Hz probe
    /// allows mmho only) and widen it again with EnableAll.
    /// </summary>
    public class TRefYUnitWrappedConverter : EnumConverter
    {
        private TRefYUnitWrapped[] myEnabled;

        public TRefYUnitWrappedConverter()
            : base(typeof(TRefYUnitWrapped))
        {
            EnableAll();
        }

        public void EnableOnly(TRefYUnitWrapped unit)
        {
            myEnabled = new TRefYUnitWrapped[] { unit };
        }

        /// <summary>Enables every unit not hidden from property browsers.</summary>
        public void EnableAll()
        {
            List<TRefYUnitWrapped> units = new List<TRefYUnitWrapped>();
            foreach (FieldInfo field in typeof(TRefYUnitWrapped).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                BrowsableAttribute browsable = (BrowsableAttribute)Attribute.GetCustomAttribute(field, typeof(BrowsableAttribute));
                if (browsable == null || browsable.Browsable)
                {
                    units.Add((TRefYUnitWrapped)field.GetValue(null));
                }
            }
            myEnabled = units.ToArray();
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(myEnabled);
        }
    }
}
