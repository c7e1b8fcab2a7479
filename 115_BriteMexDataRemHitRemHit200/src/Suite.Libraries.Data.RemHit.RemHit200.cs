namespace BriteMex.Data.RemHit.RemHit200
{
	using NorsaVel.BinarySerializer;
	using BriteMex.Data.Common;
	using System;
    using System.CodeDom.Compiler;
	using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;
	using System.Xml.Serialization;
	[GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode()]
	internal class Enumx
	{
		static ResourceManager resourceMan;
		static CultureInfo resourceCulture;
		internal Enumx()
		{
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new ResourceManager("BriteMex.Data.RemHit.RemHit200.Enumx", typeof(Enumx).Assembly);
				}
				return resourceMan;
			}
		}
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
        internal static string ct_2cc
		{
			get
			{
				return ResourceManager.GetString("ct_2cc", resourceCulture);
			}
		}
        internal static string ct_711
		{
			get
			{
				return ResourceManager.GetString("ct_711", resourceCulture);
			}
		}
        internal static string ct_FreibKK
		{
			get
			{
				return ResourceManager.GetString("ct_FreibKK", resourceCulture);
			}
		}
        internal static string ct_FreibKKK
		{
			get
			{
				return ResourceManager.GetString("ct_FreibKKK", resourceCulture);
			}
		}
        internal static string ct_None
		{
			get
			{
				return ResourceManager.GetString("ct_None", resourceCulture);
			}
		}
        internal static string ct_NU
		{
			get
			{
				return ResourceManager.GetString("ct_NU", resourceCulture);
			}
		}
        internal static string ct_RealEar
		{
			get
			{
				return ResourceManager.GetString("ct_RealEar", resourceCulture);
			}
		}
        internal static string ct_User1
		{
			get
			{
				return ResourceManager.GetString("ct_User1", resourceCulture);
			}
		}
        internal static string ct_User2
		{
			get
			{
				return ResourceManager.GetString("ct_User2", resourceCulture);
			}
		}
        internal static string ct_User3
		{
			get
			{
				return ResourceManager.GetString("ct_User3", resourceCulture);
			}
		}
        internal static string fr_Berger
		{
			get
			{
				return ResourceManager.GetString("fr_Berger", resourceCulture);
			}
		}
        internal static string fr_Byrne
		{
			get
			{
				return ResourceManager.GetString("fr_Byrne", resourceCulture);
			}
		}
        internal static string fr_Custom
		{
			get
			{
				return ResourceManager.GetString("fr_Custom", resourceCulture);
			}
		}
        internal static string fr_DSL
		{
			get
			{
				return ResourceManager.GetString("fr_DSL", resourceCulture);
			}
		}
        internal static string fr_DSL_V4_2
		{
			get
			{
				return ResourceManager.GetString("fr_DSL_V4_2", resourceCulture);
			}
		}
        internal static string fr_DSL_V5_0
		{
			get
			{
				return ResourceManager.GetString("fr_DSL_V5_0", resourceCulture);
			}
		}
        internal static string fr_Fig_6
		{
			get
			{
				return ResourceManager.GetString("fr_Fig_6", resourceCulture);
			}
		}
        internal static string fr_HalfGain
		{
			get
			{
				return ResourceManager.GetString("fr_HalfGain", resourceCulture);
			}
		}
        internal static string fr_LIBBY
		{
			get
			{
				return ResourceManager.GetString("fr_LIBBY", resourceCulture);
			}
		}
        internal static string fr_NAL
		{
			get
			{
				return ResourceManager.GetString("fr_NAL", resourceCulture);
			}
		}
        internal static string fr_NAL_NL1
		{
			get
			{
				return ResourceManager.GetString("fr_NAL_NL1", resourceCulture);
			}
		}
        internal static string fr_NAL_NL2
		{
			get
			{
				return ResourceManager.GetString("fr_NAL_NL2", resourceCulture);
			}
		}
        internal static string fr_NALProf
		{
			get
			{
				return ResourceManager.GetString("fr_NALProf", resourceCulture);
			}
		}
        internal static string fr_POGO
		{
			get
			{
				return ResourceManager.GetString("fr_POGO", resourceCulture);
			}
		}
        internal static string fr_POGOII
		{
			get
			{
				return ResourceManager.GetString("fr_POGOII", resourceCulture);
			}
		}
        internal static string fr_ThirdGain
		{
			get
			{
				return ResourceManager.GetString("fr_ThirdGain", resourceCulture);
			}
		}
        internal static string fr_Undefined
		{
			get
			{
				return ResourceManager.GetString("fr_Undefined", resourceCulture);
			}
		}
        internal static string fr_User1
		{
			get
			{
				return ResourceManager.GetString("fr_User1", resourceCulture);
			}
		}
        internal static string fr_User10
		{
			get
			{
				return ResourceManager.GetString("fr_User10", resourceCulture);
			}
		}
        internal static string fr_User2
		{
			get
			{
				return ResourceManager.GetString("fr_User2", resourceCulture);
			}
		}
        internal static string fr_User3
		{
			get
			{
				return ResourceManager.GetString("fr_User3", resourceCulture);
			}
		}
        internal static string fr_User4
		{
			get
			{
				return ResourceManager.GetString("fr_User4", resourceCulture);
			}
		}
        internal static string fr_User5
		{
			get
			{
				return ResourceManager.GetString("fr_User5", resourceCulture);
			}
		}
        internal static string fr_User6
		{
			get
			{
				return ResourceManager.GetString("fr_User6", resourceCulture);
			}
		}
        internal static string fr_User7
		{
			get
			{
				return ResourceManager.GetString("fr_User7", resourceCulture);
			}
		}
        internal static string fr_User8
		{
			get
			{
				return ResourceManager.GetString("fr_User8", resourceCulture);
			}
		}
        internal static string fr_User9
		{
			get
			{
				return ResourceManager.GetString("fr_User9", resourceCulture);
			}
		}
        internal static string ft_CoxMSU
		{
			get
			{
				return ResourceManager.GetString("ft_CoxMSU", resourceCulture);
			}
		}
        internal static string hit_Body
		{
			get
			{
				return ResourceManager.GetString("hit_Body", resourceCulture);
			}
		}
        internal static string hit_BTE
		{
			get
			{
				return ResourceManager.GetString("hit_BTE", resourceCulture);
			}
		}
        internal static string hit_ITC
		{
			get
			{
				return ResourceManager.GetString("hit_ITC", resourceCulture);
			}
		}
        internal static string hit_ITE
		{
			get
			{
				return ResourceManager.GetString("hit_ITE", resourceCulture);
			}
		}
        internal static string hit_MITC
		{
			get
			{
				return ResourceManager.GetString("hit_MITC", resourceCulture);
			}
		}
        internal static string hit_Undefined
		{
			get
			{
				return ResourceManager.GetString("hit_Undefined", resourceCulture);
			}
		}
        internal static string hit_User1
		{
			get
			{
				return ResourceManager.GetString("hit_User1", resourceCulture);
			}
		}
        internal static string hit_User2
		{
			get
			{
				return ResourceManager.GetString("hit_User2", resourceCulture);
			}
		}
        internal static string hit_User3
		{
			get
			{
				return ResourceManager.GetString("hit_User3", resourceCulture);
			}
		}
        internal static string hit_User4
		{
			get
			{
				return ResourceManager.GetString("hit_User4", resourceCulture);
			}
		}
        internal static string hit_User5
		{
			get
			{
				return ResourceManager.GetString("hit_User5", resourceCulture);
			}
		}
        internal static string std_ANSI2009
		{
			get
			{
				return ResourceManager.GetString("std_ANSI2009", resourceCulture);
			}
		}
        internal static string std_ANSI87
		{
			get
			{
				return ResourceManager.GetString("std_ANSI87", resourceCulture);
			}
		}
        internal static string std_ANSI96
		{
			get
			{
				return ResourceManager.GetString("std_ANSI96", resourceCulture);
			}
		}
        internal static string std_ISO1994
		{
			get
			{
				return ResourceManager.GetString("std_ISO1994", resourceCulture);
			}
		}
        internal static string std_ISO2005
		{
			get
			{
				return ResourceManager.GetString("std_ISO2005", resourceCulture);
			}
		}
        internal static string std_Undefined
		{
			get
			{
				return ResourceManager.GetString("std_Undefined", resourceCulture);
			}
		}
        internal static string UndefInt
		{
			get
			{
				return ResourceManager.GetString("UndefInt", resourceCulture);
			}
		}
	}
	public static class TNoahBoolConverter
	{
		public static bool? FromNoah(TNoahBool value, bool interpreteAsFormatExt_0_to_3 = false)
		{
			if (value == TNoahBool.Undefined)
			{
				return null;
			}
			if (interpreteAsFormatExt_0_to_3)
			{
				return value == TNoahBool.False;
			}
			else
			{
				return value != TNoahBool.False;
			}
		}
		public static TNoahBool ReInterprete(TNoahBool value, int fromExtension, int toExtension)
		{
			if (value == TNoahBool.Undefined)
			{
				return TNoahBool.Undefined;
			}
			if (fromExtension >= 1 && fromExtension <= 3 && (toExtension == 0 || toExtension >= 4))
			{
				if (value == TNoahBool.False)
				{
					return TNoahBool.True;
				}
				else
				{
					return TNoahBool.False;
				}
			}
			else
			{
				if (toExtension >= 1 && toExtension <= 3 && (fromExtension == 0 || fromExtension >= 4))
				{
					if (value == TNoahBool.False)
					{
						return TNoahBool.True;
					}
					else
					{
						return TNoahBool.False;
					}
				}
			}
			// no re-interpretation needed
			return value;
		}
		public static TNoahBool Fixup(TNoahBool value)
		{
			if (value == TNoahBool.Undefined)
			{
				return TNoahBool.Undefined;
			}
			if (value == TNoahBool.False)
			{
				return TNoahBool.True;
			}
			else
			{
				return TNoahBool.False;
			}
		}
	}
    public class TFreqMeasPoint169 : CurveOf<TFreqMeasPoint>
    {
        public const Int32 PointCount = 169;
        protected override Int32 GetSize()
        {
            return 169;
        }
        [XmlIgnore()]
        public bool AllowHoles { get; set; } = false;

        public override Int32 Count
        {
            get
            {
                if (AllowHoles)
                {
                    for (int i = Capacity - 1; i >= 0; i--)
                    {
                        if (IsValid(array[i]))
                        {
                            return (i + 1);
                        }
                    }
                    return 0;
                }
                else
                {
                    return base.Count;
                }
            }
        }
        public Int16 OutputValueOfFrequency(Int32 freq)
        {
            for (int i = 0; i < Capacity; i++)
            {
                if (this[i].Freq == freq)
                {
                    return base[i].Output;
                }
            }
            return -32767;
        }
    }
    public class TTHDDistMeasPoint161 : CurveOf<TTHDDistMeasPoint>
    {
        protected override Int32 GetSize()
        {
            return 161;
        }
    }
    public class TTIMDistMeasPoint161 : CurveOf<TTIMDistMeasPoint>
    {
        protected override Int32 GetSize()
        {
            return 161;
        }
    }
    public class TIOMeasPoint61 : CurveOf<TIOMeasPoint>
    {
        public const Int32 PointCount = 61;
        protected override Int32 GetSize()
        {
            return 61;
        }
    }
    public abstract class TRHBase
    {
        /// <summary>The not-used code, as a 16-bit and a floating value (the REM Noah converters (075) use them).</summary>
        public const short NullCode = -32767;
        public const double NullCodeDouble = NullCode;

        TRHMeasCond measCond = new TRHMeasCond();

        public TRHMeasCond MeasCond
        {
            get { return this.measCond; }
            set { this.measCond = value; }
        }
        public bool ShouldSerializeMeasCond()
        {
            return MeasCond.IsValid();
        }
        public virtual bool IsValid()
        {
            return MeasCond.IsValid();
        }
    }
    public class TRHMeasCond : IBaseElement
    {
        TManufCode manufCode = TManufCode.IntUndef;
        Int16 devTypeCode = -32767;
        TSignalType signalType = TSignalType.st_NU;
        TSignalOutput signalOutput = TSignalOutput.so_NU;
        Int16 signalLevel = -32767;
        Int16 signalFreq = -32767;
        TBattType battType = TBattType.Bt_NU;
        TBattPill battPill = TBattPill.Bp_NU;
        Int16 battVoltage = -32767;
        Int16 battImp = -32767;
        TNoahBool useRECoupler = TNoahBool.Undefined;
        TMeasMode measMode = TMeasMode.mm_NU;
        TMeasurement measurement = TMeasurement.meas_NU;

        [DefaultValue(TManufCode.IntUndef)]
        public TManufCode ManufCode
        {
            get { return this.manufCode; }
            set
            {
                // Explicit remapping of Phonak Target / Phonak FR to Phonak
                if (value == TManufCode.PHONAK_TARGET || value == TManufCode.PHONAK_FR)
                {
                    this.manufCode = TManufCode.PHONAK;
                    return;
                }

                this.manufCode = Validator.EnsureValidEnum(value, TManufCode.IntUndef);
            }
        }

        [DefaultValue((Int16)(-32767))]
        public Int16 DevTypeCode
        {
            get { return this.devTypeCode; }
            set { this.devTypeCode = value; }
        }
        [DefaultValue(TSignalType.st_NU)]
        public TSignalType SignalType
        {
            get { return this.signalType; }
            set
            {
                this.signalType = Validator.EnsureValidEnum(value, TSignalType.st_NU);
            }
        }
        [DefaultValue(TSignalOutput.so_NU)]
        public TSignalOutput SignalOutput
        {
            get { return this.signalOutput; }
            set
            {
                this.signalOutput = Validator.EnsureValidEnum(value, TSignalOutput.so_NU);
            }
        }
        [DefaultValue((Int16)(-32767))]
        public Int16 SignalLevel
        {
            get { return this.signalLevel; }
            set
            {
                if (value >= -500 && value <= 2500)
                {
                    this.signalLevel = value;
                }
                else
                {
                    this.signalLevel = -32767;
                }
            }
        }
        [DefaultValue((Int16)(-32767))]
        public Int16 SignalFreq
        {
            get { return this.signalFreq; }
            set { this.signalFreq = value; }
        }
        [DefaultValue(TBattType.Bt_NU)]
        public TBattType BattType
        {
            get { return this.battType; }
            set
            {
                this.battType = Validator.EnsureValidEnum(value, TBattType.Bt_NU);
            }
        }
        [DefaultValue(TBattPill.Bp_NU)]
        public TBattPill BattPill
        {
            get { return this.battPill; }
            set
            {
                this.battPill = Validator.EnsureValidEnum(value, TBattPill.Bp_NU);
            }
        }
        [DefaultValue((Int16)(-32767))]
        public Int16 BattVoltage
        {
            get { return this.battVoltage; }
            set { this.battVoltage = value; }
        }
        [DefaultValue((Int16)(-32767))]
        public Int16 BattImp
        {
            get { return this.battImp; }
            set { this.battImp = value; }
        }
        [DefaultValue(TNoahBool.Undefined)]
        public TNoahBool UseRECoupler
        {
            get { return this.useRECoupler; }
            set
            {
                this.useRECoupler = Validator.EnsureValidEnum(value, TNoahBool.Undefined);
            }
        }
        [DefaultValue(TMeasMode.mm_NU)]
        public TMeasMode MeasMode
        {
            get { return this.measMode; }
            set
            {
                this.measMode = Validator.EnsureValidEnum(value, TMeasMode.mm_NU);
            }
        }
        [DefaultValue(TMeasurement.meas_NU)]
        public TMeasurement Measurement
        {
            get { return this.measurement; }
            set
            {
                this.measurement = Validator.EnsureValidEnum(value, TMeasurement.meas_NU);
            }
        }
        #region IBaseElement Members

        public bool IsValid()
        {
            if (ManufCode == 0 || ManufCode == TManufCode.IntUndef)
            {
                return false;
            }
            if (ManufCode == TManufCode.IntUndef
                && DevTypeCode == -32767
                && SignalType == TSignalType.st_NU
                && SignalOutput == TSignalOutput.so_NU
                && SignalLevel == -32767
                && SignalFreq == -32767
                && BattType == TBattType.Bt_NU
                && BattPill == TBattPill.Bp_NU
                && UseRECoupler == TNoahBool.Undefined
                && MeasMode == TMeasMode.mm_NU
                && Measurement == TMeasurement.meas_NU)
            {
                return false;
            }
            return true;
        }
        #endregion

        public TRHMeasCond Clone()
        {
            return (TRHMeasCond)MemberwiseClone();
        }
    }
    public class TFreqMeasPoint : IBaseElement, ICloneable
    {
        /// <summary>The not-used value of a point (the REM Noah converters (075) test for it).</summary>
        public const short NullValue = -32767;

        Int16 freq = -32767;
        Int16 input = -32767;
        Int16 output = -32767;

        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Freq
        {
            get { return this.freq; }
            set
            {
                if (value > 0)
                {
                    this.freq = value;
                }
                else
                {
                    this.freq = -32767;
                }
            }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Input
        {
            get { return this.input; }
            set
            {
                if (value >= -500 && value <= 2500)
                {
                    this.input = value;
                }
                else
                {
                    this.input = -32767;
                }
            }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Output
        {
            get { return this.output; }
            set
            {
                if (value >= -500 && value <= 2500)
                {
                    this.output = value;
                }
                else
                {
                    this.output = -32767;
                }
            }
        }

        #region IBaseElement Members

        public bool IsValid()
        {
            if (freq != -32767
                && (output != -32767
                || input != -32767))
            {
                return true;
            }
            return false;
        }
        #endregion
        public override String ToString()
        {
            return (String.Format("F= {0}, I= {1}, O= {2}"
                   , freq
                   , input
                   , output)
                   );
        }
        public override Boolean Equals(object obj)
        {
            TFreqMeasPoint p = obj as TFreqMeasPoint;
            if (p == null)
            {
                return false;
            }
            return (Freq == p.Freq) && (Input == p.Input) && (Output == p.Output);
        }
        public override int GetHashCode()
        {
            return (Freq * 10000) + (Input * 100) + Output;
        }
        #region ICloneable Members

        public Object Clone()
        {
            return new TFreqMeasPoint() { Freq = this.Freq, Output = this.Output, Input = this.Input };
        }
        #endregion
    }
    public class TFreqMeas : TRHBase, IBaseElement
    {
        TFreqMeasPoint169 freqCrv = new TFreqMeasPoint169();

        public TFreqMeasPoint169 FreqCrv
        {
            get { return this.freqCrv; }
            set { this.freqCrv = value; }
        }
        public bool ShouldSerializeFreqCrv()
        {
            return FreqCrv.Count > 0;
        }
        public override bool IsValid()
        {
            return base.IsValid()
                   && FreqCrv.Count > 0;
        }
    }
    public class TTHDDistMeasPoint : IBaseElement
    {
        Int16 freq = -32767;
        Int16 input = -32767;
        Int16 output1Harm = -32767;
        Int16 output2Harm = -32767;
        Int16 output3Harm = -32767;
        Int16 tHDPct = -32767;

        const Int16 inputDefault = -32767;
        const Int16 output1HarmDefault = -32767;
        const Int16 output2HarmDefault = -32767;
        const Int16 output3HarmDefault = -32767;
        const Int16 tHDPctDefault = -32767;

        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Freq
        {
            get { return this.freq; }
            set { this.freq = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Input
        {
            get { return this.input; }
            set { this.input = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Output1Harm
        {
            get { return this.output1Harm; }
            set { this.output1Harm = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Output2Harm
        {
            get { return this.output2Harm; }
            set { this.output2Harm = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Output3Harm
        {
            get { return this.output3Harm; }
            set { this.output3Harm = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 THDPct
        {
            get { return this.tHDPct; }
            set { this.tHDPct = value; }
        }

        #region IBaseElement Members

        public bool IsValid()
        {
            if (Freq == 0 || Freq == -32767)
            {
                return false;
            }

            if (Input != -32767
                || Output1Harm != -32767
                || Output2Harm != -32767
                || Output3Harm != -32767
                || THDPct != -32767)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
    public class TTHDDistMeas : TRHBase, IBaseElement
    {
        TTHDDistMeasPoint161 distCrv = new TTHDDistMeasPoint161();

        public TTHDDistMeasPoint161 DistCrv
        {
            get { return this.distCrv; }
            set { this.distCrv = value; }
        }
        public bool ShouldSerializeRECDCrv()
        {
            return DistCrv.Count > 0;
        }
        public override bool IsValid()
        {
            return base.IsValid()
                   && DistCrv.Count > 0;
        }
    }
    public class TTIMDistMeasPoint : IBaseElement
    {
        Int16 freq1 = -32767;
        Int16 freq2 = -32767;
        Int16 input1 = -32767;
        Int16 input2 = -32767;
        Int16 output1 = -32767;
        Int16 output2 = -32767;
        Int16 outputDif1 = -32767;
        Int16 outputDif2 = -32767;
        Int16 tIMPct = -32767;

        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Freq1
        {
            get { return this.freq1; }
            set { this.freq1 = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Freq2
        {
            get { return this.freq2; }
            set { this.freq2 = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Input1
        {
            get { return this.input1; }
            set { this.input1 = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Input2
        {
            get { return this.input2; }
            set { this.input2 = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Output1
        {
            get { return this.output1; }
            set { this.output1 = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Output2
        {
            get { return this.output2; }
            set { this.output2 = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 OutputDif1
        {
            get { return this.outputDif1; }
            set { this.outputDif1 = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 OutputDif2
        {
            get { return this.outputDif2; }
            set { this.outputDif2 = value; }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 TIMPct
        {
            get { return this.tIMPct; }
            set { this.tIMPct = value; }
        }

        #region IBaseElement Members

        public bool IsValid()
        {
            if (Freq1 != -32767
                || Freq2 != -32767
                || Input1 != -32767
                || Input2 != -32767
                || Output1 != -32767
                || Output2 != -32767
                || OutputDif1 != -32767
                || OutputDif2 != -32767
                || TIMPct != -32767)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
    public class TTIMDistMeas : TRHBase, IBaseElement
    {
        TTIMDistMeasPoint161 distCrv = new TTIMDistMeasPoint161();

        public TTIMDistMeasPoint161 DistCrv
        {
            get { return this.distCrv; }
            set { this.distCrv = value; }
        }
        public bool ShouldSerializeDistCrv()
        {
            return DistCrv.Count > 0;
        }
        public override bool IsValid()
        {
            return base.IsValid()
                   && DistCrv.Count > 0;
        }
    }
    public class TIOMeasPoint : IBaseElement, ICloneable
    {
        Int16 input = -32767;
        Int16 output = -32767;

        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Input
        {
            get { return this.input; }
            set
            {
                    this.input = value;
            }
        }
        [DefaultValue((Int16)(-32767))]
        [XmlAttribute()]
        public Int16 Output
        {
            get { return this.output; }
            set
            {
                    this.output = value;
            }
        }

        #region IBaseElement Members

        public bool IsValid()
        {
            if (input != -32767
                && output != -32767
                && !(input == 0 && output == 0))
            {
                return true;
            }
            return false;
        }
        #endregion
        public override String ToString()
        {
            return (String.Format("I= {0}, O= {1}"
                   , input
                   , output)
                   );
        }
        #region ICloneable Members

        public Object Clone()
        {
            return new TIOMeasPoint() { Input = this.Input, Output = this.Output };
        }
        #endregion
    }
    public class TIOMeas : TRHBase, IBaseElement
    {
        TIOMeasPoint61 iOCrv = new TIOMeasPoint61();

        public TIOMeasPoint61 IOCrv
        {
            get { return this.iOCrv; }
            set { this.iOCrv = value; }
        }
        public bool ShouldSerializeIOCrv()
        {
            return IOCrv.Count > 0;
        }
        public override bool IsValid()
        {
            return base.IsValid()
                   && IOCrv.Count > 0;
        }
    }
    public class RemHit200EnumTypeConverter : EnumTypeConverter
    {
        public RemHit200EnumTypeConverter()
            : base(typeof(Enumx))
        {
        }
    }
    public static class Validator
    {
        // ============================================================
        // Name: EnsureValidEnum()
        // 
        // Description:
        // Test if an Integer Value of an Enum is defined
        // and returns the orginal value, else a fallback
        // ============================================================
        public static T EnsureValidEnum<T>(T value, T fallback)
        {
            if (Enum.IsDefined(typeof(T), value))
            {
                return value;
            }
            return fallback;
        }
    }
    public struct RemHitDefines
    {
        public const Int32 StimulusFileLength = 81;
        public const Int32 CurveCommentLength = 81;
        public const Int32 CurveUserCommentLength = 81;
    }
    public enum TBattPill
    {
        bp_None = 1,
        bp_Bat312,
        bp_Bat13,
        bp_Bat230,
        bp_Bat675,
        bp_User1,
        bp_User2,
        bp_User3,
        Bp_NU = -32767,
        none = bp_None, // name Hit200_1 uses,
        // names the HIT standard-test and free-style parsers (318, 317) use
        Size_675 = bp_Bat675, Size_13 = bp_Bat13, Size_312 = bp_Bat312, Size_10 = 100, Size_Other = 101,
        HiPiln675 = bp_Bat675, HiPiln13 = bp_Bat13, HiPiln312 = bp_Bat312, HiPiln10 = Size_10, HiPiln5 = 102,
        // names the HIT logic (442) uses
        bp10 = Size_10, bp13 = bp_Bat13, bp312 = bp_Bat312, bp675 = bp_Bat675, bpRechargeable = HiPiln5,
        bp10Zinc = 103, bp13Zinc = 104, bp675Zinc = 105,
    }
    public enum TBattType
    {
        bt_None = 1,
        bt_Mercury,
        bt_ZincAir,
        bt_OtherType,
        bt_User1,
        bt_User2,
        bt_User3,
        Bt_NU = -32767,
        _10AA312V12V = bt_None, // name Hit200_1 uses,
        // names the HIT standard-test and free-style parsers (318, 317) use
        btUndefined = Bt_NU, btRechargeable = 100, btRechargeableLiIon = 101, btNonRechargeable = 102, btExternal = 103,
        HiBattUndef = Bt_NU, HiBattMain = 110, HiBattExt = 111, HiBit7Pill = 112, HiBattUsb = 113, HiBattExternalPower = 114, HiBattPill = 115, HiBattBoxJack = 116,
        // names the HIT logic (442) uses
        btZincAir = bt_ZincAir, btNiMH = btRechargeable, btLithiumFerrousDisulfide = btRechargeableLiIon, btAlkaline = btNonRechargeable,
    }
    [TypeConverter(typeof(RemHit200EnumTypeConverter))]
    public enum TCouplerType
    {
        ct_None = 1,
        ct_RealEar,
        ct_711,
        ct_2cc,
        ct_FreibKK,
        ct_FreibKKK,
        ct_User1,
        ct_User2,
        ct_User3,
        ct_NU = -32767,
        Unspecified = ct_NU, // the REM storage's (479) default
        _2cc = ct_2cc, // names Hit200_1/_2 and Rem200 use
        EarSimulator = ct_711, // names the HIT plug-in (439) uses
        Unknown = ct_NU,
        NotDefined = ct_NU,
        CannotChange = ct_None, // names the REM configuration (477) uses: the coupler type nothing can change
        ct2ccCouplerBandFilter = ct_2cc,
        IEC711 = ct_711, // names the VSM/REM probe coupler data (506) use
        IEC711MOD = 24576,
        // names the HIT logic (442) uses: the 2cc coupler, an open-fit coupler
        clModularCoupler = ct_2cc, clOpenFitRITEOpenDomeRechargeable = 45056,
        Undefined = ct_NU,
        NIL = ct_None, // names IxbeVel.Pmm.GndRecdDataStore uses, in the order of 039 RecdCouplerType
        Loo_Ben = ct_RealEar,
        Knon9a = ct_711,
        HA2 = ct_2cc,
        IEC318 = ct_FreibKK,
        A10 = ct_FreibKKK,
        D3 = ct_User1,
        D5 = ct_User2,
        Fl = ct_User3,
        ctUnknown = 0, // the hearing-aid coupler kinds the REM plug-in's data types (480) name
        ctHA1OR2 = 10,
        ctHA3,
        ctITE,
        ctITC,
        ctCIC,
        ctBTE,
        ctBody_Coupler,
        ctRITE,
        // names the HIT standard-test and free-style parsers (318, 317) use
        ctUndefined = ct_NU, ctHA1 = 100, ctHA2 = 101, ctHA4 = 102, ctHA6 = 103, ctRister = 104, ctHA1_Insitu = 105, ctHA3_Insitu = 106,
        HiCouplerTypeUnknown = ct_NU, HcoupA5 = 110, FreedomLenze = 111, GenericCoupler = 112, Plexmold = 113, Cobra6Hc = 114, Cobra6Cc = 115, Cobra42Cc = 116,
        // name the REM configuration (477) uses: the 2cc coupler without band filter
        ct2ccCouplerNoFilter = 32768,
        // Names the REM TCC/ear-simulator conversion (484) uses: the TCC coupler (no
        // counterpart), and the IEC 60711 ear simulator
        TCHATCCHP = 32769,
        StandardIEC60711HP = ct_711,
        // the coupler the REM manual target rule (491) takes IMC targets to be given for (no counterpart)
        _IHC_CC = 32770,
        // names the REM control panel's fitting-mode group (497) uses
        CouplerType_Undefined = ct_NU, CouplerType_711 = ct_711, CouplerType_2cc = ct_2cc,
        // The REM Noah converters' (075) names: no coupler; the couplers of the other layout (no counterpart)
        None = ct_None,
        E3A = 28672,
        E5Max = 28673,
        E5Other = 28674,
        // The REM print objects' (498) names: no coupler, and the coupler of a coupler fitting (2cc)
        coupler_None = ct_None,
        coupler_EarInsert_Coupler = ct_2cc,
        // The REM service interface's (489) names: the HA2 2cc coupler and the IEC 711 ear simulator
        IEC712HA2 = ct_2cc,
        IECEar = ct_711,
        // The PMM external reporting data's (351) names of the coupler types, in the order its RECD parser pairs them with the PMM RECD model's (the same order as the members above); _nr = none recorded
        _nr = ct_NU,
        _2AC = ct_None,
        _2BA = ct_RealEar,
        _2CA = ct_711,
        _2C = ct_2cc,
        _2CC = ct_FreibKK,
        _2CM = ct_FreibKKK,
        _kb_50b_10_16 = ct_User1,
        _kb_50b_10_16_tube = ct_User2,
        _kb_50b_8_11 = ct_User3,
    }
    /// <summary>Device-type codes of a record's target curve; the manual target's has no code elsewhere in the tree.</summary>
    public enum TDevTypeCode
    {
        DevTypeManual = 24576
    }
    [TypeConverter(typeof(RemHit200EnumTypeConverter))]
    public enum TFittingRule
    {
        fr_POGO = 1,
        fr_POGOII,
        fr_NAL,
        fr_NALProf,
        fr_Berger,
        fr_HalfGain,
        fr_ThirdGain,
        fr_DSL,
        fr_LIBBY,
        fr_Byrne,
        ft_CoxMSU,

        fr_User1 = 100,
        fr_User2,
        fr_User3,
        fr_User4,
        fr_User5,
        fr_User6,
        fr_User7,
        fr_User8,
        fr_User9,
        fr_User10,

        fr_NAL_NL1 = 100,
        fr_DSL_V5_0,
        fr_Fig_6,
        fr_NAL_NL2,
        fr_DSL_V4_2,
        fr_Custom,

        fr_Undefined = -32767,

        // names the REM plug-in's data types (480 TargetRuleConverter) use, paired by its target rules
        frLinNAF1 = fr_NAL_NL1,
        frWDRCvar = fr_DSL_V5_0,
        frNalNL2 = fr_NAL_NL2,
        frCustomNAL = fr_DSL_V4_2,
        frX = fr_Custom,
        frMan = 0,
        // The two rules the REM conversion fixture (075 RemConversionTest) starts its ears with
        Courtois2_1Sweep_Plus45Deg = 32768,
        Courtois2_1Sweep_Min45Deg = 32769,
        // The start of the manufacturer-specific rules the REM Noah converters (075) clear (above every rule here)
        ManufacturerFirst = 28672,
    }
    [TypeConverter(typeof(RemHit200EnumTypeConverter))]
    public enum THIType
    {
        hit_ITE = 1,
        hit_BTE,
        hit_ITC,
        hit_MITC,
        hit_Body,
        hit_User1,
        hit_User2,
        hit_User3,
        hit_User4,
        hit_User5,
        hit_Undefined = -32767,
        undefined = hit_Undefined, // name Rem200 uses
        // names the REM manual target rule (491) uses; CIC has no code of its own here
        ITE = hit_ITE,
        BTE = hit_BTE,
        ITC = hit_ITC,
        CIC = 24576
    }
    [TypeConverter(typeof(RemHit200EnumTypeConverter))]
    public enum THitStandard
    {
        std_Custom = -1,
        std_ISO1994 = 0,
        std_ANSI1987 = 1,
        std_ANSI1996 = 2,
        std_ANSI2009 = 3,
        std_ISO2005 = 4,

        std_Undefined = -32767,
        hsOrder = std_ANSI1996, // names AuricalHit_0_9 uses
        hsIso2003 = std_ISO2005,
        NoInit = std_Undefined, // name Hit200_1 uses,
        // names the HIT standard-test parser (318) uses
        hsUndefined = std_Undefined, hsISO_387_7_2003 = 100, hsIEC_60118_7_2005 = 101, hsANSI_S3_22_2009 = 102, hsANSI_S3_22_2014 = 103,
        hsPrescriptionFormulaDuringFitting = 104, hsPrescriptionFormulaDuringProgramming = 105,
        // names the HIT logic (442) uses
        hsNoSelection = std_Custom, hsNoH458 = std_ISO1994, hsH458Exception = std_ANSI1987, hsH458PC = std_ANSI1996,
        hsH458BTE = std_ANSI2009, hsIec60118HA1 = std_ISO2005, hsNotValid = std_Undefined,
    }
    public enum TMeasMode
    {
        mm_Sweep = 1,
        mm_FFT,
        mm_TimeMeas,
        mm_Battery,
        mm_User1,
        mm_User2,
        mm_User3,
        mm_NU = -32767,
        mmManFreqResp = mm_Sweep, // names AuricalHit_0_9 uses
        mmDcMic = mm_FFT,
        // The REM Noah converters' (075) measurement modes (no counterpart)
        NormalByPass = 28672,
        Speech = 28673,
    }
    public enum TMeasurement
    {
        meas_AudHand = 1,
        meas_TargHand = 2,
        meas_UnAided,
        meas_OcclResp,
        meas_InsertGain_C,
        meas_AidedResp,
        meas_InputOutput,
        meas_HarmDist,
        meas_OcclEff,
        meas_RECD,
        meas_SPL90,
        meas_FOG,
        meas_FreqResp,
        meas_BattCurr,
        meas_InterDist,
        meas_EquivNoise,
        meas_AttackRec,
        meas_IndCoil,

        meas_User1,
        meas_User2,
        meas_User3,
        meas_InsertGain_U = 50,

        meas_NU = -32767,
        tmFullOnGain = meas_FOG, // names AuricalHit_0_9 uses
        tmFreqResp = meas_FreqResp,
        // names the HIT logic (442) uses
        ATR = meas_AttackRec, Batt = meas_BattCurr, Coil = meas_IndCoil, EIN = meas_EquivNoise, FG = meas_FOG,
        FR = meas_FreqResp, IO_Mod = meas_InputOutput, SPL90 = meas_SPL90, THD = meas_HarmDist,
        FtBF = 100,
        // The REM Noah converters' (075) measurement kinds, by the records they write them for (the
        // REUR under _Recd, the RECD under _Reur); the speech-envelope one no counterpart
        Undefined = meas_NU,
        Real_Insertion_Gain_Recd = meas_UnAided,
        Real_Insertion_Gain_Reor = meas_OcclResp,
        RealEarAided = meas_AidedResp,
        Real_Insertion_Gain_Reur = meas_RECD,
        Reig = meas_InsertGain_U,
        Automatic_Speech_ENV = 28672,
    }
    public enum TNoahBool
    {
        False,
        True,
        Undefined = -32767,
        BtFalse = False, // names IxbeVel.Pmm.IxteFen uses
        BtTrue = True,
        nbTrue = True, // names the fitting details of data version 200_2 (478) use
        cTrue = True,
        NOAH_TRUE = True,
    }
}
