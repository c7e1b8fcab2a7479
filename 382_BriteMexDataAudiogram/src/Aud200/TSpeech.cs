/*
 * Defines containers for speech audiogram data. Three twelve-slot lists hold MCL, SRT and UCL
 * speech audiogram entries, and TMeasCond holds measurement-condition settings for two channels,
 * marked with suffixes 1 and 2. Each list fills every slot in its constructor, and its Count is
 * the position just after the last slot whose entry reports IsValid. TMeasCond treats -32767 and
 * its enum defaults as "not set", and IsValid turns true once any tracked field leaves those
 * values. For AUXParmDescr and WordListName, the Len setter must run before the string setter,
 * because the string setter reads the stored length to recover a leading character.
 */
#region Using Directives

using System;

using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using NorsaVel.BinarySerializer;

using BriteMex.Data.Audiogram.AudCommon;

using CharSet = System.Runtime.InteropServices.CharSet;
using XmlAttribute = System.Xml.Serialization.XmlAttributeAttribute;
using XmlArray = System.Xml.Serialization.XmlArrayAttribute;
using XmlArrayItem = System.Xml.Serialization.XmlArrayItemAttribute;

#endregion

namespace BriteMex.Data.Audiogram.Aud200
{
	/// <summary>
	/// A fixed list of twelve speech MCL audiogram entries, exposed both through a typed indexer
	/// and through the untyped get/set overrides that ListHelperBase calls.
	/// </summary>
	public class TSpeechMCLAudiogram12:ListHelperBase
	{
		#region Private

		/// <summary>
		/// The length is fixed at 12 and sets Capacity. Readonly stops the array from being
		/// replaced, but the indexer can still replace its elements.
		/// </summary>
		private readonly TSpeechMCLAudiogram[] _TSpeechMCLAudiograms=new TSpeechMCLAudiogram[12];
        #endregion

		#region Public

        public TSpeechMCLAudiogram12()
        {
            // Every slot gets an entry up front, so Count can call IsValid on each slot without
            // checking for null. Storing null through the indexer would make Count throw.
            for (int intIndex=0;intIndex < _TSpeechMCLAudiograms.Length;intIndex++)
                _TSpeechMCLAudiograms[intIndex]=new TSpeechMCLAudiogram();
        }

		/// <summary>
		/// Indexes run from 0 to 11. Any other index throws IndexOutOfRangeException from the array
		/// access.
		/// </summary>
		public TSpeechMCLAudiogram this[int index]    
		{
			get {return _TSpeechMCLAudiograms[index];} 
			set {_TSpeechMCLAudiograms[index]=value;}
		}

		public override int Count
		{
			get
			{
                // Counting starts from the top slot and stops at the first valid entry, so invalid
                // slots below it still count. For example, if only slots 0 and 4 are valid, the
                // result is 5.
                for (int intIndex=Capacity-1;intIndex>=0;intIndex--)
                    if (_TSpeechMCLAudiograms[intIndex].IsValid())
                        return intIndex + 1;

                // Reached when no slot is valid, including the case where every entry is still
                // freshly constructed.
                return 0;
			}
		}

		public override int Capacity
		{
			// Always 12, because the array length is fixed by its initializer.
			get {return _TSpeechMCLAudiograms.Length;}
		}

		// Protected
		protected override object get(int index)    
		{
			// Untyped read used by the base class. It goes through the indexer, so the same 0 to
			// 11 range applies.
			return this[index];
		}

		protected override void set(int index,object value)
		{
			// The cast throws InvalidCastException if the value is not a TSpeechMCLAudiogram. A
			// null value passes the cast and is stored.
			this[index]=(TSpeechMCLAudiogram)value;
		}

		#endregion
	}

	/// <summary>
	/// The SRT counterpart of the MCL list. Slot count, Count, Capacity and untyped access all work
	/// in the same way.
	/// </summary>
	public class TSpeechSRTAudiogram12:ListHelperBase
	{
		#region Private

		/// <summary>
		/// Twelve slots, which is also the value Capacity returns.
		/// </summary>
		private readonly TSpeechSRTAudiogram[] _TSpeechSRTAudiograms=new TSpeechSRTAudiogram[12];

		#endregion

		#region Public

        public TSpeechSRTAudiogram12()
        {
            // Pre-fills the slots so the IsValid calls in Count always have an object to call.
            for (int intIndex=0;intIndex < _TSpeechSRTAudiograms.Length;intIndex++)
                _TSpeechSRTAudiograms[intIndex]=new TSpeechSRTAudiogram();
        }

