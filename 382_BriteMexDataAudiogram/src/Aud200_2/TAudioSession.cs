/*
 * Defines the Aud200_2 audiogram session, which extends the Aud200_1 session with extra curve
 * arrays, WRS/SRS extension records, secondary-transducer threshold data and single results for
 * the Weber, Stenger, Rinne, reliability and tone-decay tests. Each extra array is an ArrayOf
 * subclass whose GetSize fixes its length, and Constants records how those lengths combine with
 * the public counts. The read-only "All" properties join a base-class array and its matching extra
 * array through a reused ConcatList, calling Prepare on every read. Older sessions come in through
 * FromFormat200 and FromFormat200_1, and the ShouldSerialize methods keep default-valued members
 * out of XML output.
 */
using System;
using System.Text;
using NorsaVel.NoahDataTypeCodes;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram_200;
using BriteMex.Data.Common;
using NDC = NorsaVel.NoahDataTypeCodes;
using BriteMex.Data.Audiogram.AudCommon;
using System.ComponentModel;
using System.Runtime.InteropServices;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Audiogram.Aud200;

namespace BriteMex.Data.Audiogram.Aud200_2
{
	#region Enumconverter  for Aud200_2

	public class Aud200_2EnumTypeConverter : EnumTypeConverter
	{
		/// <summary>
		/// Passes Audiogram_200.Enumx to the EnumTypeConverter base, so this converter only handles
		/// that enum type.
		/// </summary>
		public Aud200_2EnumTypeConverter()
			: base(typeof(BriteMex.Data.Audiogram_200.Enumx))
		{
		}
	}

	#endregion

	#region Constants for Aud200_2

