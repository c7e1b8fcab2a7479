/*
 * Defines the aud100 data model for one audiometry session. TAudioSession holds one collection per
 * test kind: tone threshold, MCL and UCL; ABLB; Stenger; DLI; DLF; SiSi; decay; and four speech
 * kinds. Each collection is created empty with its owner and is written to XML only once it has
 * entries. The speech MCL and UCL audiogram classes pair a measurement condition with a curve and
 * expose both through the common interface. Size holds fixed size constants and StringLengthHelper
 * clamps string lengths into Int16.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram.Aud100
{
	/// <summary>
	/// Compile-time size constants; Int16 is 2 because sizeof(Int16) is evaluated at compile time.
	/// </summary>
	public struct Size
	{
		public const int measCond	= 68;
		public const int audioSession =	19472;
		public const int toneTHRAudiogram	= 308; 
		public const int toneMCLAudiogram	= 308; 
		public const int toneUCLAudiogram	= 308; 
		public const int ablbAudiogram	= 1988; 
		public const int stengerAudiogram	= 308; 
		public const int siSiAudiogram	= 404; 
		public const int dliAudiogram	= 356; 
		public const int dlfAudiogram	= 356; 
		public const int decayAudiogram	= 668; 
		public const int speechDLAudiogram	= 260; 
		public const int speechSRTAudiogram	= 260; 
		public const int speechMCLAudiogram	= 76; 
		public const int speechUCLAudiogram	= 76; 
		public const int Int16          = sizeof(Int16);
	}

	internal static class StringLengthHelper
	{
		/// <summary>
		/// Returns 0 for null, else the shorter of the string length and maxLength, so "hello" with
		/// maxLength 3 gives 3. The cast assumes maxLength fits in Int16; larger values can wrap.
		/// </summary>
		internal static Int16 GetLength( string @string, int maxLength )
		{
			if ( @string == null ) { return 0; }
			return (Int16)Math.Min( @string.Length, maxLength );
		}
	};

	/// <summary>
	/// Narrows the get-only IMeasCond of IAudiogramCommon to the concrete TMeasCond with a setter,
	/// so one property serves both the interface and the serializer.
	/// </summary>
	public interface IAudiogram : IAudiogramCommon
	{
		TMeasCond	MeasCond
		{	// public property required for XML serializer
			get;
			set;
		}
	}

	/// <summary>
	/// Both fields start non-null, so a new instance can be read through the interface straight
	/// away.
	/// </summary>
	public class TSpeechMCLAudiogram : IAudiogram
	{
		private TMeasCond _MeasCond = new TMeasCond();
		public TMeasCond MeasCond
		{
			set { _MeasCond = value; }
			get { return _MeasCond; }
		}
		/// <summary>
		/// Explicit interface members return the same backing fields as the public properties, so
		/// an object assigned through a setter is what interface callers see.
		/// </summary>
		IMeasCond IAudiogramCommon.MeasCond
		{
			get { return MeasCond; }
		}

		private TSpeechPoint1 _Curve = new TSpeechPoint1();
		public TSpeechPoint1 Curve
		{
			set { _Curve = value; }
			get { return _Curve; }
		}
		ListHelperBase IAudiogramCommon.Curve
		{
			get { return _Curve; }
		}


		/// <summary>
		/// Validity depends only on the measurement condition; the curve's points are not checked
		/// here.
		/// </summary>
		internal bool IsValid()
		{
			return _MeasCond.IsValid();
		}
	}
	/// <summary>
	/// Same layout and behaviour as TSpeechMCLAudiogram, kept as a separate type so each speech
	/// measure has its own class.
	/// </summary>
	public class TSpeechUCLAudiogram : IAudiogram
	{
		private TMeasCond _MeasCond = new TMeasCond();
		public TMeasCond MeasCond
		{
			set { _MeasCond = value; }
			get { return _MeasCond; }
		}
		IMeasCond IAudiogramCommon.MeasCond
		{
			get { return MeasCond; }
		}

		private TSpeechPoint1 _Curve = new TSpeechPoint1();
		public TSpeechPoint1 Curve
		{
			set { _Curve = value; }
			get { return _Curve; }
		}
		ListHelperBase IAudiogramCommon.Curve
		{
			get { return _Curve; }
		}

		internal bool IsValid()
		{
			return _MeasCond.IsValid();
		}
	}

	/// <summary>
	/// Types and root are placed in the aud100 XML namespace; the binary serializer is told not to
	/// compress this type.
	/// </summary>
	[XmlType(  Namespace = "urn:schemas-jaldera-com:aud100" ) ] 
	[XmlRoot(  Namespace = "urn:schemas-jaldera-com:aud100" ) ] 
	[Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
	public class TAudioSession : ICloneable
	{
		/// <summary>
		/// Must stay equal to the namespace string in the XmlType and XmlRoot attributes above.
		/// </summary>
		public const string nameSpace = "urn:schemas-jaldera-com:aud100";

		public TAudioSession() { }
		// copy constructor
		public TAudioSession(TAudioSession session) { Helper.CopyElements(this, session, typeof(TAudioSession)); }

		//
		//  Public: Properties (XmlSerializable)
		//
		private TToneTHRAudiogram6	     toneTHRAudiogram   = new TToneTHRAudiogram6();
		/// <summary>
		/// Each property below follows one pattern: a field created empty, a setter that does not
		/// check for null, and a ShouldSerialize method that XmlSerializer consults. A property is
		/// omitted from XML while its collection has zero entries. Assigning null makes its
		/// ShouldSerialize call throw when Count is read, so setters should only receive instances.
		/// </summary>
		[DefaultValue(typeof(TToneTHRAudiogram6), "")]
		public TToneTHRAudiogram6		 ToneTHRAudiogram
		{
			set { toneTHRAudiogram = value; }
			get { return toneTHRAudiogram; }
		}
		public bool ShouldSerializeToneTHRAudiogram()
		{
			return toneTHRAudiogram.Count>0;
		}

		private TToneMCLAudiogram6	     toneMCLAudiogram   = new TToneMCLAudiogram6();
		[DefaultValue(typeof(TToneMCLAudiogram6), "")]
		public TToneMCLAudiogram6		 ToneMCLAudiogram
		{
			set { toneMCLAudiogram = value; }
			get { return toneMCLAudiogram; }
		}
		public bool ShouldSerializeToneMCLAudiogram()
		{
			return toneMCLAudiogram.Count>0;
		}

		private TToneUCLAudiogram6	     toneUCLAudiogram   = new TToneUCLAudiogram6();
		[DefaultValue(typeof(TToneUCLAudiogram6), "")]
		public TToneUCLAudiogram6		 ToneUCLAudiogram
		{
			set { toneUCLAudiogram = value; }
			get { return toneUCLAudiogram; }
		}
		public bool ShouldSerializeToneUCLAudiogram()
		{
			return toneUCLAudiogram.Count>0;
		}

		private TABLBAudiogram1		 aBLBAudiogram      = new TABLBAudiogram1();
		[DefaultValue(typeof(TABLBAudiogram1), "")]
		public TABLBAudiogram1			 ABLBAudiogram
		{
			set { aBLBAudiogram = value; }
			get { return aBLBAudiogram; }
		}
		public bool ShouldSerializeABLBAudiogram()
		{
			return aBLBAudiogram.Count>0;
		}

		private TStengerAudiogram1	     stengerAudiogram   = new TStengerAudiogram1();
		[DefaultValue(typeof(TStengerAudiogram1), "")]
		public TStengerAudiogram1		 StengerAudiogram
		{
			set { stengerAudiogram = value; }
			get { return stengerAudiogram; }
		}
		public bool ShouldSerializeStengerAudiogram()
		{
			return stengerAudiogram.Count>0;
		}

		private TDLIAudiogram2		     dLIAudiogram       = new TDLIAudiogram2();
		[DefaultValue(typeof(TDLIAudiogram2), "")]
		public TDLIAudiogram2			 DLIAudiogram
		{
			set { dLIAudiogram = value; }
			get { return dLIAudiogram; }
		}
		public bool ShouldSerializeDLIAudiogram()
		{
			return dLIAudiogram.Count>0;
		}

		private TDLFAudiogram2		     dLFAudiogram       = new TDLFAudiogram2();
		[DefaultValue(typeof(TDLFAudiogram2), "")]
		public TDLFAudiogram2			 DLFAudiogram
		{
			set { dLFAudiogram = value; }
			get { return dLFAudiogram; }
		}
		public bool ShouldSerializeDLFAudiogram()
		{
			return dLFAudiogram.Count>0;
		}

		private TSiSiAudiogram2		     siSiAudiogram      = new TSiSiAudiogram2();
		[DefaultValue(typeof(TSiSiAudiogram2), "")]
		public TSiSiAudiogram2			 SiSiAudiogram
		{
			set { siSiAudiogram = value; }
			get { return siSiAudiogram; }
		}
		public bool ShouldSerializeSiSiAudiogram()
		{
			return siSiAudiogram.Count>0;
		}

		private TDecayAudiogram2	     decayAudiogram     = new TDecayAudiogram2();
		[DefaultValue(typeof(TDecayAudiogram2), "")]
		public TDecayAudiogram2			 DecayAudiogram
		{
			set { decayAudiogram = value; }
			get { return decayAudiogram; }
		}
		public bool ShouldSerializeDecayAudiogram()
		{
			return decayAudiogram.Count>0;
		}

		//  Public: Speech
		private TSpeechDLAudiogram12	 speechDLAudiogram  = new TSpeechDLAudiogram12();
		/// <summary>
		/// The speech collections follow the same omit-when-empty rule as the tone and test
		/// collections above.
		/// </summary>
		[DefaultValue(typeof(TSpeechDLAudiogram12), "")]
		public TSpeechDLAudiogram12 SpeechDLAudiogram
		{
			set { speechDLAudiogram = value; }
			get { return speechDLAudiogram; }
		}
		public bool ShouldSerializeSpeechDLAudiogram()
		{
			return speechDLAudiogram.Count>0;
		}

		private TSpeechSRTAudiogram12	 speechSRTAudiogram = new TSpeechSRTAudiogram12();
		[DefaultValue(typeof(TSpeechSRTAudiogram12), "")]
		public TSpeechSRTAudiogram12 SpeechSRTAudiogram
		{
			set { speechSRTAudiogram = value; }
			get { return speechSRTAudiogram; }
		}
		public bool ShouldSerializeSpeechSRTAudiogram()
		{
			return speechSRTAudiogram.Count>0;
		}

		private TSpeechMCLAudiogram12	 speechMCLAudiogram = new TSpeechMCLAudiogram12();
		[DefaultValue(typeof(TSpeechMCLAudiogram12), "")]
		public TSpeechMCLAudiogram12 SpeechMCLAudiogram
		{
			set { speechMCLAudiogram = value; }
			get { return speechMCLAudiogram; }
		}
		public bool ShouldSerializeSpeechMCLAudiogram()
		{
			return speechMCLAudiogram.Count>0;
		}

		private TSpeechUCLAudiogram12	 speechUCLAudiogram = new TSpeechUCLAudiogram12();
		[DefaultValue(typeof(TSpeechUCLAudiogram12), "")]
		public TSpeechUCLAudiogram12 SpeechUCLAudiogram
		{
			set { speechUCLAudiogram = value; }
			get { return speechUCLAudiogram; }
		}
		public bool ShouldSerializeSpeechUCLAudiogram()
		{
			return speechUCLAudiogram.Count>0;
		}


		//
		//  Public: Methods
		//

		public virtual object Clone()
		{
			// MemberwiseClone copies field values only, so the clone refers to the same collection
			// objects as this session wherever those members are reference types.
			return this.MemberwiseClone(); // bitwise copy //
		}

		/// <summary>
		/// For derived classes: fills this instance from initialObject with the same element copy
		/// the copy constructor uses, overwriting whatever the fields held before.
		/// </summary>
		protected void Initialize(TAudioSession initialObject)
		{
			Helper.CopyElements(this, initialObject, typeof(TAudioSession));
		}
	}
}
