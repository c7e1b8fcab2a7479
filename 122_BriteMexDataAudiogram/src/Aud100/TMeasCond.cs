using System.ComponentModel;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram.Aud100
{
    /// <summary>
    /// Holds the stimulus, transducer and level settings of one measurement as paired values,
    /// suffix 1 for the first channel and 2 for the second. Every field starts at a "not set"
    /// sentinel: -32767 for the short values and the matching No... member for the enum values. A
    /// freshly built instance therefore reports IsValid() as false until some setting is entered.
    /// </summary>
    public class TMeasCond : IMeasCond
    {
        #region properties

        /// <summary>
        /// Parameter that determines the 1st test stimulus type.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TSignalType.st_NoSignal)]
        public TSignalType SignalType1 
        { 
            get 
            { 
                return _SignalType1; 
            } 
            set 
            {
                // Any value that VerifyStandardValue rejects is stored as st_NoSignal rather than
                // kept. This means an unknown number read from XML ends up as "not set" instead of
                // an out-of-range enum. The same rule applies to every enum setter in this class,
                // each with its own No... member.
                _SignalType1 = VerifyStandardValue.IsStandard(value) ? value : TSignalType.st_NoSignal;
            } 
        }

        /// <summary>
        /// Parameter that determines the test stimulus type.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TSignalType.st_NoSignal)]
        public TSignalType SignalType2 
        { 
            get 
            { 
                return _SignalType2; 
            }
            set 
            {
                // Same replacement rule as SignalType1. A rejected value becomes st_NoSignal, so
                // IsValid() treats it as not entered.
                _SignalType2 = VerifyStandardValue.IsStandard(value) ? value : TSignalType.st_NoSignal;
            }        
        }

        /// <summary>
        /// Parameter that determines the warble modulation frequency.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short WarbleModFreq1 
        { 
            get 
            { 
                return _WarbleModFreq1; 
            }
            set 
            {
                // The value is stored unchecked, and -32767 is the only value read as "not set". 0
                // and other negative numbers count as entered values. Because of the DefaultValue
                // attribute, XmlSerializer leaves out the attribute while the value equals -32767,
                // and a missing attribute reads back as the field initializer. This applies to
                // every short property below.
                _WarbleModFreq1 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the warble modulation frequency.
        /// Null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short WarbleModFreq2 
        { 
            get 
            { 
                return _WarbleModFreq2; 
            }
            set 
            {
                _WarbleModFreq2 = value;
            }
        }

        /// <summary>
        /// Parameter that determines the warble modulation amplitude.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short WarbleModSize1 
        { 
            get 
            { 
                return _WarbleModSize1; 
            }
            set 
            {
                _WarbleModSize1 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the warble modulation amplitude.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short WarbleModSize2 
        { 
            get 
            { 
                return _WarbleModSize2; 
            }
            set 
            {
                _WarbleModSize2 = value;
            }            
        }

        /// <summary>
        /// The 1st carrier view: cueing tone / inverted warbling / swept
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TAUXParm.ta_NoAUXParm)]
        public TAUXParm AUXParm1 
        { 
            get 
            { 
                return _AUXParm1; 
            }
            set 
            {
                // A rejected value becomes ta_NoAUXParm, the value IsValid() treats as not
                // entered.
                _AUXParm1 = VerifyStandardValue.IsStandard(value) ? value : TAUXParm.ta_NoAUXParm;
            }            
        }

        /// <summary>
        /// The 2nd carrier view: cueing tone / inverted warbling / swept
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TAUXParm.ta_NoAUXParm)]
        public TAUXParm AUXParm2 
        { 
            get 
            { 
                return _AUXParm2; 
            }
            set 
            {
                _AUXParm2 = VerifyStandardValue.IsStandard(value) ? value : TAUXParm.ta_NoAUXParm;
            }            
        }

        /// <summary>
        /// The 1st stimulus output from receiver and/or bone, speech, ssi, speech_with_tone.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TSignalOutput.so_NoSignalOutput)]
        public TSignalOutput SignalOutput1 
        { 
            get 
            { 
                return _SignalOutput1; 
            }
            set 
            {
                // A rejected value becomes so_NoSignalOutput, so an unknown output type is read as
                // "not set".
                _SignalOutput1 = VerifyStandardValue.IsStandard(value) ? value : TSignalOutput.so_NoSignalOutput;
            }            
        }

        /// <summary>
        /// The 2nd stimulus output from receiver and/or bone, speech, ssi, speech_with_tone.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TSignalOutput.so_NoSignalOutput)]
        public TSignalOutput SignalOutput2 
        { 
            get 
            { 
                return _SignalOutput2; 
            }
            set 
            {
                _SignalOutput2 = VerifyStandardValue.IsStandard(value) ? value : TSignalOutput.so_NoSignalOutput;
            }            
        }

        /// <summary>
        /// The 1st stimulus appearance type.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TPresentType.pt_NoPresentType)]
        public TPresentType PresentType1 
        { 
            get 
            { 
                return _PresentType1; 
            }
            set 
            {
                // A rejected value becomes pt_NoPresentType, so IsValid() ignores it.
                _PresentType1 = VerifyStandardValue.IsStandard(value) ? value : TPresentType.pt_NoPresentType;
            }            
        }

        /// <summary>
        /// The stimulus appearance type.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TPresentType.pt_NoPresentType)]
        public TPresentType PresentType2 
        { 
            get 
            { 
                return _PresentType2; 
            }
            set 
            {
                _PresentType2 = VerifyStandardValue.IsStandard(value) ? value : TPresentType.pt_NoPresentType;
            }            
        }

        /// <summary>
        /// Parameter that determines the pulse modulation frequency.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short PulseModFreq1 
        { 
            get 
            { 
                return _PulseModFreq1; 
            }
            set 
            {
                // The value is stored as given. Only -32767 means "not set", and IsValid()
                // compares against that exact number.
                _PulseModFreq1 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the pulse modulation frequency.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short PulseModFreq2 
        { 
            get 
            { 
                return _PulseModFreq2; 
            }
            set 
            {
                _PulseModFreq2 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the pulse duty ratio.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short PulseDutyCycle1 
        { 
            get 
            { 
                return _PulseDutyCycle1; 
            }
            set 
            {
                _PulseDutyCycle1 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the pulse duty ratio.
        /// If null, then the value is regarded as "Not set". 
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short PulseDutyCycle2 
        { 
            get 
            { 
                return _PulseDutyCycle2; 
            }
            set 
            {
                _PulseDutyCycle2 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the AM modulation amplitude.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short AMModSize1 
        { 
            get 
            { 
                return _AMModSize1; 
            }
            set 
            {
                _AMModSize1 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the AM modulation amplitude.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short AMModSize2 
        { 
            get 
            { 
                return _AMModSize2; 
            }
            set 
            {
                _AMModSize2 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the FM modulation amplitude. 
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short FMModSize1 
        { 
            get 
            { 
                return _FMModSize1; 
            }
            set 
            {
                _FMModSize1 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the FM modulation amplitude. 
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short FMModSize2 
        { 
            get 
            { 
                return _FMModSize2; 
            }
            set 
            {
                _FMModSize2 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the continuous tone time.
        /// If null, then the value is regarded as "Not set". 
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short OnTime1 
        { 
            get 
            { 
                return _OnTime1; 
            }
            set 
            {
                _OnTime1 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the continuous tone time.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short OnTime2 
        { 
            get 
            { 
                return _OnTime2; 
            }
            set 
            {
                _OnTime2 = value;
            }            
        }
        /// <summary>
        /// Parameter that determines the stimulus indication time.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short OffTime1 
        { 
            get 
            { 
                return _OffTime1; 
            }
            set 
            {
                _OffTime1 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the stimulus indication time.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short OffTime2 
        { 
            get 
            { 
                return _OffTime2; 
            }
            set 
            {
                _OffTime2 = value;
            }            
        }
        /// <summary>
        /// Parameter that determines the SI,SISI measurement conditions. 
        /// 0: Level SI
        ///    1: Level SISI
        ///    2: SOAera SI
        ///    3: SOAera SISI
        ///  Null: Not set
        /// Converted to ten times the value. (-32,767 if null)
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short SiSiParm1 
        { 
            get 
            { 
                return _SiSiParm1; 
            }
            set 
            {
                // The value is stored as given with no range check against the listed codes.
                // -32767 stays the "not set" marker.
                _SiSiParm1 = value;
            }            
        }

        /// <summary>
        /// Parameter that determines the SI,SISI measurement conditions. 
        /// 0: Level SI
        ///    1: Level SISI
        ///    2: SOAera SI
        ///    3: SOAera SISI
        ///  Null: Not set
        /// Converted to ten times the value. (-32,767 if null)
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)(-32767))]
        public short SiSiParm2 
        { 
            get 
            { 
                return _SiSiParm2; 
            }
            set 
            {
                _SiSiParm2 = value;
            }
        }

        /// <summary>
        /// Parameter that determines the measurement level type.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TTransType.tt_NoTransType)]
        public TTransType TransType1 
        { 
            get 
            { 
                return _TransType1; 
            }
            set 
            {
                // A rejected value becomes tt_NoTransType, so IsValid() treats it as not entered.
                _TransType1 = VerifyStandardValue.IsStandard(value) ? value : TTransType.tt_NoTransType;
            }            
        }

        /// <summary>
        /// Parameter that determines the measurement level type.
        /// If unspecified, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TTransType.tt_NoTransType)]
        public TTransType TransType2 
        { 
            get 
            { 
                return _TransType2; 
            }
            set 
            {
                _TransType2 = VerifyStandardValue.IsStandard(value) ? value : TTransType.tt_NoTransType;
            }            
        }

        /// <summary>
        /// Parameter that determines the transducer corrected unit level type.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TTransCalStand.tc_NoTransCalStand)]
        public TTransCalStand TransCalStand1 
        { 
            get 
            { 
                return _TransCalStand1;
            }
            set 
            {
                // A rejected value becomes tc_NoTransCalStand.
                _TransCalStand1 = VerifyStandardValue.IsStandard(value) ? value : TTransCalStand.tc_NoTransCalStand;
            }            
        }

        /// <summary>
        /// Parameter that determines the transducer corrected unit level type.
        /// If null, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TTransCalStand.tc_NoTransCalStand)]
        public TTransCalStand TransCalStand2 
        { 
            get 
            { 
                return _TransCalStand2; 
            }
            set 
            {
                _TransCalStand2 = VerifyStandardValue.IsStandard(value) ? value : TTransCalStand.tc_NoTransCalStand;
            }            
        }

        /// <summary>
        /// Parameter that determines the dB value correction method.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TdBWeighting.dw_NodBWeighting)]
        public TdBWeighting dBWeighting1 
        { 
            get 
            { 
                return _dBWeighting1; 
            }
            set 
            {
                // A rejected value becomes dw_NodBWeighting.
                _dBWeighting1 = VerifyStandardValue.IsStandard(value) ? value : TdBWeighting.dw_NodBWeighting;
            }            
        }

        /// <summary>
        /// Parameter that determines the dB value correction method.
        /// If unspecified, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue(TdBWeighting.dw_NodBWeighting)]
        public TdBWeighting dBWeighting2 
        { 
            get 
            { 
                return _dBWeighting2; 
            }
            set 
            {
                _dBWeighting2 = VerifyStandardValue.IsStandard(value) ? value : TdBWeighting.dw_NodBWeighting;
            }            
        }

        /// <summary>
        /// Parameter that determines noise reference.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(THICondition.hc_NoCondition)]
        public THICondition Condition1 
        { 
            get 
            { 
                return _Condition1; 
            }
            set 
            {
                // A rejected value becomes hc_NoCondition.
                _Condition1 = VerifyStandardValue.IsStandard(value) ? value : THICondition.hc_NoCondition;
            }            
        }

        /// <summary>
        /// Parameter that determines noise reference.
        /// If unspecified, then the value is regarded as "Not set".
        /// </summary>
        [XmlAttribute]
        [DefaultValue(THICondition.hc_NoCondition)]
        public THICondition Condition2 
        { 
            get 
            { 
                return _Condition2; 
            }
            set 
            {
                _Condition2 = VerifyStandardValue.IsStandard(value) ? value : THICondition.hc_NoCondition;
            }
        }
        #endregion properties

        #region  members

        /// <summary>
        /// Returns true as soon as any one of the checked fields differs from its sentinel, and
        /// false only when all of them still hold it. The fields checked here are signal type,
        /// warble frequency, AUX parameter, signal output, present type, pulse frequency and duty
        /// cycle, on and off time, transducer type, calibration standard and condition. Changing
        /// another property alone does not make this return true. A new sentinel value for any
        /// checked field must be mirrored here and in the field initializers. The method is
        /// virtual, so a subclass may widen or narrow the test.
        /// </summary>
        internal virtual bool IsValid()
        {
            if (_SignalType1 != TSignalType.st_NoSignal)
            {
                return true;
            }
            if (_SignalType2 != TSignalType.st_NoSignal)
            {
                return true;
            }
            // Compares against the same -32767 literal used by the initializers and the
            // DefaultValue attributes. All three must stay in step.
            if (_WarbleModFreq1 != -32767)
            {
                return true;
            }
            if (_WarbleModFreq2 != -32767)
            {
                return true;
            }
            if (_AUXParm1 != TAUXParm.ta_NoAUXParm)
            {
                return true;
            }
            if (_AUXParm2 != TAUXParm.ta_NoAUXParm)
            {
                return true;
            }
            if (_SignalOutput1 != TSignalOutput.so_NoSignalOutput)
            {
                return true;
            }
            if (_SignalOutput2 != TSignalOutput.so_NoSignalOutput)
            {
                return true;
            }
            if (_PresentType1 != TPresentType.pt_NoPresentType)
            {
                return true;
            }
            if (_PresentType2 != TPresentType.pt_NoPresentType)
            {
                return true;
            }
            if (_PulseModFreq1 != -32767)
            {
                return true;
            }
            if (_PulseModFreq2 != -32767)
            {
                return true;
            }
            if (_PulseDutyCycle1 != -32767)
            {
                return true;
            }
            if (_PulseDutyCycle2 != -32767)
            {
                return true;
            }
            if (_OnTime1 != -32767)
            {
                return true;
            }
            if (_OnTime2 != -32767)
            {
                return true;
            }
            if (_OffTime1 != -32767)
            {
                return true;
            }
            if (_OffTime2 != -32767)
            {
                return true;
            }
            if (_TransType1 != TTransType.tt_NoTransType)
            {
                return true;
            }
            if (_TransType2 != TTransType.tt_NoTransType)
            {
                return true;
            }
            if (_TransCalStand1 != TTransCalStand.tc_NoTransCalStand)
            {
                return true;
            }
            if (_TransCalStand2 != TTransCalStand.tc_NoTransCalStand)
            {
                return true;
            }
            if (_Condition1 != THICondition.hc_NoCondition)
            {
                return true;
            }
            if (_Condition2 != THICondition.hc_NoCondition)
            {
                return true;
            }
            return false;
        }

        #endregion members

        #region fields
        /// <summary>
        /// These initializers define the "not set" state, and they must match the DefaultValue
        /// attributes. Otherwise XmlSerializer would drop an attribute on write that reads back as
        /// a different value.
        /// </summary>
        private TSignalType _SignalType1 = TSignalType.st_NoSignal;
        private TSignalType _SignalType2 = TSignalType.st_NoSignal;
        private short _WarbleModFreq1 = -32767;
        private short _WarbleModFreq2 = -32767;
        private short _WarbleModSize1 = -32767;
        private short _WarbleModSize2 = -32767;
        private TAUXParm _AUXParm1 = TAUXParm.ta_NoAUXParm;
        private TAUXParm _AUXParm2 = TAUXParm.ta_NoAUXParm;
        private TSignalOutput _SignalOutput1 = TSignalOutput.so_NoSignalOutput;
        private TSignalOutput _SignalOutput2 = TSignalOutput.so_NoSignalOutput;
        private TPresentType _PresentType1 = TPresentType.pt_NoPresentType;
        private TPresentType _PresentType2 = TPresentType.pt_NoPresentType;
        private short _PulseModFreq1 = -32767;
        private short _PulseModFreq2 = -32767;
        private short _PulseDutyCycle1 = -32767;
        private short _PulseDutyCycle2 = -32767;
        private short _AMModSize1 = -32767;
        private short _AMModSize2 = -32767;
        private short _FMModSize1 = -32767;
        private short _FMModSize2 = -32767;
        private short _OnTime1 = -32767;
        private short _OnTime2 = -32767;
        private short _OffTime1 = -32767;
        private short _OffTime2 = -32767;
        private short _SiSiParm1 = -32767;
        private short _SiSiParm2 = -32767;
        private TTransType _TransType1 = TTransType.tt_NoTransType;
        private TTransType _TransType2 = TTransType.tt_NoTransType;
        private TTransCalStand _TransCalStand1 = TTransCalStand.tc_NoTransCalStand;
        private TTransCalStand _TransCalStand2 = TTransCalStand.tc_NoTransCalStand;
        private TdBWeighting _dBWeighting1 = TdBWeighting.dw_NodBWeighting;
        private TdBWeighting _dBWeighting2 = TdBWeighting.dw_NodBWeighting;
        private THICondition _Condition1 = THICondition.hc_NoCondition;
        private THICondition _Condition2 = THICondition.hc_NoCondition;
        #endregion fields
    }
}