	public static class Constants
	{
		/// <summary>
		/// The switch is on Type.Name, the simple name without a namespace, so a type from any
		/// namespace with a matching name gets the same count. Any other name returns 0. The values
		/// match the NoOfPublic constants below.
		/// </summary>
		static internal int NoOfPublics(Type type)
		{
			switch (type.Name)
			{
				case "TToneTHRAudiogram":
					return 18;
				case "TToneMCLAudiogram":
					return 6;
				case "TToneUCLAudiogram":
					return 6;
				case "TSpeechDLAudiogram":
					return 12;
				case "TSpeechSRTAudiogram":
					return 12;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Together with NoOfPublics this splits each curve kind into public and extra slots. For
		/// example, TSpeechSRTAudiogram gives 12 + 6 = 18, which is what TotalOf returns, and
		/// TSpeechDLAudiogram gives 12 + NoOfExtraWRSCurves (24) = 36.
		/// </summary>
		static internal int NoOfExtras(Type type)
		{
			switch (type.Name)
			{
				case "TToneTHRAudiogram":
					return 9;
				case "TToneMCLAudiogram":
					return 3;
				case "TToneUCLAudiogram":
					return 3;
				case "TSpeechDLAudiogram":
					return Constants.NoOfExtraWRSCurves;
				case "TSpeechSRTAudiogram":
					return 6;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Also covers single-set test types such as ABLB, Stenger, DLI, DLF, SiSi and Decay. These
		/// have no public/extra split, so NoOfPublics and NoOfExtras return 0 for them.
		/// </summary>
		public static int TotalOf(Type type)
		{
			switch (type.Name)
			{
				case "TToneTHRAudiogram":
					return Constants.TotalNoOfToneTHRCurves;
				case "TToneMCLAudiogram":
					return 9;
				case "TToneUCLAudiogram":
					return 9;
				case "TSpeechDLAudiogram":
					return Constants.TotalNoOfWRSCurves;
				case "TSpeechSRTAudiogram":
					return 18;
				case "TABLBAudiogram":
					return 1;
				case "TStengerAudiogram":
					return 1;
				case "TDLIAudiogram":
					return 2;
				case "TDLFAudiogram":
					return 2;
				case "TSiSiAudiogram":
					return 2;
				case "TDecayAudiogram":
					return 2;
				default:
					return 0;
			}
		}


		/// <summary>
		/// These sizes must agree with the GetSize values of the ArrayOf classes below. The extra
		/// WRS count of 24 matches TSpeechDLAudiogram24 and TWrsDataExtension24, the public count
		/// of 12 matches TWrsDataExtension12, and the tone-threshold total 18 + 9 = 27 matches
		/// TToneTHRAudiogramExtension27.
		/// </summary>
		internal const int NoOfPublicWRSCurves = 12;
		internal const int NoOfExtraWRSCurves = 24;
		internal const int TotalNoOfWRSCurves = NoOfPublicWRSCurves + NoOfExtraWRSCurves;

		internal const int NoOfPublicSRTCurves = 12;
		internal const int NoOfExtraSRTCurves = 6;
		internal const int TotalNoOfSRTCurves = NoOfPublicSRTCurves + NoOfExtraSRTCurves;

		internal const int NoOfPublicToneTHRCurves = 18;
		internal const int NoOfExtraToneTHRCurves = 9;
		internal const int TotalNoOfToneTHRCurves = NoOfPublicToneTHRCurves + NoOfExtraToneTHRCurves;

		internal const int NoOfPublicToneMCLCurves = 6;
		internal const int NoOfExtraToneMCLCurves = 3;
		internal const int TotalNoOfToneMCLCurves = NoOfPublicToneMCLCurves + NoOfExtraToneMCLCurves;

		internal const int NoOfPublicToneUCLCurves = 6;
		internal const int NoOfExtraToneUCLCurves = 3;
		internal const int TotalNoOfToneUCLCurves = NoOfPublicToneUCLCurves + NoOfExtraToneUCLCurves;

		internal const int TotalNoOfABLBCurves = 1;

		internal const int TotalNoOfDLICurves = 2;
		internal const int TotalNoOfSISICurves = 2;
		internal const int TotalNoOfDLFCurves = 2;

		internal const int TotalNoOfStengerCurves = 1;
		internal const int TotalNoOfDecayCurves = 2;
	}

	#endregion

	#region AudiometricProperty for Aud200_2

	public class AudiometricProperty
	{
		#region Public Properties

		/// <summary>
		/// Contains the length of the tester-name.
		/// </summary>
		[XmlAttribute]
		[DefaultValue((Int16)0)]
		public Int16 LenTester
		{
			// The length is computed from Tester on every read. The setter discards any assigned
			// value, so a stored length can never disagree with the string.
			get { return (Int16)this.Tester.Length; }
			set { return; }
		}
		public bool ShouldSerializeLenTester()
		{
			// Always false, so XmlSerializer never writes this attribute. The length can be
			// derived from Tester.
			return false;
		}


		/// <summary>
		/// Contains the identifier of the testing person.
		/// </summary>
		[XmlAttribute]
		[DefaultValue("")]
		[ConstantString(40, CharSet.Unicode)]
		public string Tester { get; set; }

		#endregion

		/// <summary>
		/// Starts with an empty tester, so IsNotDefault is false and
		/// ShouldSerializeAudiometricProperty leaves the element out.
		/// </summary>
		public AudiometricProperty()
		{
			Tester = string.Empty;
		}

		public AudiometricProperty(string testerid)
		{
			Tester = testerid;
		}

		public AudiometricProperty(AudiometricProperty audiometricProperty)
		{
			this.Tester = audiometricProperty.Tester;
		}


		/// <summary>
		/// True only when Tester is neither null nor empty. ShouldSerializeAudiometricProperty
		/// relies on this test.
		/// </summary>
		public bool IsNotDefault()
		{
			return 	(!(string.IsNullOrEmpty(this.Tester)));
		}
	}

	#endregion

	#region Rinne

	/// <summary>
	/// Class for storing the AC-RT (left and right systems respectively) difference. The A,S,V abbreviations mean 
	/// faster, slower and very slower AC threshold than the RT.
	/// </summary>	
	public class Rinne : ICloneable
	{
		/// <summary>
		/// Both sides start Empty, so a new Rinne makes ShouldSerializeRinne return false.
		/// </summary>
		public Rinne()
		{
			this.Right = RinneResult.Empty;
			this.Left = RinneResult.Empty;
		}

		public Rinne(Rinne rinne)
		{
			this.Left = rinne.Left;
			this.Right = rinne.Right;
		}


		public bool IsEmpty
		{
			get
			{
				// True only when both sides are Empty. IsNotDefault below is the exact negation.
				return( ( RinneResult.Empty == Left ) && ( RinneResult.Empty == Right  ));
			}
		}


		/// <summary>
		/// Empty, A (faster), V (very slower), S (slower) 
		/// </summary>
		[DefaultValue(RinneResult.Empty)]
		public RinneResult Left
		{
			get;
			set;
		}
		/// <summary>
		/// Empty, A (faster), V (very slower), S (slower)
		/// </summary>
		[DefaultValue(RinneResult.Empty)]
		public RinneResult Right
		{
			get;
			set;
		}

		public bool IsNotDefault()
		{
			return ((Left != RinneResult.Empty) || (Right !=RinneResult.Empty));
		}



		/// <summary>
		/// The class holds only two enum values, so the shallow copy shares no state with the
		/// original.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
	#endregion

	#region ToneDecay
	/// <summary>
	/// Type for storing the results of the short tone-decay test. 
	/// </summary>
	public class ToneDecay : ICloneable
	{
		/// <summary>
		/// Contains the result of the 1/2 kHz test.
		/// </summary>
		[DefaultValue(ToneDecayResult.Empty)]
		[XmlAttribute]
		public ToneDecayResult Left05KHZ
		{
			get;
			set;
		}
		/// <summary>
		/// Contains the result of the 1 kHz test.
		/// </summary>
		[DefaultValue(ToneDecayResult.Empty)]
		[XmlAttribute]
		public ToneDecayResult Left1KHZ
		{
			get;
			set;
		}
		/// <summary>
		/// Contains the result of the 2 kHz test.
		/// </summary>
		[DefaultValue(ToneDecayResult.Empty)]
		[XmlAttribute]
		public ToneDecayResult Left2KHZ
		{
			get;
			set;
		}
		/// <summary>
		/// Contains the result of the 1/2 kHz test.
		/// </summary>
		[DefaultValue(ToneDecayResult.Empty)]
		[XmlAttribute]
		public ToneDecayResult Right05KHZ
		{
			get;
			set;
		}
		/// <summary>
		/// Contains the result of the 1 kHz test.
		/// </summary>
		[DefaultValue(ToneDecayResult.Empty)]
		[XmlAttribute]
		public ToneDecayResult Right1KHZ
		{
			get;
			set;
		}
		/// <summary>
		/// Contains the result of the 2 kHz test.
		/// </summary>
		[DefaultValue(ToneDecayResult.Empty)]
		[XmlAttribute]
		public ToneDecayResult Right2KHZ
		{
			get;
			set;
		}

		/// <summary>
		/// All six results start Empty, so IsEmpty is true for a new instance.
		/// </summary>
		public ToneDecay()
		{
			Left05KHZ = ToneDecayResult.Empty;
			Left1KHZ = ToneDecayResult.Empty;
			Left2KHZ = ToneDecayResult.Empty;
			Right05KHZ = ToneDecayResult.Empty;
			Right1KHZ = ToneDecayResult.Empty;
			Right2KHZ = ToneDecayResult.Empty;
		}

		public ToneDecay(ToneDecay tD)
		{
			this.Left05KHZ = tD.Left05KHZ;
			this.Left1KHZ = tD.Left1KHZ;
			this.Left2KHZ = tD.Left2KHZ;
			this.Right05KHZ = tD.Right05KHZ;
			this.Right1KHZ = tD.Right1KHZ;
			this.Right2KHZ = tD.Right2KHZ;
		}

		public bool IsEmpty
		{
			get
			{
				return (Left05KHZ == ToneDecayResult.Empty)
					&& (Left1KHZ == ToneDecayResult.Empty)
					&& (Left2KHZ == ToneDecayResult.Empty)
					&& (Right05KHZ == ToneDecayResult.Empty)
					&& (Right1KHZ == ToneDecayResult.Empty)
					&& (Right2KHZ == ToneDecayResult.Empty);
			}
		}

		public bool IsNotDefault()
		{
			// Casts the six results to short, adds them, and compares the total with zero.
			// IsEmpty, by contrast, compares each result with Empty.
			return ((short)this.Left05KHZ
					+ (short)this.Left1KHZ
					+ (short)this.Left2KHZ
					+ (short)this.Right05KHZ
					+ (short)this.Right1KHZ
					+ (short)this.Right2KHZ) != 0;
		}

		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
	#endregion

	#region TToneTHRAudiogramExtension 
	/// <summary>
	/// Extension class for storing a Tone-Threshold measurement. This version contains two additional transducers. Instead of simply using the 
	/// TransType from the TToneTHRAudiogram, we have to use the extensions. 
	/// </summary>
	public class TToneTHRAudiogramExtension : IBaseElement
	{
		#region MeasCondExtension

		public TToneTHRAudiogramMeasCondExtension MeasCondExtension
		{
			get;
			set;
		}

		/// <summary>
		/// Both members are created here so that IsValid can call into them on a new instance
		/// without a null check.
		/// </summary>
		public TToneTHRAudiogramExtension()
		{
			SecondaryCurve = new TToneTHRAudiogramSecondaryCurve();
			MeasCondExtension = new TToneTHRAudiogramMeasCondExtension();
		}

		#endregion

		#region SecondaryCurve

		public TToneTHRAudiogramSecondaryCurve SecondaryCurve
		{
			get;
			set;
		}

		#endregion

		#region IsValid

		public bool IsValid()
		{
			// Both parts must be valid. As shown, both IsValid implementations return true, so for
			// a constructed instance this is true.
			return MeasCondExtension.IsValid() && SecondaryCurve.IsValid();
		}

		#endregion

	}

	#region TToneTHRAudiogramMeasCondExtension

	public class TToneTHRAudiogramMeasCondExtension : IBaseElement
	{
		public BriteMex.Data.Audiogram.AudCommon.TTransType TransTypeExtended1
		{
			get;
			set;
		}

		public BriteMex.Data.Audiogram.AudCommon.TTransType TransTypeExtended2
		{
			get;
			set;
		}
		
		public bool IsValid()
		{
			return true;
		}
	}

	#endregion

	#region SecondaryCurve

	public class TToneTHRAudiogramSecondaryCurve : ArrayOf<TToneSecondaryPoint>,IBaseElement
	{
		/// <summary>
		/// GetSize returns this value, so the ArrayOf base gets a secondary curve of 24 points.
		/// </summary>
		public const int Size = 24;

		protected override int GetSize()
		{
			return TToneTHRAudiogramSecondaryCurve.Size;
		}

		#region IsValid

		public override bool IsValid()
		{
			return true;
		}

		#endregion
	}

	public class TToneSecondaryPoint : IBaseElement
	{
		/// <summary>
		/// -32767 marks an unmeasured value. A new point therefore fails IsValid until Intensity or
		/// MaskingThreshold is set.
		/// </summary>
		public TToneSecondaryPoint()
		{
			this.MaskingThreshold = -32767;
			this.Intensity = -32767;
			this.Status = 0;
		}

		public TToneSecondaryPoint(BriteMex.Data.Audiogram.AudCommon.TPointStatus status, short intensity, short maskingThreshold)
		{
			this.Status = status;
			this.Intensity = intensity;
			this.MaskingThreshold = maskingThreshold;
		}

		#region Status

		public BriteMex.Data.Audiogram.AudCommon.TPointStatus Status
		{
			get;
			set;
		}

		#endregion

		#region Intensity

		public Int16 Intensity
		{
			get;
			set;
		}

		#endregion

		#region SpeachAndMasking

		public Int16 MaskingThreshold
		{
			get;
			set;
		}

		#endregion

		#region IsValid

		public bool IsValid()
		{
			// True when either value differs from the -32767 marker. For example, Intensity 40
			// with masking unset is valid, while both at -32767 is not.
			return ((Intensity != -32767) || (MaskingThreshold != -32767));
		}

		#endregion
	}

	#endregion
	#endregion

	#region TWrsDataExtension
	/// <summary>
	/// Type for storing the extensions of a WRS_SRSData datafield. 
	/// </summary>
	public class TWrsDataExtension : IBaseElement
	{
		#region LenCommonDescr

		[System.Xml.Serialization.XmlAttribute]
		[DefaultValue((Int16)0)]
		public Int16 LenCommonDescr
		{
			// Returns 0 when CommonDescr is null, and otherwise its length. The setter ignores
			// assigned values, as LenTester does.
			get { return (Int16)((CommonDescr == null) ? 0 : CommonDescr.Length); }
			set { return; }
		}
		public bool ShouldSerializeLenCommonDescr()
		{
			// Always false, so this derived length never appears in XML output.
			return false;
		}

		#endregion

		#region CommonDescrip

		/// <summary>
		/// Contains a common description for each test list. 
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		[DefaultValue("")]
		[NorsaVel.BinarySerializer.ConstantString(30, CharSet.Unicode)]
		public string CommonDescr
		{
			get;
			set;
		}

		#endregion

		#region SNR

		/// <summary>
		/// If several WRS recording tracks are available, this flag indicates the SNR (Signal to Noise Ratio). 
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		[DefaultValue((Int16)(-32767))]
		public Int16 SNR
		{
			get;
			set;
		}

		#endregion

		#region Constructor

		public TWrsDataExtension()
		{
			// Index and SNR start at the -32767 marker and CommonDescr starts empty, so a new
			// record fails IsValid.
			this.Index = -32767;
			this.SNR = -32767;
			this.CommonDescr = string.Empty;
		}

		#endregion

		#region Index
		/// <summary>
		/// Numerical index of the WRS and SRS lists. (Dutch: "testlijst")
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public Int16 Index
		{
			get;
			set;
		}

		#endregion

		#region IsValid

		public bool IsValid()
		{
			// A record counts as valid as soon as any one of the three fields leaves its initial
			// value. For example, Index 3 alone makes it valid.
			return ((CommonDescr != string.Empty) || (SNR != -32767) || (Index != -32767));
		}
		#endregion

	}


	#endregion

	#region TWrsDataExtension12

	public class TWrsDataExtension12 : ArrayOf<TWrsDataExtension>
	{
		/// <summary>
		/// Twelve entries, one for each of the NoOfPublicWRSCurves public WRS curves.
		/// </summary>
		protected override int GetSize()
		{
			return 12;
		}
	}

	#endregion

	#region TSpeechDLAudiogram24

	public class TSpeechDLAudiogram24 : ArrayOf<TSpeechDLAudiogram>
	{
		/// <summary>
		/// Twenty-four entries, matching NoOfExtraWRSCurves. SpeechDLAudiogramAll joins them after
		/// the base SpeechDLAudiogram curves.
		/// </summary>
		protected override int GetSize()
		{
			return 24;
		}
	}

	#endregion
	#region TWrsDataExtension24

	public class TWrsDataExtension24 : ArrayOf<TWrsDataExtension>
	{
		/// <summary>
		/// Twenty-four entries, matching NoOfExtraWRSCurves, so each extra speech curve has an
		/// extension record.
		/// </summary>
		protected override int GetSize()
		{
			return 24;
		}
	}
	#endregion

	#region TSpeechSRTAudiogram6

	public class TSpeechSRTAudiogram6 : ArrayOf<TSpeechSRTAudiogram>
	{
		/// <summary>
		/// Six entries, matching NoOfExtraSRTCurves.
		/// </summary>
		protected override int GetSize()
		{
			return 6;
		}
	}

	#endregion

	#region TToneTHRAudiogram9

	public class TToneTHRAudiogram9 : ArrayOf<TToneTHRAudiogram>
	{
		/// <summary>
		/// Nine entries, matching NoOfExtraToneTHRCurves.
		/// </summary>
		protected override int GetSize()
		{
			return 9;
		}
	}

	#endregion

	#region TToneTHRAudiogramExtension27

	public class TToneTHRAudiogramExtension27 : ArrayOf<TToneTHRAudiogramExtension>
	{
		/// <summary>
		/// Twenty-seven entries, equal to TotalNoOfToneTHRCurves: one extension for each of the 18
		/// public and 9 extra threshold curves.
		/// </summary>
		protected override int GetSize()
		{
			return 27;
		}
	}
	#endregion

	#region TToneMCLAudiogram3

	public class TToneMCLAudiogram3 : ArrayOf<TToneMCLAudiogram>
	{
		/// <summary>
		/// Three entries, matching NoOfExtraToneMCLCurves.
		/// </summary>
		protected override int GetSize()
		{
			return 3;
		}
	}

	#endregion

	#region TToneUCLAudiogram3

	public class TToneUCLAudiogram3 : ArrayOf<TToneUCLAudiogram>
	{
		/// <summary>
		/// Three entries, matching NoOfExtraToneUCLCurves.
		/// </summary>
		protected override int GetSize()
		{
			return 3;
		}
	}

	#endregion

	#region TAudioSession

#pragma warning disable 3002

	/// <summary>
	/// This date structure contains all information coming from the audiometric device. Not only the
	/// thresholds but also the relevant  information like masking, ucl, mcl, and also the speech diagnostic 
	/// results.
	/// </summary>
	[XmlType(Namespace = Aud200_2.TAudioSession.NameSpace)]
	[XmlRoot(Namespace = Aud200_2.TAudioSession.NameSpace)]
	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	public class TAudioSession : Aud200_1.TAudioSession, ICloneable, IFriendlyConverter
	{
		[CLSCompliant(false)]
		public const string NameSpace = "urn:schemas-jaldera-com:aud200_2";
		public const int BinSize = 61304;

		public static TAudioSession FromFormat200(Aud200.TAudioSession audioSession200)
		{
			// The constructor first fills every Aud200_2 member with defaults, and the Initialize
			// overload that matches the argument type then brings in the older data.
			TAudioSession result = new TAudioSession();
			result.Initialize(audioSession200);
			// After conversion ToneTHRAudiogramExtension is null rather than 27 empty entries.
			// Code that reads it from a converted session must handle null.
			result.ToneTHRAudiogramExtension = null;
			return result;
		}

		public static TAudioSession FromFormat200_1(Aud200_1.TAudioSession audioSession200_1)
		{
			TAudioSession result = new TAudioSession();
			// Same path as FromFormat200, but for an Aud200_1 source, which also carries
			// DateOfEvaluation.
			result.Initialize(audioSession200_1);
			result.ToneTHRAudiogramExtension = null;
			return result;
		}

		#region Additional Properties
		/// <summary>
		/// Not serialized; the underlying arrays are serialized on their own. Each read calls
		/// Prepare with the current public and extra arrays, so replacing either property shows up
		/// on the next read. The same ConcatList instance is returned every time. Constants gives
		/// 18 + 9 = 27 entries.
		/// </summary>
		[XmlIgnore]
		public IMaxList<TToneTHRAudiogram> ToneTHRAudiogramAll
		{
			get
			{
				_toneThrAudiogramAll.Prepare(ToneTHRAudiogram, ExtraToneThrAudiogram);
				return _toneThrAudiogramAll;
			}
		}

		/// <summary>
		/// Joins the public MCL curves with the three extra ones (6 + 3 = 9, per Constants).
		/// </summary>
		[XmlIgnore]
		public IMaxList<TToneMCLAudiogram> ToneMCLAudiogramAll
		{
			get
			{
				_toneMclAudiogramAll.Prepare(ToneMCLAudiogram, ExtraToneMclAudiogram);
				return _toneMclAudiogramAll;
			}
		}

		/// <summary>
		/// Joins the public UCL curves with the three extra ones (6 + 3 = 9, per Constants).
		/// </summary>
		[XmlIgnore]
		public IMaxList<TToneUCLAudiogram> ToneUCLAudiogramAll
		{
			get
			{
				_toneUclAudiogramAll.Prepare(ToneUCLAudiogram, ExtraToneUclAudiogram);
				return _toneUclAudiogramAll;
			}
		}

		/// <summary>
		/// Joins the public SRT curves with the six extra ones (12 + 6 = 18).
		/// </summary>
		[XmlIgnore]
		public IMaxList<TSpeechSRTAudiogram> SpeechSRTAudiogramAll
		{
			get
			{
				_speechSrtAudiogramAll.Prepare(SpeechSRTAudiogram, ExtraSpeechSrtAudiogram);
				return _speechSrtAudiogramAll;
			}
		}

		/// <summary>
		/// Joins the public speech DL curves with the 24 extra ones (12 + 24 = 36,
		/// TotalNoOfWRSCurves).
		/// </summary>
		[XmlIgnore]
		public IMaxList<TSpeechDLAudiogram> SpeechDLAudiogramAll
		{
			get
			{
				_speechDlAudiogramAll.Prepare(SpeechDLAudiogram, ExtraSpeechDLAudiogram);
				return _speechDlAudiogramAll;
			}
		}

		/// <summary>
		/// Pairs the 12 public WRS extensions with the 24 extra ones, so its positions line up with
		/// SpeechDLAudiogramAll.
		/// </summary>
		[XmlIgnore]
		public IMaxList<TWrsDataExtension> WrsExtensionAll
		{
			get
			{
				_wrsExtensionAll.Prepare(WRS_SRSDataExtension, ExtraWRS_SRSDataExtension);
				return _wrsExtensionAll;
			}
		}

		#endregion

		#region ExtraToneThrAudiogram

		public TToneTHRAudiogram9 ExtraToneThrAudiogram
		{
			get;
			set;
		}


		#endregion

		#region ToneThresholdAudiogramsExtension

		/// <summary>
		/// Contains information (like intensity) measured with the secondary transducers. 
		/// </summary>
		public TToneTHRAudiogramExtension27 ToneTHRAudiogramExtension
		{
			get;
			set;
		}

		#endregion

		#region ExtraToneMclAudiogram

		public TToneMCLAudiogram3 ExtraToneMclAudiogram
		{
			get;
			set;
		}

		#endregion

		#region ExtraToneUclAudiogram

		public TToneUCLAudiogram3 ExtraToneUclAudiogram
		{
			get;
			set;
		}

		#endregion

		#region ExtraSpeechSrtAudiogram

		public TSpeechSRTAudiogram6 ExtraSpeechSrtAudiogram
		{
			get;
			set;
		}

		#endregion

		#region WRS_SRSDataExtension

		public TWrsDataExtension12 WRS_SRSDataExtension
		{
			get;
			set;
		}
		/// <summary>
		/// Leaves the element out of XML when the ArrayOf reports a Count of zero.
		/// </summary>
		public bool ShouldSerializeWRS_SRSDataExtension()
		{
			return WRS_SRSDataExtension.Count > 0;
		}

		#endregion

		#region ExtraSpeechDLAudiogram

		public TSpeechDLAudiogram24 ExtraSpeechDLAudiogram
		{
			get;
			set;
		}

		#endregion

		#region ExtraWRS_SRSDataExtension

		public TWrsDataExtension24 ExtraWRS_SRSDataExtension
		{
			get;
			set;
		}

		#endregion


		/// <summary>
		/// Simple Weber Test result. 
		/// </summary>
		[DefaultValue(WeberResult.Empty)]
		public WeberResult SimpleWeber
		{
			get;
			set;
		}

		#region Stenger


		/// <summary>
		/// Omitted from XML while Empty, the value set by the constructor.
		/// </summary>
		[DefaultValue(StengerResult.Empty)]
		public StengerResult StengerTone
		{
			get;
			set;
		}

		[DefaultValue(StengerResult.Empty)]
		public StengerResult StengerSpeech
		{
			get;
			set;
		}
		#endregion


		#region Rinne

		/// <summary>
		/// Results of the Rinne test.
		/// </summary>
		[DefaultValue(RinneResult.Empty)]
		public Rinne Rinne
		{
			get;
			set;
		}
		public bool ShouldSerializeRinne()
		{
			// Writes the Rinne element only when at least one side holds a result.
			return this.Rinne.IsNotDefault();
		}
		#endregion

		#region Reliability

		/// <summary>
		/// Contains the reliability of the tester.
		/// </summary>
		[DefaultValue(ReliabilityResult.Empty)]
		public ReliabilityResult Reliability
		{
			get;
			set;
		}
		#endregion

		#region ToneDecay

		/// <summary>
		/// Contains the results of the short tone-decay test.
		/// </summary>
		public ToneDecay ToneDecay
		{
			get;
			set;
		}

		public bool ShouldSerializeToneDecay()
		{
			// Writes the tone-decay element only when the summed result check in
			// ToneDecay.IsNotDefault is true.
			return ToneDecay.IsNotDefault();
		}
		#endregion

		/// <summary>
		/// One ConcatList per "All" property. Each is created once per session and then re-prepared
		/// on every read, so its contents always reflect the current arrays.
		/// </summary>
		ConcatList<TToneTHRAudiogram> _toneThrAudiogramAll = new ConcatList<TToneTHRAudiogram>();
		ConcatList<TToneMCLAudiogram> _toneMclAudiogramAll = new ConcatList<TToneMCLAudiogram>();
		ConcatList<TToneUCLAudiogram> _toneUclAudiogramAll = new ConcatList<TToneUCLAudiogram>();
		ConcatList<TSpeechSRTAudiogram> _speechSrtAudiogramAll = new ConcatList<TSpeechSRTAudiogram>();
		ConcatList<TSpeechDLAudiogram> _speechDlAudiogramAll = new ConcatList<TSpeechDLAudiogram>();
		ConcatList<TWrsDataExtension> _wrsExtensionAll = new ConcatList<TWrsDataExtension>();

		#region TAudioSession Constructor

		public TAudioSession()
		{
			// Every reference member gets an instance here, so the ShouldSerialize methods and the
			// "All" properties can dereference them on a new session.
			this.AudiometricProperty = new AudiometricProperty();
			this.ToneDecay = new ToneDecay();
			Reliability = ReliabilityResult.Empty;
			this.Rinne = new Rinne();
			StengerSpeech = StengerResult.Empty;
			StengerTone = StengerResult.Empty;
			SimpleWeber = WeberResult.Empty;
			this.ExtraWRS_SRSDataExtension = new TWrsDataExtension24();
			this.ExtraSpeechDLAudiogram = new TSpeechDLAudiogram24();
			this.WRS_SRSDataExtension = new TWrsDataExtension12();
			this.ExtraSpeechSrtAudiogram = new TSpeechSRTAudiogram6();
			this.ExtraToneUclAudiogram = new TToneUCLAudiogram3();
			this.ExtraToneMclAudiogram = new TToneMCLAudiogram3();
			this.ToneTHRAudiogramExtension = new TToneTHRAudiogramExtension27();
			this.ExtraToneThrAudiogram = new TToneTHRAudiogram9();
		}
		#endregion

		#region AudiometricProperty
		public AudiometricProperty AudiometricProperty
		{
			get;
			set;
		}

		public bool ShouldSerializeAudiometricProperty()
		{
			return AudiometricProperty.IsNotDefault();
		}


		#endregion

		public object Clone()
		{
			// A shallow copy: the arrays, Rinne, ToneDecay, AudiometricProperty and the ConcatList
			// fields are shared with the original, so changing their contents through one session
			// affects the other.
			return MemberwiseClone();
		}

		protected void Initialize(TAudioSession initialObject)
		{
			// Passes this Aud200_2 type to Helper.CopyElements, which takes the target, the source
			// and a type.
			Helper.CopyElements(this, initialObject, typeof(TAudioSession));
		}

		object IFriendlyConverter.Convert()
		{
			// Being an explicit interface implementation, this is reachable only through an
			// IFriendlyConverter reference. It returns the session cast to
			// Aud200_2XML.TAudioSession.
			return (Aud200_2XML.TAudioSession)this;
		}
	}

#pragma warning restore 3002
	#endregion
}