		public TSpeechSRTAudiogram this[int index]    
		{
			get {return _TSpeechSRTAudiograms[index];} 
			set {_TSpeechSRTAudiograms[index]=value;}
		}

		public override int Count
		{
			get
			{
                // Scans downward and returns the highest valid index plus one. For example, if
                // slot 11 is valid, the result is 12, whatever the other slots hold.
                for (int intIndex=Capacity-1;intIndex>=0;intIndex--)
                    if (_TSpeechSRTAudiograms[intIndex].IsValid())
                        return intIndex + 1;

                return 0;
			}
		}

		public override int Capacity
		{
			get {return _TSpeechSRTAudiograms.Length;}
		}

		// Protected
		protected override object get(int index)    
		{
			return this[index];
		}

		protected override void set(int index,object value)
		{
			// A value of a type other than TSpeechSRTAudiogram throws InvalidCastException here.
			this[index]=(TSpeechSRTAudiogram)value;
		}

		#endregion
	}

	/// <summary>
	/// The UCL counterpart of the two lists above, with the same twelve-slot layout and counting
	/// rule.
	/// </summary>
	public class TSpeechUCLAudiogram12:ListHelperBase
	{
		#region Private

		/// <summary>
		/// Twelve slots, which sets both Capacity and the highest index, 11.
		/// </summary>
		private readonly TSpeechUCLAudiogram[] _TSpeechUCLAudiograms=new TSpeechUCLAudiogram[12];

		#endregion
		
		#region Public

        public TSpeechUCLAudiogram12()
        {
            // Every slot gets a default entry, so none starts out null.
            for (int intIndex=0;intIndex < _TSpeechUCLAudiograms.Length;intIndex++)
                _TSpeechUCLAudiograms[intIndex]=new TSpeechUCLAudiogram();
        }

		public TSpeechUCLAudiogram this[int index]    
		{
			get {return _TSpeechUCLAudiograms[index];} 
			set {_TSpeechUCLAudiograms[index]=value;}
		}

		public override int Count
		{
			get
			{
                // Returns 0 when nothing is valid. Otherwise returns one more than the highest
                // valid slot's index.
                for (int intIndex=Capacity-1;intIndex>=0;intIndex--)
                    if (_TSpeechUCLAudiograms[intIndex].IsValid())
                        return intIndex + 1;

                return 0;
			}
		}

		public override int Capacity
		{
			get {return _TSpeechUCLAudiograms.Length;}
		}

		// Protected
		protected override object get(int index)    
		{
			return this[index];
		}

		protected override void set(int index,object value)
		{
			// Casts the untyped value, so a wrong type fails here rather than later.
			this[index]=(TSpeechUCLAudiogram)value;
		}

		#endregion
	}

	/// <summary>
	/// Settings for one measurement, kept as paired fields for two channels plus a speech threshold
	/// type and four descriptor strings of at most 15 characters. Properties carry XmlAttribute and
	/// DefaultValue so that values at their defaults are left out of XML.
	/// </summary>
	public class TMeasCond:BriteMex.Data.Audiogram.AudCommon.IMeasCond
	{
		#region Private

