/*
 * Converts an audio session between the NOAH object model (Aud200_6.TAudioSession) and an
 * XML-serializable form in the Aud200_6XML namespace, in both directions. Each property holds one
 * measurement group, and most are paired with a ShouldSerialize method that XmlSerializer calls,
 * so empty groups are left out of the document. The implicit operators are the entry points. NOAH
 * to XML runs Noah2Xml, which merges THR through the Aud200_4XML helpers, calls GetXmlAllButTHR
 * for the other groups, then copies the ERA, Weber and comment values. XML to NOAH runs Xml2Noah,
 * which splits THR into its NOAH parts and then calls GetNOAHAllButTHR in the same order.
 */
using System;

using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_3;
using BriteMex.Data.Audiogram.Aud200_4;
using BriteMex.Data.Audiogram.Aud200_4XML;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Data.Audiogram.Aud200_6;
using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.Audiogram.Aud200_6XML
{
	/// <summary>
	/// The same namespace constant is used for the type and for the root element, so a serialized
	/// session and its nested type share one XML namespace.
	/// </summary>
	[XmlType(Namespace = TAudioSession.NameSpace ), XmlRoot(Namespace = TAudioSession.NameSpace )]
	public class TAudioSession : IFriendlyConverter
	{
		/// <summary>
		/// These two auto-properties have no field initializer, unlike the other members, so they
		/// are created here. ShouldSerializeWeberAudiogram and ShouldSerializeEraConversionTable
		/// read Curve.Count and Count on them and need a non-null object on a freshly built
		/// session.
		/// </summary>
		public TAudioSession()
		{
			WeberAudiogram = new TWeberAudiogram ();
			EraConversionTable = new Int19 ();
		}

		public const string NameSpace = @"urn:schemas-jaldera-com:Aud200_6XML";

		/// <summary>
		/// Every collection field starts as an empty instance, so the paired ShouldSerialize method
		/// can read Count on a new session without a null check.
		/// </summary>
		private TToneTHRAudiograms _toneThrAudiogram = new TToneTHRAudiograms();
		[DefaultValue(typeof(TToneTHRAudiograms), "")]
		virtual public TToneTHRAudiograms ToneTHRAudiogram
		{
			get { return _toneThrAudiogram; }
			set { _toneThrAudiogram = value; }
		}
		/// <summary>
		/// XmlSerializer finds ShouldSerializeX methods by name and omits the element when one
		/// returns false. With zero THR curves, no ToneTHRAudiogram element is written.
		/// </summary>
		virtual public bool ShouldSerializeToneTHRAudiogram() { return _toneThrAudiogram.Count > 0; }

		private TToneMCLAudiograms _toneMclAudiogram = new TToneMCLAudiograms();
		[DefaultValue(typeof(TToneMCLAudiograms), "")]
		virtual public TToneMCLAudiograms ToneMCLAudiogram
		{
			get { return _toneMclAudiogram; }
			set { _toneMclAudiogram = value; }
		}
		virtual public bool ShouldSerializeToneMCLAudiogram() { return _toneMclAudiogram.Count > 0; }

		private TToneUCLAudiograms _toneUclAudiogram = new TToneUCLAudiograms();
		[DefaultValue(typeof(TToneUCLAudiogram6), "")]
		virtual public TToneUCLAudiograms ToneUCLAudiogram
		{
			get { return _toneUclAudiogram; }
			set { _toneUclAudiogram = value; }
		}
		virtual public bool ShouldSerializeToneUCLAudiogram() { return _toneUclAudiogram.Count > 0; }

		private TABLBAudiogram1 _aBlbAudiogram = new TABLBAudiogram1();
		[DefaultValue(typeof(TABLBAudiogram1), "")]
		virtual public TABLBAudiogram1 ABLBAudiogram
		{
			get { return _aBlbAudiogram; }
			set { _aBlbAudiogram = value; }
		}
		virtual public bool ShouldSerializeABLBAudiogram() { return _aBlbAudiogram.Count > 0; }

		private TStengerAudiogram1 _stengerAudiogram = new TStengerAudiogram1();
		[DefaultValue(typeof(TStengerAudiogram1), "")]
		virtual public TStengerAudiogram1 StengerAudiogram
		{
			get { return _stengerAudiogram; }
			set { _stengerAudiogram = value; }
		}
		virtual public bool ShouldSerializeStengerAudiogram() { return _stengerAudiogram.Count > 0; }

		private TDLIAudiogram2 _dLiAudiogram = new TDLIAudiogram2();
		[DefaultValue(typeof(TDLIAudiogram2), "")]
		virtual public TDLIAudiogram2 DLIAudiogram
		{
			get { return _dLiAudiogram; }
			set { _dLiAudiogram = value; }
		}
		/// <summary>
		/// DLI is written if it has at least one audiogram or a non-empty comment on either ear. A
		/// session with no DLI curves but a left comment still produces the element, so the comment
		/// survives serialization.
		/// </summary>
		virtual public bool ShouldSerializeDLIAudiogram() { return _dLiAudiogram.Audiograms.Count > 0 || _dLiAudiogram.CommentLeft.Length > 0 || _dLiAudiogram.CommentRight.Length > 0; }

		private TDLFAudiogram2 _dLfAudiogram = new TDLFAudiogram2();
		[DefaultValue(typeof(TDLFAudiogram2), "")]
		virtual public TDLFAudiogram2 DLFAudiogram
		{
			get { return _dLfAudiogram; }
			set { _dLfAudiogram = value; }
		}
		virtual public bool ShouldSerializeDLFAudiogram() { return _dLfAudiogram.Count > 0; }

		private TSiSiAudiogram2 _siSiAudiogram = new TSiSiAudiogram2();
		[DefaultValue(typeof(TSiSiAudiogram2), "")]
		virtual public TSiSiAudiogram2 SiSiAudiogram
		{
			get { return _siSiAudiogram; }
			set { _siSiAudiogram = value; }
		}
		/// <summary>
		/// Uses the same rule as DLI: audiograms or either side's comment make the element appear.
		/// </summary>
		virtual public bool ShouldSerializeSiSiAudiogram() { return _siSiAudiogram.Audiograms.Count > 0 || _siSiAudiogram.CommentLeft.Length > 0 || _siSiAudiogram.CommentRight.Length > 0; }

		private TDecayAudiogram2 _decayAudiogram = new TDecayAudiogram2();
		[DefaultValue(typeof(TDecayAudiogram2), "")]
		virtual public TDecayAudiogram2 DecayAudiogram
		{
			get { return _decayAudiogram; }
			set { _decayAudiogram = value; }
		}
		virtual public bool ShouldSerializeDecayAudiogram() { return _decayAudiogram.Count > 0; }

		private TSpeechDLAudiograms _speechDlAudiogram = new TSpeechDLAudiograms();
		[DefaultValue(typeof(TSpeechDLAudiograms),"")]
		virtual public TSpeechDLAudiograms SpeechDLAudiogram
		{
			get { return _speechDlAudiogram; }
			set { _speechDlAudiogram = value; }
		}
		virtual public bool ShouldSerializeSpeechDLAudiogram() { return _speechDlAudiogram.Count > 0; }

		private TSpeechSRTAudiograms _speechSrtAudiogram = new TSpeechSRTAudiograms();
		[DefaultValue(typeof(TSpeechSRTAudiograms), "")]
		virtual public TSpeechSRTAudiograms SpeechSRTAudiogram
		{
			get { return _speechSrtAudiogram; }
			set { _speechSrtAudiogram = value; }
		}
		virtual public bool ShouldSerializeSpeechSRTAudiogram() { return _speechSrtAudiogram.Count > 0; }

		private TSpeechMCLAudiograms _speechMclAudiogram = new TSpeechMCLAudiograms();
		[DefaultValue(typeof(TSpeechMCLAudiograms), "")]
		virtual public TSpeechMCLAudiograms SpeechMCLAudiogram
		{
			get { return _speechMclAudiogram; }
			set { _speechMclAudiogram = value; }
		}
		virtual public bool ShouldSerializeSpeechMCLAudiogram() { return _speechMclAudiogram.Count > 0; }

		private TSpeechUCLAudiograms _speechUclAudiogram = new TSpeechUCLAudiograms();
		[DefaultValue(typeof(TSpeechUCLAudiograms), "")]
		virtual public TSpeechUCLAudiograms SpeechUCLAudiogram
		{
			get { return _speechUclAudiogram; }
			set { _speechUclAudiogram = value; }
		}
		virtual public bool ShouldSerializeSpeechUCLAudiogram() { return _speechUclAudiogram.Count > 0; }

		private TMeasurementNotes _toneNotes = new TMeasurementNotes();
		[DefaultValue(typeof(TMeasurementNotes), "")]
		virtual public TMeasurementNotes ToneNotes
		{
			get { return _toneNotes; }
			set { _toneNotes = value; }
		}
		virtual public bool ShouldSerializeToneNotes()
		{
			// The notes element is written when at least one of the four length values is
			// positive. A note with only a serial number filled in is still serialized.
			return _toneNotes.LenMakeModel > 0 || _toneNotes.LenSerialNo > 0 || _toneNotes.LenTestMethod > 0 || _toneNotes.LenTestReliability > 0;
		}


		private TMeasurementNotes _speechNotes = new TMeasurementNotes();
		[DefaultValue(typeof(TMeasurementNotes), "")]
		virtual public TMeasurementNotes SpeechNotes
		{
			get { return _speechNotes; }
			set { _speechNotes = value; }
		}
		virtual public bool ShouldSerializeSpeechNotes()
		{ 
			// Applies the same four-length test to the speech notes.
			return _speechNotes.LenMakeModel > 0 || _speechNotes.LenSerialNo > 0 || _speechNotes.LenTestMethod > 0 || _speechNotes.LenTestReliability > 0;
		}

		private TToneAvgCalcValues _toneAvgCalcValues = new TToneAvgCalcValues();
		[DefaultValue(typeof(TToneAvgCalcValues), "")]
		virtual public TToneAvgCalcValues ToneAvgCalcValues
		{
			get { return _toneAvgCalcValues; }
			set { _toneAvgCalcValues = value; }
		}
		virtual public bool ShouldSerializeToneAvgCalcValues()
		{
			// The element is written when any one ear selection is set, and left out only when
			// all four are None.
			return
				_toneAvgCalcValues.LeftEar1 != TToneAvg.None ||
				_toneAvgCalcValues.LeftEar2 != TToneAvg.None ||
				_toneAvgCalcValues.RightEar1 != TToneAvg.None ||
				_toneAvgCalcValues.RightEar2 != TToneAvg.None;
		}

		private TNOAHDateAndTime _dateOfEvaluation = new TNOAHDateAndTime();
		virtual public TNOAHDateAndTime DateOfEvaluation
		{
			get { return _dateOfEvaluation; }
			set { _dateOfEvaluation = value; }
		}
		virtual public bool ShouldSerializeDateOfEvaluation()
		{
			// The date is written only when its NOAH date string is neither null nor empty.
			return !String.IsNullOrEmpty(_dateOfEvaluation.NOAHDateAndTime);
		}
	
		/// <summary>
		/// Enum-valued members such as this one have no ShouldSerialize method. XmlSerializer
		/// leaves them out when the value equals the DefaultValue given on the property.
		/// </summary>
		private WeberResult _simpleWeber;
		[DefaultValue(WeberResult.Empty)]
		virtual public WeberResult SimpleWeber
		{
			get { return _simpleWeber; }
			set { _simpleWeber = value; }
		}

		private StengerResult _stengerTone;
		[DefaultValue(StengerResult.Empty)]
		virtual public StengerResult StengerTone
		{
			get { return _stengerTone; }
			set { _stengerTone = value; }
		}

		private StengerResult _stengerSpeech;
		[DefaultValue(StengerResult.Empty)]
		virtual public StengerResult StengerSpeech
		{
			get { return _stengerSpeech; }
			set { _stengerSpeech = value; }
		}

		private Rinne _rinne = new Rinne();
		[DefaultValue(RinneResult.Empty)]
		virtual public Rinne Rinne
		{
			get { return _rinne; }
			set { _rinne = value; }
		}
		/// <summary>
		/// Rinne is an object, so whether it is written depends on its own IsNotDefault check.
		/// </summary>
		virtual public bool ShouldSerializeRinne()
		{
			return _rinne.IsNotDefault();
		}

		private ReliabilityResult _reliability;
		[DefaultValue(ReliabilityResult.Empty)]
		virtual public ReliabilityResult Reliability
		{
			get { return _reliability; }
			set { _reliability = value; }
		}

		private ToneDecay _toneDecay = new ToneDecay();
		virtual public ToneDecay ToneDecay
		{
			get { return _toneDecay; }
			set { _toneDecay = value; }
		}
		/// <summary>
		/// The tone decay element appears only when IsNotDefault reports a non-default value.
		/// </summary>
		virtual public bool ShouldSerializeToneDecay() { return _toneDecay.IsNotDefault(); }

		private AudiometricProperty _audiometricProperty = new AudiometricProperty();
		virtual public AudiometricProperty AudiometricProperty
		{
			get { return _audiometricProperty; }
			set { _audiometricProperty = value; }
		}
		/// <summary>
		/// The audiometric property element uses the same IsNotDefault rule.
		/// </summary>
		virtual public bool ShouldSerializeAudiometricProperty() { return _audiometricProperty.IsNotDefault(); }

		private TMLDAudiogram _mldAudiogram = new TMLDAudiogram();
		[DefaultValue(typeof(TMLDAudiogram), "")]
		public TMLDAudiogram MLDAudiogram
		{
			get { return _mldAudiogram; }
			set { _mldAudiogram = value; }
		}
		/// <summary>
		/// The MLD element is written only when the audiogram reports itself valid through IsValid.
		/// </summary>
		virtual public bool ShouldSerializeMLDAudiogram() { return _mldAudiogram.IsValid(); }

		public Int19 EraConversionTable { get; set; }
		/// <summary>
		/// Relies on the constructor having assigned EraConversionTable. A table with zero entries
		/// is omitted.
		/// </summary>
		virtual public bool ShouldSerializeEraConversionTable() { return EraConversionTable.Count > 0; }

		/// <summary>
		/// The ERA selection, manual entry type and ERA type are plain values. Each is omitted when
		/// it equals its DefaultValue, for example ABR for EraType.
		/// </summary>
		[DefaultValue(ERAConversionSelection.None)]
		public ERAConversionSelection ERAConversionSelection { get; set; }

		[DefaultValue(ManualEntryType.Standard)]
		public ManualEntryType ManualEntryType { get; set; }

		[DefaultValue(ERAType.ABR)]
		public ERAType EraType { get; set; }

	    public TWeberAudiogram WeberAudiogram { get; set; }
		/// <summary>
		/// The Weber audiogram is written only when its curve has at least one point.
		/// </summary>
		virtual public bool ShouldSerializeWeberAudiogram() { return WeberAudiogram.Curve.Count > 0; }

		// IFriendlyConverter
		// Returns the NOAH implementation.
		object IFriendlyConverter.Convert() { return (BriteMex.Data.Audiogram.Aud200_6.TAudioSession)this; }

        // Conversion of NOAH to XML.
		static public implicit operator TAudioSession(
        	BriteMex.Data.Audiogram.Aud200_6.TAudioSession audioSession)
		{
			// A new XML session starts with empty collections and is then filled in place.
			TAudioSession audioSessionXML = new TAudioSession();
			Noah2Xml(audioSession, audioSessionXML);
			return audioSessionXML;
		}

		// Conversion from Noah to Xml.
		protected static void Noah2Xml(
			BriteMex.Data.Audiogram.Aud200_6.TAudioSession audioSession,
			TAudioSession audioSessionXML )
		{
			// THR is the one group whose NOAH data is split across three properties (all curves,
			// extension, secondary frequency curves). The Aud200_4XML helper merges them into one
			// XML collection.
			TToneTHRAudiograms toneThrAudiograms;
			Aud200_4XML.TAudioSession.GetXMLTHRAudiograms(
				audioSession.ToneTHRAudiogramAll,
				audioSession.ToneTHRAudiogramExtension,
				audioSession.SecondaryFrequencyCurves,
				out toneThrAudiograms);
			audioSessionXML.ToneTHRAudiogram = toneThrAudiograms;
			// Fills every group except THR and except the values set below.
			GetXmlAllButTHR( audioSession, audioSessionXML );
			// GetXmlAllButTHR does not touch the ERA and Weber values, so they are copied here.
			audioSessionXML.EraConversionTable = audioSession.EraConversionTable;
			audioSessionXML.ERAConversionSelection = audioSession.ERAConversionSelection;
			audioSessionXML.ManualEntryType = audioSession.ManualEntryType;
			audioSessionXML.EraType = audioSession.EraType;
			audioSessionXML.WeberAudiogram = audioSession.WeberAudiogram;
			
			// These lines must run after GetXmlAllButTHR. That call replaces the DLI and SiSi
			// objects with new instances, so comments written before it would land on objects that
			// are then discarded.
			audioSessionXML._siSiAudiogram.CommentLeft = audioSession.SISICommentLeft;
			audioSessionXML._siSiAudiogram.CommentRight = audioSession.SISICommentRight;
			audioSessionXML._dLiAudiogram.CommentLeft = audioSession.DLICommentLeft;
			audioSessionXML._dLiAudiogram.CommentRight = audioSession.DLICommentRight;
		}

		// This is the code of Noah2Xml (above) for all but THR.
		internal static void GetXmlAllButTHR(
			BriteMex.Data.Audiogram.Aud200_6.TAudioSession audioSession,
			TAudioSession audioSessionXML )
		{
			// Each NOAH MCL curve is stored at the same index in the XML collection. The loop
			// bound comes from the NOAH side, so the XML collection is filled up to that count.
			for ( int i = 0; i < audioSession.ToneMCLAudiogramAll.Count; ++i )
				audioSessionXML.ToneMCLAudiogram[i] = audioSession.ToneMCLAudiogramAll[i];
			for ( int i = 0; i < audioSession.ToneUCLAudiogramAll.Count; ++i )
				audioSessionXML.ToneUCLAudiogram[i] = audioSession.ToneUCLAudiogramAll[i];
			audioSessionXML.ABLBAudiogram = audioSession.ABLBAudiogram;
			audioSessionXML.StengerAudiogram = audioSession.StengerAudiogram;
			// DLI and SiSi are wrapped in new TDLIAudiogram2 and TSiSiAudiogram2 objects built
			// from the NOAH values. The other groups in this block are assigned directly.
			audioSessionXML.DLIAudiogram = new TDLIAudiogram2( audioSession.DLIAudiogram);
			audioSessionXML.DLFAudiogram = audioSession.DLFAudiogram;
			audioSessionXML.SiSiAudiogram = new TSiSiAudiogram2(audioSession.SiSiAudiogram);
			audioSessionXML.DecayAudiogram = audioSession.DecayAudiogram;
			TSpeechDLAudiograms speechDlAudiograms;
			// Speech DL curves, their WRS extension data and their per-point status are merged
			// into one XML collection by the Aud200_4XML helper.
			Aud200_4XML.TAudioSession.GetXMLSpeechDLAudiograms(		audioSession.SpeechDLAudiogramAll,
				audioSession.WrsExtensionAll,
				audioSession.SpeechDLAudiogramStatus,
				out speechDlAudiograms);
			audioSessionXML.SpeechDLAudiogram = speechDlAudiograms;
			// Each SRT curve is copied, and then every point gets its status from the parallel
			// status table at the same row and column. For example, curve 0 with three points
			// reads status[0][0], [0][1] and [0][2]. The status table must have at least as many
			// rows and entries as the curves have.
			for ( int i = 0; i < audioSession.SpeechSRTAudiogramAll.Count; ++i)
			{
				audioSessionXML.SpeechSRTAudiogram[i] = audioSession.SpeechSRTAudiogramAll[i];
				for ( int j = 0; j < audioSession.SpeechSRTAudiogramAll[i].Curve.Count; ++j)
				{
					// The status is set after the curve is assigned, on the point that the XML
					// collection holds at index i.
					audioSessionXML.SpeechSRTAudiogram[i].Curve[j].Status = (TPointStatus)audioSession.SpeechSRTAudiogramStatus[i][j];
				}
			}
			// The MCL and UCL loops follow the SRT pattern but index SpeechMCLAudiogram and
			// SpeechUCLAudiogram rather than an All collection.
			for ( int i = 0; i < audioSession.SpeechMCLAudiogram.Count; ++i)
			{
				audioSessionXML.SpeechMCLAudiogram[i] = audioSession.SpeechMCLAudiogram[i];
				for ( int j = 0; j < audioSession.SpeechMCLAudiogram[i].Curve.Count; ++j)
				{
					audioSessionXML.SpeechMCLAudiogram[i].Curve[j].Status = (TPointStatus)audioSession.SpeechMCLAudiogramStatus[i][j];
				}
			}
			for ( int i = 0; i < audioSession.SpeechUCLAudiogram.Count; ++i)
			{
				audioSessionXML.SpeechUCLAudiogram[i] = audioSession.SpeechUCLAudiogram[i];
				for ( int j = 0; j < audioSession.SpeechUCLAudiogram[i].Curve.Count; ++j)
				{
					audioSessionXML.SpeechUCLAudiogram[i].Curve[j].Status = (TPointStatus)audioSession.SpeechUCLAudiogramStatus[i][j];
				}
			}
			// The remaining groups are single objects or values copied one-to-one.
			audioSessionXML.ToneNotes = audioSession.ToneNotes;
			audioSessionXML.SpeechNotes = audioSession.SpeechNotes;
			audioSessionXML.ToneAvgCalcValues = audioSession.ToneAvgCalcValues;
			audioSessionXML.DateOfEvaluation = audioSession.DateOfEvaluation;
			audioSessionXML.SimpleWeber = audioSession.SimpleWeber;
			audioSessionXML.StengerTone = audioSession.StengerTone;
			audioSessionXML.StengerSpeech = audioSession.StengerSpeech;
			audioSessionXML.Rinne = audioSession.Rinne;
			audioSessionXML.Reliability = audioSession.Reliability;
			audioSessionXML.ToneDecay = audioSession.ToneDecay;
			audioSessionXML.AudiometricProperty = audioSession.AudiometricProperty;
			audioSessionXML.MLDAudiogram = audioSession.MLDAudiogram;
		}

        /// <summary>
        /// For all but THR.
        /// </summary>
        /// <param name="audioSessionXML">XML version.</param>
        /// <param name="audioSession200_6">Noah version.</param>
		internal static void GetNOAHAllButTHR( TAudioSession audioSessionXML,
			BriteMex.Data.Audiogram.Aud200_6.TAudioSession audioSession200_6)
		{
			// The generic helper splits the XML MCL collection into a primary TToneMCLAudiogram6
			// and an overflow TToneMCLAudiogram3. Both are then stored on the NOAH session.
			TToneMCLAudiogram6 toneMclAudiogram;
			TToneMCLAudiogram3 extraToneMclAudiogram;
			Aud200_4XML.TAudioSession.GetNOAHAudiograms<TToneMCLAudiogram6, TToneMCLAudiogram3>( audioSessionXML.ToneMCLAudiogram,
				out toneMclAudiogram,
				out extraToneMclAudiogram );
			audioSession200_6.ToneMCLAudiogram = toneMclAudiogram;
			audioSession200_6.ExtraToneMclAudiogram = extraToneMclAudiogram;
			// UCL is split the same way into a primary and an extra audiogram.
			TToneUCLAudiogram6 toneUclAudiogram;
			TToneUCLAudiogram3 extraToneUclAudiogram;
			Aud200_4XML.TAudioSession.GetNOAHAudiograms<TToneUCLAudiogram6, TToneUCLAudiogram3>( audioSessionXML.ToneUCLAudiogram,
				out toneUclAudiogram,
				out extraToneUclAudiogram );
			audioSession200_6.ToneUCLAudiogram = toneUclAudiogram;
			audioSession200_6.ExtraToneUclAudiogram = extraToneUclAudiogram;
			audioSession200_6.ABLBAudiogram = audioSessionXML.ABLBAudiogram;
			audioSession200_6.StengerAudiogram = audioSessionXML.StengerAudiogram;
			// DLI and SiSi are cast back to the Aud200 TDLIAudiogram2 and TSiSiAudiogram2 types.
			// Their comments are moved separately in Xml2Noah.
			audioSession200_6.DLIAudiogram = (BriteMex.Data.Audiogram.Aud200.TDLIAudiogram2)audioSessionXML.DLIAudiogram;
			audioSession200_6.DLFAudiogram = audioSessionXML.DLFAudiogram;
			audioSession200_6.SiSiAudiogram = (BriteMex.Data.Audiogram.Aud200.TSiSiAudiogram2)audioSessionXML.SiSiAudiogram;
			audioSession200_6.DecayAudiogram = audioSessionXML.DecayAudiogram;

			// The single XML speech DL collection is split back into five NOAH parts: main and
			// extra curves, main and extra WRS extensions, and the status table.
			TSpeechDLAudiogram12 speechDlAudiogram;
			TSpeechDLAudiogram24 extraSpeechDlAudiogram;
			TWrsDataExtension12 wrsDataExtension;
			TWrsDataExtension24 extraWrsDataExtension;
			TSpeechDLAudiogramStatus speechDlAudiogramStatus;
			Aud200_4XML.TAudioSession.GetNOAHSpeechDLAudiograms(
				audioSessionXML.SpeechDLAudiogram,
				out speechDlAudiogram,
				out extraSpeechDlAudiogram,
				out wrsDataExtension,
				out extraWrsDataExtension,
				out speechDlAudiogramStatus );
			audioSession200_6.SpeechDLAudiogram = speechDlAudiogram;
			audioSession200_6.ExtraSpeechDLAudiogram = extraSpeechDlAudiogram;
			audioSession200_6.WRS_SRSDataExtension = wrsDataExtension;
			audioSession200_6.ExtraWRS_SRSDataExtension = extraWrsDataExtension;
			audioSession200_6.SpeechDLAudiogramStatus = speechDlAudiogramStatus;

			// SRT curves fill the main NOAH collection up to its Capacity, and later curves go
			// into ExtraSpeechSrtAudiogram at offset i minus Capacity. If Capacity were 4, curve 5
			// would land in extra slot 1. The status row always uses the unshifted index i.
			for ( int i = 0; i < audioSessionXML.SpeechSRTAudiogram.Count; ++i)
			{
				if ( i < audioSession200_6.SpeechSRTAudiogram.Capacity )
					audioSession200_6.SpeechSRTAudiogram[i] = audioSessionXML.SpeechSRTAudiogram[i];
				else
					audioSession200_6.ExtraSpeechSrtAudiogram[i-audioSession200_6.SpeechSRTAudiogram.Capacity] = audioSessionXML.SpeechSRTAudiogram[i];
				for ( int j = 0; j < audioSessionXML.SpeechSRTAudiogram[i].Curve.Count; ++j)
				{
					// This cast reverses the TPointStatus cast used when writing XML, so point
					// statuses round-trip through the enum conversion.
					audioSession200_6.SpeechSRTAudiogramStatus[i][j] =
						(TSpeechPointStatus)audioSessionXML.SpeechSRTAudiogram[i].Curve[j].Status;
				}
			}
			// MCL and UCL are copied by index with no Capacity split, unlike SRT.
			for ( int i = 0; i < audioSessionXML.SpeechMCLAudiogram.Count; ++i)
			{
				audioSession200_6.SpeechMCLAudiogram[i] = audioSessionXML.SpeechMCLAudiogram[i];
				for ( int j = 0; j < audioSessionXML.SpeechMCLAudiogram[i].Curve.Count; ++j)
				{
					audioSession200_6.SpeechMCLAudiogramStatus[i][j] =
						(TSpeechPointStatus)audioSessionXML.SpeechMCLAudiogram[i].Curve[j].Status;
				}
			}
			for ( int i = 0; i < audioSessionXML.SpeechUCLAudiogram.Count; ++i)
			{
				audioSession200_6.SpeechUCLAudiogram[i] = audioSessionXML.SpeechUCLAudiogram[i];
				for ( int j = 0; j < audioSessionXML.SpeechUCLAudiogram[i].Curve.Count; ++j)
				{
					audioSession200_6.SpeechUCLAudiogramStatus[i][j] =
						(TSpeechPointStatus)audioSessionXML.SpeechUCLAudiogram[i].Curve[j].Status;
				}
			}
			audioSession200_6.ToneNotes = audioSessionXML.ToneNotes;
			audioSession200_6.SpeechNotes = audioSessionXML.SpeechNotes;
			audioSession200_6.ToneAvgCalcValues = audioSessionXML.ToneAvgCalcValues;
			audioSession200_6.DateOfEvaluation = audioSessionXML.DateOfEvaluation;
			audioSession200_6.SimpleWeber = audioSessionXML.SimpleWeber;
			audioSession200_6.StengerTone = audioSessionXML.StengerTone;
			// Reads the backing field rather than the StengerSpeech property, so an override of
			// that property in a subclass is not consulted here.
			audioSession200_6.StengerSpeech = audioSessionXML._stengerSpeech;
			audioSession200_6.Rinne = audioSessionXML.Rinne;
			audioSession200_6.Reliability = audioSessionXML.Reliability;
			audioSession200_6.ToneDecay = audioSessionXML.ToneDecay;
			audioSession200_6.AudiometricProperty = audioSessionXML.AudiometricProperty;
			audioSession200_6.MLDAudiogram = audioSessionXML.MLDAudiogram;

		}

		// Conversion of XML to NOAH.
		static public implicit operator BriteMex.Data.Audiogram.Aud200_6.TAudioSession(
			TAudioSession audioSessionXML )
		{
			// A new NOAH session is created and then filled by Xml2Noah.
			BriteMex.Data.Audiogram.Aud200_6.TAudioSession audioSession =
				new BriteMex.Data.Audiogram.Aud200_6.TAudioSession();

			Xml2Noah(audioSessionXML, audioSession);

			return audioSession;
		}

		// Conversion from Xml to Noah.
		protected static void Xml2Noah(
			TAudioSession audioSessionXML,
			BriteMex.Data.Audiogram.Aud200_6.TAudioSession audioSession200_6 )
		{
			// Converting the THR audiograms from XML to NOAH.
			TToneTHRAudiogram18 toneThrAudiogram;
			// THR is the one XML collection that fans out into four NOAH properties, produced
			// together by the Aud200_4XML helper.
			TToneTHRAudiogram9 extraToneThrAudiogram;
			TToneTHRAudiogramExtension27 toneThrAudiogramExtension;
			TToneTHRAudiogramSecondaryFrequencyCurves secondaryFrequencyCurves;
			Aud200_4XML.TAudioSession.GetNOAHTHRAudiograms(audioSessionXML.ToneTHRAudiogram,
				out toneThrAudiogram,
				out extraToneThrAudiogram,
				out toneThrAudiogramExtension,
				out secondaryFrequencyCurves);
			// All four THR outputs are stored before GetNOAHAllButTHR runs, matching the THR-first
			// order of the reverse conversion.
			audioSession200_6.ToneTHRAudiogram = toneThrAudiogram;
			audioSession200_6.ExtraToneThrAudiogram = extraToneThrAudiogram;
			audioSession200_6.ToneTHRAudiogramExtension = toneThrAudiogramExtension;
			audioSession200_6.SecondaryFrequencyCurves = secondaryFrequencyCurves;

			GetNOAHAllButTHR(audioSessionXML, audioSession200_6);

			// ERA and Weber values are copied after the shared step, because GetNOAHAllButTHR does
			// not set them.
			audioSession200_6.EraConversionTable = audioSessionXML.EraConversionTable;
			audioSession200_6.ERAConversionSelection = audioSessionXML.ERAConversionSelection;
			audioSession200_6.ManualEntryType = audioSessionXML.ManualEntryType;
			audioSession200_6.EraType = audioSessionXML.EraType;
			audioSession200_6.WeberAudiogram = audioSessionXML.WeberAudiogram;

			// The SISI and DLI comments travel inside the XML audiogram objects but live as
			// separate properties on the NOAH session, so they are moved across here.
			audioSession200_6.SISICommentLeft = audioSessionXML._siSiAudiogram.CommentLeft;
			audioSession200_6.SISICommentRight = audioSessionXML._siSiAudiogram.CommentRight;
			audioSession200_6.DLICommentLeft = audioSessionXML._dLiAudiogram.CommentLeft;
			audioSession200_6.DLICommentRight = audioSessionXML._dLiAudiogram.CommentRight;
		}

	}
}