		private TSignalType _SignalType1 = TSignalType.Pure;
		private TSignalType _SignalType2 = TSignalType.Pure;
		/// <summary>
		/// -32767 marks a numeric parameter as not set. The DefaultValue attributes and IsValid
		/// compare against this same value, so all three must change together.
		/// </summary>
		private Int16 _WarbleModFreq1 = -32767;
        private Int16 _WarbleModFreq2 = -32767;
        private Int16 _WarbleModSize1 = -32767;
        private Int16 _WarbleModSize2 = -32767;
        private TAUXParm _AUXParm1 = TAUXParm.NotUsed;
        private TAUXParm _AUXParm2 = TAUXParm.NotUsed;
        private TSignalOutput _SignalOutput1 = TSignalOutput.Carry;
        private TSignalOutput _SignalOutput2 = TSignalOutput.Carry;
        private TPresentType _PresentType1 = TPresentType.Continuous;
        private TPresentType _PresentType2 = TPresentType.Continuous;    
        private Int16 _PulseModFreq1 = -32767;
        private Int16 _PulseModFreq2 = -32767;
        private Int16 _PulseDutyCycle1 = -32767;
        private Int16 _PulseDutyCycle2 = -32767;
        private Int16 _AMModSize1 = -32767;
        private Int16 _AMModSize2 = -32767;
	    private Int16 _FMModSize1= -32767;
	    private Int16 _FMModSize2= -32767;
	    private Int16 _OnTime1= -32767;
	    private Int16 _OnTime2= -32767;
	    private Int16 _OffTime1= -32767;
	    private Int16 _OffTime2= -32767;
	    private Int16 _SiSiParm1= -32767;
	    private Int16 _SiSiParm2= -32767;
	    private TTransType _TransType1 = TTransType.NotUsed;
	    private TTransType _TransType2 = TTransType.NotUsed;
	    private TTransCalStand _TransCalStand1 = TTransCalStand.NotUsed;
	    private TTransCalStand _TransCalStand2 = TTransCalStand.NotUsed;
        private TdBWeighting _dBWeighting1 = TdBWeighting.NotUsed;
        private TdBWeighting _dBWeighting2 = TdBWeighting.NotUsed;
        private THICondition _Condition1 = THICondition.NoCondition;
        private THICondition _Condition2 = THICondition.NoCondition;
		/// <summary>
		/// Both SRT and PlateauAvg count as unset in IsValid, so only other threshold types make
		/// the object valid.
		/// </summary>
		private TSpeechThresholdType _SpeechThresType = TSpeechThresholdType.SRT;

		//The below fields are handled in a strange way in the Delphi code, the property is put in 
		//size[at serialization and also put into the string at deserialization, see TRecord in JalvetroBin.pas
		private string _TransDescr=string.Empty;
		/// <summary>
		/// Like TransDescr, this string is limited to 15 Unicode characters by the
		/// ConstantStringAttribute on its property.
		/// </summary>
		private string _HIDescr=string.Empty;
		private string _AUXParmDescr=string.Empty;
        private string _WordListName = string.Empty;

        /// <summary>
        /// Holds the last length written through LenAUXParmDescr. The AUXParmDescr setter reads it
        /// and then clears it after using it as a character.
        /// </summary>
        private short _lenAUXParmDescrfromBinSerializer;
        /// <summary>
        /// Holds the last length written through LenWordListName. The WordListName setter uses it
        /// in the same way.
        /// </summary>
        private short _lenWordListNamefromBinSerializer;

		#endregion
		
		#region Public

		[XmlAttribute]
		[DefaultValue(TSignalType.Pure)]
		public TSignalType SignalType1
		{
			get {return _SignalType1;}
			// Any value for which IsStandard is false is stored as Unknown, so the getter never
			// returns a non-standard value.
			set {_SignalType1 = value.IsStandard() ? value : TSignalType.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(TSignalType.Pure)]
		public TSignalType SignalType2
		{
			get {return _SignalType2;}
			set {_SignalType2 = value.IsStandard() ? value : TSignalType.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public Int16 WarbleModFreq1
		{
			get {return _WarbleModFreq1;}
			set {_WarbleModFreq1 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public Int16 WarbleModFreq2
		{
			get {return _WarbleModFreq2;}
			set {_WarbleModFreq2 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public Int16 WarbleModSize1
		{
			get {return _WarbleModSize1;}
			set {_WarbleModSize1 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public Int16 WarbleModSize2
		{
			get {return _WarbleModSize2;}
			set {_WarbleModSize2 = value;}
		}

		[XmlAttribute]
		[DefaultValue(TAUXParm.NotUsed)]
		public TAUXParm AUXParm1
		{
			get {return _AUXParm1;}
			// Non-standard values become TAUXParm.Unknown, not the NotUsed default, which makes
			// IsValid return true.
			set {_AUXParm1 = value.IsStandard() ? value: TAUXParm.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(TAUXParm.NotUsed)]
		public TAUXParm AUXParm2
		{
			get {return _AUXParm2;}
			set {_AUXParm2 = value.IsStandard() ? value: TAUXParm.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(TSignalOutput.Carry)]
		public TSignalOutput SignalOutput1
		{
			get {return _SignalOutput1;}
			set {_SignalOutput1 = value.IsStandard() ? value : TSignalOutput.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(TSignalOutput.Carry)]
		public TSignalOutput SignalOutput2
		{
			get {return _SignalOutput2;}
			set {_SignalOutput2 = value.IsStandard() ? value : TSignalOutput.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(TPresentType.Continuous)]
        public TPresentType PresentType1
		{
			get {return _PresentType1;}
			set {_PresentType1 = value.IsStandard() ? value : TPresentType.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(TPresentType.Continuous)]
		public TPresentType PresentType2
		{
			get {return _PresentType2;}
			set {_PresentType2 = value.IsStandard() ? value : TPresentType.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public Int16 PulseModFreq1
		{
			get {return _PulseModFreq1;}
			set {_PulseModFreq1 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public Int16 PulseModFreq2
		{
			get {return _PulseModFreq2;}
			set {_PulseModFreq2 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public Int16 PulseDutyCycle1
		{
			get {return _PulseDutyCycle1;}
			set {_PulseDutyCycle1 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public Int16 PulseDutyCycle2
		{
			get {return _PulseDutyCycle2;}
			set {_PulseDutyCycle2 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public Int16 AMModSize1
		{
			get {return _AMModSize1;}
			set {_AMModSize1 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public Int16 AMModSize2
		{
			get {return _AMModSize2;}
			set {_AMModSize2 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
        public Int16 FMModSize1
		{
			get {return _FMModSize1;}
			set {_FMModSize1 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
        public Int16 FMModSize2
		{
			get {return _FMModSize2;}
			set {_FMModSize2 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
        public Int16 OnTime1
		{
			get {return _OnTime1;}
			set {_OnTime1 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
        public Int16 OnTime2
		{
			get {return _OnTime2;}
			set {_OnTime2 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
        public Int16 OffTime1
		{
			get {return _OffTime1;}
			set {_OffTime1 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
		public Int16 OffTime2
		{
			get {return _OffTime2;}
			set {_OffTime2 = value;}
        }

        [XmlAttribute]
		[DefaultValue((short)-32767)]
        public Int16 SiSiParm1
		{
			get {return _SiSiParm1;}
			set {_SiSiParm1 = value;}
		}

		[XmlAttribute]
		[DefaultValue((short)-32767)]
        public Int16 SiSiParm2
		{
			get {return _SiSiParm2;}
			set {_SiSiParm2 = value;}
		}

		[XmlAttribute]
		[DefaultValue(TTransType.NotUsed)]
		public TTransType TransType1
		{
			get {return _TransType1;}
			set {_TransType1 = value.IsStandard() ? value : TTransType.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(TTransType.NotUsed)]
		public TTransType TransType2
		{
			get {return _TransType2;}
			set {_TransType2 = value.IsStandard() ? value : TTransType.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(TTransCalStand.NotUsed)]
		public TTransCalStand TransCalStand1
		{
			get {return _TransCalStand1;}
			set {_TransCalStand1 = value.IsStandard() ? value : TTransCalStand.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(TTransCalStand.NotUsed)]
		public TTransCalStand TransCalStand2
		{
			get {return _TransCalStand2;}
			set {_TransCalStand2 = value.IsStandard() ? value : TTransCalStand.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(TdBWeighting.NotUsed)]
		public TdBWeighting dBWeighting1
		{
			get {return _dBWeighting1;}
			set {_dBWeighting1 = value.IsStandard() ? value : TdBWeighting.Unknown;}
        }

		[XmlAttribute]
		[DefaultValue(TdBWeighting.NotUsed)]
		public TdBWeighting dBWeighting2
		{
			get {return _dBWeighting2;}
			set {_dBWeighting2 = value.IsStandard() ? value : TdBWeighting.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(THICondition.NoCondition)]
		public THICondition Condition1
		{
			get {return _Condition1;}
			set {_Condition1 = value.IsStandard() ? value : THICondition.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(THICondition.NoCondition)]
		public THICondition Condition2
		{
			get {return _Condition2;}
			set {_Condition2 = value.IsStandard() ? value : THICondition.Unknown;}
		}

		[XmlAttribute]
		[DefaultValue(TSpeechThresholdType.SRT)]
		public TSpeechThresholdType SpeechThresType
		{
			get {return _SpeechThresType;}
			// Unlike the other enum setters, a non-standard value falls back to SRT rather than
			// Unknown, which leaves IsValid unaffected by this field.
			set {_SpeechThresType = value.IsStandard() ? value : TSpeechThresholdType.SRT;}
		}

		[DefaultValue((short)0)]
		public Int16 LenTransDescr
		{
			//These two will never be written when using BinSerializer, they are derived from 
			//the fields and the ConstantStringAttribute attribute
			get {return StringLengthHelper.GetLength(_TransDescr,15);}
			// Incoming values are ignored, because the getter always recomputes the length from
			// TransDescr.
			set {}
		}

		/// <summary>
		/// Returning false uses the XmlSerializer ShouldSerialize pattern to keep LenTransDescr out
		/// of XML output.
		/// </summary>
		public bool ShouldSerializeLenTransDescr()
		{
			//LenTransDescr will never be written when using BinSerializer. Both of these fields are derived 
			//from the fields and the ConstantStringAttribute attribute
			return false;
		}

		[XmlAttribute]
		[DefaultValue("")]
		[ConstantStringAttribute(15,CharSet.Unicode)]
		public string TransDescr
		{
			get {return _TransDescr;}
			set {_TransDescr=value;}
		}

		[DefaultValue((short)0)]
		public Int16 TransDescrTermination
		{
			// Always 0, and incoming values are discarded, so the terminator takes no data.
			get {return 0;}
			set {}
		}

		[DefaultValue((short)0)]
		public Int16 LenHIDescr
		{
			//These two will never be written when using BinSerializer, they are derived from 
			//the fields and the ConstantStringAttribute attribute
			get {return StringLengthHelper.GetLength(_HIDescr,15);}
			// The value is dropped, and the getter derives the length from HIDescr with the same
			// limit of 15.
			set {}
		}

		public bool ShouldSerializeLenHIDescr()
		{
			//LenHIDescr will never be written when using BinSerializer. Both of these fields are derived 
			//from the fields and the ConstantStringAttribute attribute
			return false;
		}

		[XmlAttribute]
		[DefaultValue("")]
		[ConstantStringAttribute(15,CharSet.Unicode)]
		public string HIDescr
		{
			get {return _HIDescr;}
			set {_HIDescr=value;}
		}

		[DefaultValue((short)0)]
		public Int16 HIDescrTermination
		{
			get {return 0;}
			// Incoming terminator values are ignored.
			set {}
		}
		[DefaultValue((short)0)]
		public Int16 LenAUXParmDescr
		{
			//These two will never be written when using BinSerializer, they are derived from 
			//the fields and the ConstantStringAttribute attribute
			get {return StringLengthHelper.GetLength(_AUXParmDescr, 15);}
			set 
			{
			    // Only stores the value. Its effect comes later, when the AUXParmDescr setter
			    // reads it.
			    _lenAUXParmDescrfromBinSerializer = value;
			}
		}

		public bool ShouldSerializeLenAUXParmDescr()
		{
			//LenAUXParmDescr will never be written when using BinSerializer. Both of these fields are derived 
			//from the fields and the ConstantStringAttribute attribute
			return false;
		}

		[DefaultValue("")]
		[ConstantStringAttribute(15, CharSet.Unicode)]
		public string AUXParmDescr
		{
			get {return _AUXParmDescr;}
			set
			{
                // Resets the string first, so the result comes from this call alone and does not
                // build on any earlier value.
                _AUXParmDescr = "";

                // The stored length, taken as a character, stands for the string's first character
                // when it exceeds the 15-character limit and is printable. For example, a stored
                // 65 becomes 'A', and setting "BC" then gives "ABC". A stored 5 is a real length,
                // so nothing is prepended.
                char x = (char) _lenAUXParmDescrfromBinSerializer;
                // check the first serialized byte since it is sometimes 0x01
                if (_lenAUXParmDescrfromBinSerializer > 15 &&
                    !Char.IsControl(x))
                {
                    _AUXParmDescr += x.ToString();
                    // Clearing the stored length means a second set does not prepend the same
                    // character again.
                    _lenAUXParmDescrfromBinSerializer = 0;
                }
                // Appending a null value adds nothing, so a null input gives an empty string or
                // just the recovered character.
                _AUXParmDescr += value;
                // Remove control characters
                _AUXParmDescr = new string(_AUXParmDescr.Where(c => !Char.IsControl(c)).ToArray());
            }
		}

		[DefaultValue((short)0)]
		public Int16 AUXParmDescrTermination
		{
			get {return 0;}
			set {}
		}

		[DefaultValue((short)0)]
		public Int16 LenWordListName
		{
			//These two will never be written when using BinSerializer, they are derived from 
			//the fields and the ConstantStringAttribute attribute
			get
		    {
                return StringLengthHelper.GetLength(_WordListName, 15);
		    }
			set 
			{
			    // Only records the value. The WordListName setter uses it to recover a leading
			    // character.
			    _lenWordListNamefromBinSerializer = value;
			}
		}

        public bool ShouldSerializeLenWordListName()
		{
			//LenWordListName will never be written when using BinSerializer. Both of these fields are derived 
			//from the fields and the ConstantStringAttribute attribute
			return false;
		}


	    [DefaultValue("")]
		[ConstantStringAttribute(15, CharSet.Unicode)]
		public string WordListName
		{
			get {return _WordListName;}
			set
			{
                // Starts from empty so that each set replaces the value rather than adding to it.
                _WordListName = "";

                // Same recovery as in AUXParmDescr: a stored length above 15 that is not a control
                // character becomes the first character. For example, a stored 77 gives 'M', and
                // setting "ix" then gives "Mix".
                char x = (char)_lenWordListNamefromBinSerializer;
                // check the first serialized byte since it is sometimes 0x01
                if (_lenWordListNamefromBinSerializer > 15 &&
                    !Char.IsControl(x))
                {
                    _WordListName += x.ToString();
                    // Resetting to 0 keeps later sets from adding the character again until a new
                    // length is stored.
                    _lenWordListNamefromBinSerializer = 0;
                }
                // The control-character filter below then removes stray bytes such as 0x01 from
                // anywhere in the combined text.
                _WordListName += value;
                // Remove control characters
                _WordListName = new string(_WordListName.Where(c => !Char.IsControl(c)).ToArray());
            }
		}
        
		[DefaultValue((short)0)]
		public Int16 WordListNameTermination
		{
			get {return 0;}
			// Discards input. The getter always returns 0.
			set {}
		}

		/// <summary>
		/// Returns true as soon as one numeric field differs from -32767 or one enum field differs
		/// from its default. The four descriptor strings are never checked, so an object whose only
		/// changes are to those strings counts as not valid.
		/// </summary>
		internal virtual bool IsValid()
		{
            if (_SignalType1 != TSignalType.Pure)
                return true;

            if (_SignalType2 != TSignalType.Pure)
                return true;

            if (_WarbleModFreq1 != -32767)
                return true;

            if (_WarbleModFreq2 != -32767)
                return true;

            if (_AUXParm1 != TAUXParm.NotUsed)
                return true;

            if (_AUXParm2 != TAUXParm.NotUsed)
                return true;

            if (_SignalOutput1 != TSignalOutput.Carry)
                return true;

            if (_SignalOutput2 != TSignalOutput.Carry)
                return true;

            if (_PresentType1 != TPresentType.Continuous)
                return true;

            if (_PresentType2 != TPresentType.Continuous)
                return true;

            if (_PulseModFreq1 != -32767)
                return true;

            if (_PulseModFreq2 != -32767)
                return true;

            if (_PulseDutyCycle1 != -32767)
                return true;

            if (_PulseDutyCycle2 != -32767)
                return true;

            if (_OnTime1 != -32767)
                return true;

            if (_OnTime2 != -32767)
                return true;

            if (_OffTime1 != -32767)
                return true;

            if (_OffTime2 != -32767)
                return true;

            if (_TransType1 != TTransType.NotUsed)
                return true;

            if (_TransType2 != TTransType.NotUsed)
                return true;

            if (_TransCalStand1 != TTransCalStand.NotUsed)
                return true;

            if (_TransCalStand2 != TTransCalStand.NotUsed)
                return true;

            if (_Condition1 != THICondition.NoCondition)
                return true;

            if (_Condition2 != THICondition.NoCondition)
                return true;

            if (_WarbleModSize1 != -32767)
                return true;

            if (_WarbleModSize2 != -32767)
                return true;

            if (_AMModSize1 != -32767)
                return true;

            if (_AMModSize2 != -32767)
                return true;

            if (_FMModSize1 != -32767)
                return true;

            if (_FMModSize2 != -32767)
                return true;

            if (_SiSiParm1 != -32767)
                return true;

            if (_SiSiParm2 != -32767)
                return true;

            if (_dBWeighting1 != TdBWeighting.NotUsed)
                return true;

            if (_dBWeighting2 != TdBWeighting.NotUsed)
                return true;

            // SpeechThresType counts only when it is neither SRT nor PlateauAvg, so either of
            // those two values keeps the result false.
            if (_SpeechThresType != TSpeechThresholdType.SRT && _SpeechThresType != TSpeechThresholdType.PlateauAvg)
                return true;

            // Reached only when every checked field still holds its initial value.
            return false;
	    }

		#endregion
	}
}
