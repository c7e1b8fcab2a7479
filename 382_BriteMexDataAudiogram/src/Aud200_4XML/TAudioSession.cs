/*
 * Converts an audio session between an XML-serializable shape and the Noah binary session types,
 * in both directions. Noah sessions come in through the implicit operators, either 200_3 (upgraded
 * first by FromFormat200_3) or 200_4. Noah2Xml then merges each threshold audiogram with its
 * extension and secondary-frequency data into one curve, and GetXmlAllButTHR copies everything
 * else. The reverse path runs through Xml2Noah. It splits each list into a public part and an
 * extra part for the overflow, and moves point statuses and WRS fields into their own parallel
 * structures. The ShouldSerialize methods and DefaultValue attributes let XmlSerializer leave
 * empty blocks out of the written document.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.Aud200_4;
using BriteMex.Data.Audiogram.Aud200;
using System.Collections.Generic;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_3;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram.Aud200_4XML
{
	/// <summary>
	/// Xml representation of an audio session, convertible to and from the Noah format.
	/// </summary>
	[XmlType(Namespace = TAudioSession.NameSpace)]
	[XmlRoot(Namespace = TAudioSession.NameSpace)]
	public class TAudioSession : IFriendlyConverter
	{
		/// <summary>
		/// XmlType and XmlRoot both use this namespace, so changing it changes the namespace of
		/// every element this class writes, and documents written with the old value will not match
		/// this type when read back.
		/// </summary>
		public const string NameSpace = "urn:schemas-jaldera-com:aud200_4XML";

		/// <summary>
		/// These four result fields have no initializer, unlike the object fields below. Their
		/// properties rely on DefaultValue attributes, not ShouldSerialize methods, to be left out
		/// of the XML.
		/// </summary>
		private WeberResult simpleWeber;
		private StengerResult stengerTone;
		private StengerResult stengerSpeech;
		private ReliabilityResult reliability;
		/// <summary>
		/// Every list and object field is created up front, so a fresh session never returns null.
		/// The ShouldSerialize methods dereference these fields without a null check, so callers
		/// must not assign null through the setters.
		/// </summary>
		private TToneTHRAudiograms toneTHRAudiogram = new TToneTHRAudiograms();
		private TToneMCLAudiograms toneMCLAudiogram = new TToneMCLAudiograms();
		private TToneUCLAudiograms toneUCLAudiogram = new TToneUCLAudiograms();
		private TABLBAudiogram1 aBLBAudiogram = new TABLBAudiogram1();
		private TStengerAudiogram1 stengerAudiogram = new TStengerAudiogram1();
		private TDLIAudiogram2 dLIAudiogram = new TDLIAudiogram2();
		private TDLFAudiogram2 dLFAudiogram = new TDLFAudiogram2();
		private TSiSiAudiogram2 siSiAudiogram = new TSiSiAudiogram2();
		private TDecayAudiogram2 decayAudiogram = new TDecayAudiogram2();
		private TSpeechDLAudiograms speechDLAudiogram = new TSpeechDLAudiograms();
		private TSpeechSRTAudiograms speechSRTAudiogram = new TSpeechSRTAudiograms();
		private TSpeechMCLAudiograms speechMCLAudiogram = new TSpeechMCLAudiograms();
		private TSpeechUCLAudiograms speechUCLAudiogram = new TSpeechUCLAudiograms();
		private TMeasurementNotes toneNotes = new TMeasurementNotes();
		private TMeasurementNotes speechNotes = new TMeasurementNotes();
		private TToneAvgCalcValues toneAvgCalcValues = new TToneAvgCalcValues();
		private TNOAHDateAndTime _DateOfEvaluation = new TNOAHDateAndTime();
		private Rinne rinne = new Rinne();
		private ToneDecay toneDecay = new ToneDecay();
		private AudiometricProperty audiometricProperty = new AudiometricProperty();
		private TMLDAudiogram mldAudiogram = new TMLDAudiogram();

		public TAudioSession()
		{
		}

		[DefaultValue(typeof(TToneTHRAudiograms), "")]
		public virtual TToneTHRAudiograms ToneTHRAudiogram
		{
			get { return toneTHRAudiogram; }
			set { toneTHRAudiogram = value; }
		}

		/// <summary>
		/// XmlSerializer finds ShouldSerializeX methods by name. Returning false omits the element,
		/// so an empty audiogram list is not written at all; the same pattern repeats for each list
		/// property below.
		/// </summary>
		public virtual bool ShouldSerializeToneTHRAudiogram()
		{
			return toneTHRAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TToneMCLAudiogram6), "")]
		public virtual TToneMCLAudiograms ToneMCLAudiogram
		{
			get { return toneMCLAudiogram; }
			set { toneMCLAudiogram = value; }
		}

		public virtual bool ShouldSerializeToneMCLAudiogram()
		{
			return toneMCLAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TToneUCLAudiogram6), "")]
		public virtual TToneUCLAudiograms ToneUCLAudiogram
		{
			get { return toneUCLAudiogram; }
			set { toneUCLAudiogram = value; }
		}

		public virtual bool ShouldSerializeToneUCLAudiogram()
		{
			return toneUCLAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TABLBAudiogram1), "")]
		public virtual TABLBAudiogram1 ABLBAudiogram
		{
			get { return aBLBAudiogram; }
			set { aBLBAudiogram = value; }
		}

		public virtual bool ShouldSerializeABLBAudiogram()
		{
			return aBLBAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TStengerAudiogram1), "")]
		public virtual TStengerAudiogram1 StengerAudiogram
		{
			get { return stengerAudiogram; }
			set { stengerAudiogram = value; }
		}

		public virtual bool ShouldSerializeStengerAudiogram()
		{
			return stengerAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TDLIAudiogram2), "")]
		public virtual TDLIAudiogram2 DLIAudiogram
		{
			get { return dLIAudiogram; }
			set { dLIAudiogram = value; }
		}

		public virtual bool ShouldSerializeDLIAudiogram()
		{
			return dLIAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TDLFAudiogram2), "")]
		public virtual TDLFAudiogram2 DLFAudiogram
		{
			get { return dLFAudiogram; }
			set { dLFAudiogram = value; }
		}

		public virtual bool ShouldSerializeDLFAudiogram()
		{
			return dLFAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TSiSiAudiogram2), "")]
		public virtual TSiSiAudiogram2 SiSiAudiogram
		{
			get { return siSiAudiogram; }
			set { siSiAudiogram = value; }
		}

		public virtual bool ShouldSerializeSiSiAudiogram()
		{
			return siSiAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TDecayAudiogram2), "")]
		public virtual TDecayAudiogram2 DecayAudiogram
		{
			get { return decayAudiogram; }
			set { decayAudiogram = value; }
		}

		public virtual bool ShouldSerializeDecayAudiogram()
		{
			return decayAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TSpeechDLAudiograms), "")]
		public virtual TSpeechDLAudiograms SpeechDLAudiogram
		{
			get { return speechDLAudiogram; }
			set { speechDLAudiogram = value; }
		}

		public virtual bool ShouldSerializeSpeechDLAudiogram()
		{
			return speechDLAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TSpeechSRTAudiograms), "")]
		public virtual TSpeechSRTAudiograms SpeechSRTAudiogram
		{
			get { return speechSRTAudiogram; }
			set { speechSRTAudiogram = value; }
		}

		public virtual bool ShouldSerializeSpeechSRTAudiogram()
		{
			return speechSRTAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TSpeechMCLAudiograms), "")]
		public virtual TSpeechMCLAudiograms SpeechMCLAudiogram
		{
			get { return speechMCLAudiogram; }
			set { speechMCLAudiogram = value; }
		}

		public virtual bool ShouldSerializeSpeechMCLAudiogram()
		{
			return speechMCLAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TSpeechUCLAudiograms), "")]
		public virtual TSpeechUCLAudiograms SpeechUCLAudiogram
		{
			get { return speechUCLAudiogram; }
			set { speechUCLAudiogram = value; }
		}

		public virtual bool ShouldSerializeSpeechUCLAudiogram()
		{
			return speechUCLAudiogram.Count > 0;
		}

		[DefaultValue(typeof(TMeasurementNotes), "")]
		public virtual TMeasurementNotes ToneNotes
		{
			get { return toneNotes; }
			set { toneNotes = value; }
		}

		/// <summary>
		/// Notes are written as soon as any one of the four text lengths is above zero; only a
		/// block with all four empty is left out.
		/// </summary>
		public virtual bool ShouldSerializeToneNotes()
		{
			return toneNotes.LenMakeModel > 0 || toneNotes.LenSerialNo > 0 || toneNotes.LenTestMethod > 0 || toneNotes.LenTestReliability > 0;
		}

		[DefaultValue(typeof(TMeasurementNotes), "")]
		public virtual TMeasurementNotes SpeechNotes
		{
			get { return speechNotes; }
			set { speechNotes = value; }
		}

		public virtual bool ShouldSerializeSpeechNotes()
		{
			return speechNotes.LenMakeModel > 0 || speechNotes.LenSerialNo > 0 || speechNotes.LenTestMethod > 0 || speechNotes.LenTestReliability > 0;
		}

		[DefaultValue(typeof(TToneAvgCalcValues), "")]
		public virtual TToneAvgCalcValues ToneAvgCalcValues
		{
			get { return toneAvgCalcValues; }
			set { toneAvgCalcValues = value; }
		}

		public virtual bool ShouldSerializeToneAvgCalcValues()
		{
			// The averages are written when any of the four values is non-zero; only when all four
			// are zero is the block left out.
			return toneAvgCalcValues.LeftEar1 != 0 || toneAvgCalcValues.LeftEar2 != 0 || toneAvgCalcValues.RightEar1 != 0 || toneAvgCalcValues.RightEar2 != 0;
		}

		/// <summary>
		/// DateOfEvaluation has no DefaultValue attribute, so whether it is written depends only on
		/// ShouldSerializeDateOfEvaluation, which checks that the date string is non-empty.
		/// </summary>
		public virtual TNOAHDateAndTime DateOfEvaluation
		{
			get { return _DateOfEvaluation; }
			set { _DateOfEvaluation = value; }
		}

		public virtual bool ShouldSerializeDateOfEvaluation()
		{
			return !string.IsNullOrEmpty(_DateOfEvaluation.NOAHDateAndTime);
		}

		/// <summary>
		/// With no ShouldSerialize method, XmlSerializer compares the value with the DefaultValue
		/// and omits the element when it equals WeberResult.Empty; StengerTone, StengerSpeech and
		/// Reliability work the same way.
		/// </summary>
		[DefaultValue(WeberResult.Empty)]
		public virtual WeberResult SimpleWeber
		{
			get { return simpleWeber; }
			set { simpleWeber = value; }
		}

		[DefaultValue(StengerResult.Empty)]
		public virtual StengerResult StengerTone
		{
			get { return stengerTone; }
			set { stengerTone = value; }
		}

		[DefaultValue(StengerResult.Empty)]
		public virtual StengerResult StengerSpeech
		{
			get { return stengerSpeech; }
			set { stengerSpeech = value; }
		}

		[DefaultValue(RinneResult.Empty)]
		public virtual Rinne Rinne
		{
			get { return rinne; }
			set { rinne = value; }
		}

		/// <summary>
		/// For Rinne the decision to write comes from IsNotDefault, so a Rinne object left at its
		/// defaults produces no element.
		/// </summary>
		public virtual bool ShouldSerializeRinne()
		{
			return rinne.IsNotDefault();
		}

		[DefaultValue(ReliabilityResult.Empty)]
		public virtual ReliabilityResult Reliability
		{
			get { return reliability; }
			set { reliability = value; }
		}

		/// <summary>
		/// ToneDecay and AudiometricProperty have no DefaultValue attribute; their ShouldSerialize
		/// methods alone decide, through IsNotDefault, whether they are written.
		/// </summary>
		public virtual ToneDecay ToneDecay
		{
			get { return toneDecay; }
			set { toneDecay = value; }
		}

		public virtual bool ShouldSerializeToneDecay()
		{
			return toneDecay.IsNotDefault();
		}

		public virtual AudiometricProperty AudiometricProperty
		{
			get { return audiometricProperty; }
			set { audiometricProperty = value; }
		}

		public virtual bool ShouldSerializeAudiometricProperty()
		{
			return audiometricProperty.IsNotDefault();
		}

		[DefaultValue(typeof(TMLDAudiogram), "")]
		public TMLDAudiogram MLDAudiogram
		{
			get { return mldAudiogram; }
			set { mldAudiogram = value; }
		}

		public virtual bool ShouldSerializeMLDAudiogram()
		{
			return mldAudiogram.IsValid();
		}

		object IFriendlyConverter.Convert()
		{
			// The cast calls the implicit operator to Aud200_4.TAudioSession defined below. That
			// runs Xml2Noah on this instance and returns a newly built Noah session.
			return (Aud200_4.TAudioSession)this;
		}

		/// <summary>
		/// Method for converting from Noah 2.0- to Xml.
		/// </summary>
		/// <param name="inAudioSession"></param>
		public static implicit operator TAudioSession(BriteMex.Data.Audiogram.Aud200_3.TAudioSession inAudioSession)
		{
			// A 200_3 session is first upgraded to 200_4 by FromFormat200_3, so both source
			// formats then go through the same Noah2Xml path.
			TAudioSession target = new TAudioSession();
			Noah2Xml( Aud200_4.TAudioSession.FromFormat200_3(inAudioSession) , target);
			return target;
		}

		/// <summary>
		/// Method for converting from Noah 2.0 to Xml.
		/// </summary>
		/// <param name="inAudioSession"></param>
		public static implicit operator TAudioSession(BriteMex.Data.Audiogram.Aud200_4.TAudioSession inAudioSession)
		{
			TAudioSession target = new TAudioSession();
			Noah2Xml(inAudioSession, target);
			return target;
		}

		/// <summary>
		/// Fills the given XML session from a 200_4 session. Threshold audiograms are handled
		/// separately first, because each one has to be rebuilt from three parallel sources;
		/// GetXmlAllButTHR then copies the rest.
		/// </summary>
		protected static void Noah2Xml(Aud200_4.TAudioSession audioSession, TAudioSession audioSessionXML) 
		{
			TToneTHRAudiograms TToneTHRAudiogramsResult;
			// The audiogram list, its extension list and the secondary-frequency curves are
			// parallel: entry i in each describes the same audiogram.
			GetXMLTHRAudiograms(audioSession.ToneTHRAudiogramAll, audioSession.ToneTHRAudiogramExtension, audioSession.SecondaryFrequencyCurves, out TToneTHRAudiogramsResult);
			audioSessionXML.ToneTHRAudiogram = TToneTHRAudiogramsResult;
			GetXmlAllButTHR(audioSession, audioSessionXML);
		}

		internal static void GetXmlAllButTHR(Aud200_4.TAudioSession audioSession, 
			TAudioSession audioSessionXML) {
			// Both operators pass a newly created target, so these indexed writes fill empty XML
			// lists in the same order as the source lists.
			for (int i = 0;i < audioSession.ToneMCLAudiogramAll.Count;i++)
			{
				audioSessionXML.ToneMCLAudiogram[i] = audioSession.ToneMCLAudiogramAll[i];
			}
			for (int i = 0;i < audioSession.ToneUCLAudiogramAll.Count;i++)
			{
				audioSessionXML.ToneUCLAudiogram[i] = audioSession.ToneUCLAudiogramAll[i];
			}
			//ABLBAudiogram
			audioSessionXML.ABLBAudiogram  = audioSession.ABLBAudiogram;
			//StengerAudiogram
			audioSessionXML.StengerAudiogram= audioSession.StengerAudiogram;
			//DLIAudiogram
			audioSessionXML.DLIAudiogram = audioSession.DLIAudiogram;
			//DLFAudiogram
			audioSessionXML.DLFAudiogram= audioSession.DLFAudiogram;
			//SiSiAudiogram 
			audioSessionXML.SiSiAudiogram = audioSession.SiSiAudiogram;
			//DecayAudiogram
			audioSessionXML.DecayAudiogram= audioSession.DecayAudiogram;
			// Speech DL audiograms, like threshold audiograms, are merged from parallel sources:
			// the audiograms, their WRS extensions and a separate table of point statuses.
			TSpeechDLAudiograms SpeechDLAudiogramsResult;

			//SpeechAudiograms
			GetXMLSpeechDLAudiograms(audioSession.SpeechDLAudiogramAll, audioSession.WrsExtensionAll, audioSession.SpeechDLAudiogramStatus, out SpeechDLAudiogramsResult);
			audioSessionXML.SpeechDLAudiogram = SpeechDLAudiogramsResult;

			// The Noah format keeps point statuses in a table indexed [audiogram][point]. After
			// each audiogram is copied, every point's status is taken from that table, so the
			// table must hold an entry for every point of every audiogram.
			for (int i = 0;i < audioSession.SpeechSRTAudiogramAll.Count;i++)
			{
				audioSessionXML.SpeechSRTAudiogram[i] = audioSession.SpeechSRTAudiogramAll[i];
				for (int j = 0; j< audioSession.SpeechSRTAudiogramAll[i].Curve.Count; j++)
				{
					audioSessionXML.SpeechSRTAudiogram[i].Curve[j].Status = (TPointStatus)audioSession.SpeechSRTAudiogramStatus[i][j];
				}
			}

			// Speech MCL and UCL follow the same copy-then-status pattern as SRT, reading from
			// their own lists and status tables.
			for (int i = 0;i < audioSession.SpeechMCLAudiogram.Count;i++)
			{
				audioSessionXML.SpeechMCLAudiogram[i] = audioSession.SpeechMCLAudiogram[i];
				for (int j = 0; j< audioSession.SpeechMCLAudiogram[i].Curve.Count; j++)
				{
					audioSessionXML.SpeechMCLAudiogram[i].Curve[j].Status = (TPointStatus)audioSession.SpeechMCLAudiogramStatus[i][j];
				}
			}

			for (int i = 0;i < audioSession.SpeechUCLAudiogram.Count;i++)
			{
				audioSessionXML.SpeechUCLAudiogram[i] = audioSession.SpeechUCLAudiogram[i];
				for (int j = 0; j< audioSession.SpeechUCLAudiogram[i].Curve.Count; j++)
				{
					audioSessionXML.SpeechUCLAudiogram[i].Curve[j].Status = (TPointStatus)audioSession.SpeechUCLAudiogramStatus[i][j];
				}
			}
			// Notes, averages, date and the single-test results are assigned directly, with no
			// per-element conversion.
			audioSessionXML.ToneNotes = audioSession.ToneNotes;

			audioSessionXML.SpeechNotes = audioSession.SpeechNotes;

			//Tone avg
			audioSessionXML.ToneAvgCalcValues = audioSession.ToneAvgCalcValues;

			audioSessionXML.DateOfEvaluation = audioSession.DateOfEvaluation;

			//Multi tone tests: Simpleweber, Stenger, Rinne, etc
			audioSessionXML.SimpleWeber = audioSession.SimpleWeber;
			audioSessionXML.StengerTone = audioSession.StengerTone;
			audioSessionXML.StengerSpeech = audioSession.StengerSpeech;
			audioSessionXML.Rinne = audioSession.Rinne;
			audioSessionXML.Reliability = audioSession.Reliability;
			audioSessionXML.ToneDecay = audioSession.ToneDecay;
			audioSessionXML.AudiometricProperty = audioSession.AudiometricProperty;

			//MLDAudiogram
			audioSessionXML.MLDAudiogram = audioSession.MLDAudiogram;
		}

		/// <summary>
		/// For each public audiogram i, this merges its curve with the secondary curve from
		/// extension[i] and, when a frequency list exists, with secondaryFrequencyCurves[i]. The
		/// extension must therefore have at least source.Count entries.
		/// </summary>
		internal static void GetXMLTHRAudiograms (IMaxList<Aud200.TToneTHRAudiogram> source, TToneTHRAudiogramExtension27 extension, TToneTHRAudiogramSecondaryFrequencyCurves secondaryFrequencyCurves,
			out TToneTHRAudiograms result)
		{
			result = new TToneTHRAudiograms();
			int length = source.Count;
			for (int i = 0; i < length; i++)
			{
				// When secondaryFrequencyCurves is null, every audiogram goes through Merge's
				// first branch, where secondary points are paired with public points by position
				// rather than by frequency.
				result[i] = Merge(source[i], extension[i].SecondaryCurve, secondaryFrequencyCurves != null ? 
					secondaryFrequencyCurves[i] : null);
				// The extended transducer types from the extension replace the ones Merge copied
				// from the public MeasCond. EnsureStandardTransTypes runs last so that it sees
				// these extended values.
				result[i].MeasCond.TransType1 = extension[i].MeasCondExtension.TransTypeExtended1;
				result[i].MeasCond.TransType2 = extension[i].MeasCondExtension.TransTypeExtended2;
				TTransTypeHelper.EnsureStandardTransTypes(result[i].MeasCond);
			}
		}


		/// <summary>
		/// Builds one XML threshold audiogram from a public curve plus secondary data. Points are
		/// collected in a dictionary keyed by frequency, so the resulting curve is in ascending
		/// frequency order whatever the input order.
		/// </summary>
		internal static TToneTHRAudiogram Merge(Aud200.TToneTHRAudiogram toneTHRAudiogram, TToneTHRAudiogramSecondaryCurve toneTHRAudiogramSecondaryCurve, 
			TToneTHRAudiogramSecondaryFrequencyCurve secondaryFrequencies)
		{
			// SortedDictionary.Add throws ArgumentException on a duplicate key, so two public
			// points with the same Freq1 make Merge throw.
			SortedDictionary<int, TTonePoint> tuples = new SortedDictionary<int, TTonePoint>();

			int length = toneTHRAudiogram.Curve.Count;
			// With no frequency list, secondary point i is attached to public point i; the
			// secondary curve is assumed to line up with the public curve position by position.
			if (secondaryFrequencies == null)
			{
				for (int i = 0; i < length; i++)
				{
					TTonePoint tTonePoint = new TTonePoint(toneTHRAudiogram.Curve[i], toneTHRAudiogramSecondaryCurve != null? toneTHRAudiogramSecondaryCurve[i] : null);
					tuples.Add(toneTHRAudiogram.Curve[i].Freq1, tTonePoint);
				}
			}
			else
			{
				// With a frequency list, public points are added first without secondary data, and
				// each secondary point i is then attached to the frequency at
				// secondaryFrequencies[i]. For example, with public points at 500 and 1000 and
				// secondary frequencies 1000 and 3000, the point at 1000 gains secondary data, a
				// new point is created at 3000, and the output order is 500, 1000, 3000.
				for (int i = 0; i < length; i++)
				{
					TTonePoint tTonePoint = new TTonePoint(toneTHRAudiogram.Curve[i], (TToneSecondaryPoint)null);
					tuples.Add(toneTHRAudiogram.Curve[i].Freq1, tTonePoint);
				}
				length = secondaryFrequencies.Count;
				for (int i = 0; i < length; i++)
				{
					int frequency = secondaryFrequencies[i].Frequency;
					TToneSecondaryPoint toneSecondaryPoint = toneTHRAudiogramSecondaryCurve != null? toneTHRAudiogramSecondaryCurve[i] : null;
					if (!tuples.ContainsKey(frequency))
					{
						// A frequency that has only secondary data gets a new point with Freq1 and
						// Freq2 both set to it; its other public fields keep TTonePoint's
						// defaults.
						TTonePoint point = new TTonePoint();
						point.Freq2 = point.Freq1 = (short)frequency;
						tuples.Add(frequency, point);
					}
					// When no secondary curve was given, a new frequency is still added as a
					// point, just without any secondary values.
					if (toneSecondaryPoint != null)
					{
						tuples[frequency].IntensitySecondary = toneSecondaryPoint.Intensity;
						tuples[frequency].MaskingThreshold = toneSecondaryPoint.MaskingThreshold;
						tuples[frequency].SecondaryStatus = toneSecondaryPoint.Status;
					}
				}
			}

			TToneTHRAudiogram thrAudiogram = new TToneTHRAudiogram();

			// j numbers the output points consecutively, because enumerating a SortedDictionary
			// yields its entries in ascending key order.
			int j = 0;
			foreach (var item in tuples)
			{
				thrAudiogram.Curve[j++] = item.Value;
			}

			// The measurement conditions come from the public audiogram; GetXMLTHRAudiograms then
			// overwrites its transducer types from the extension.
			thrAudiogram.MeasCond = toneTHRAudiogram.MeasCond;

			return thrAudiogram;
		}

		/// <summary>
		/// For each public speech DL audiogram, the cast produces the XML audiogram. Its MeasCond
		/// then receives the WRS values that the Noah format keeps apart, and its points receive
		/// their statuses. Both extensionSource and speechAudiogramStatus need an entry for every
		/// index i.
		/// </summary>
		internal static void GetXMLSpeechDLAudiograms(IMaxList<Aud200.TSpeechDLAudiogram> publicSource, IMaxList<TWrsDataExtension> extensionSource, 
			TSpeechDLAudiogramStatus  speechAudiogramStatus, out TSpeechDLAudiograms result)
		{
			int length = publicSource.Count;
			result = new TSpeechDLAudiograms();
			for (int i = 0; i < length; i++)
			{
				result[i] = (TSpeechDLAudiogram)publicSource[i];
				result[i].MeasCond.CommonDescr = extensionSource[i].CommonDescr;
				result[i].MeasCond.SNR = extensionSource[i].SNR;
				result[i].MeasCond.Index = extensionSource[i].Index;
                
				// Copy the status of the curve points
				Aud200.TSpeechDLAudiogram audiogram = publicSource[i];
				for (int j = 0; j < audiogram.Curve.Count; j++)
				{
					result[i].Curve[j].Status = (TPointStatus)speechAudiogramStatus[i][j];
				}
				
			}
		}

		/// <summary>
		/// Method for converting from Xml to Noah 2.1.
		/// </summary>
		/// <param name="audioSessionXML">Audio session in Xml format.</param>
		public static implicit operator Aud200_4.TAudioSession(TAudioSession audioSessionXML)
		{
			// A new, empty 200_4 session is filled by Xml2Noah, so nothing from an earlier session
			// carries over.
			BriteMex.Data.Audiogram.Aud200_4.TAudioSession audioSession200_4 = new Aud200_4.TAudioSession();
			Xml2Noah(audioSessionXML, audioSession200_4);
			
			return audioSession200_4;
		}

		/// <summary>
		/// Copies the Xml audio session into the Noah audio session.
		/// </summary>
		/// <param name="audioSessionXML">The Xml audio session to read from.</param>
		/// <param name="audioSession200_4">The Noah audio session to fill.</param>
		protected static void Xml2Noah(TAudioSession audioSessionXML, BriteMex.Data.Audiogram.Aud200_4.TAudioSession audioSession200_4) 
		{
			// The XML threshold list becomes four Noah structures: public audiograms, extra
			// audiograms beyond the public slots, per-audiogram extensions, and
			// secondary-frequency curves.
			TToneTHRAudiogram18 audioGramResults; TToneTHRAudiogram9 audioGramResults2; TToneTHRAudiogramExtension27 audioGramResults3;TToneTHRAudiogramSecondaryFrequencyCurves audioGramResults4;
			GetNOAHTHRAudiograms(audioSessionXML.ToneTHRAudiogram, out audioGramResults, out audioGramResults2, out audioGramResults3, out audioGramResults4);
			audioSession200_4.ToneTHRAudiogram = audioGramResults;
			audioSession200_4.ExtraToneThrAudiogram = audioGramResults2;
			audioSession200_4.ToneTHRAudiogramExtension = audioGramResults3;
			audioSession200_4.SecondaryFrequencyCurves = audioGramResults4;
			GetNOAHAllButTHR(audioSessionXML, audioSession200_4);
		}


		/// <summary>
		/// Mirrors GetXmlAllButTHR in the other direction: XML lists are split into public and
		/// extra Noah lists, and point statuses are moved into separate tables.
		/// </summary>
		internal static void GetNOAHAllButTHR(TAudioSession audioSessionXML, Aud200_4.TAudioSession audioSession200_4)
		{
			TToneMCLAudiogram6 TToneMCLAudiogramsResult; TToneMCLAudiogram3 TToneMCLAudiogramsResult2;
			// The type arguments pick the public and extra list types for tone MCL; the same
			// generic split is used for tone UCL below.
			GetNOAHAudiograms<TToneMCLAudiogram6, TToneMCLAudiogram3>(audioSessionXML.ToneMCLAudiogram, out TToneMCLAudiogramsResult, out TToneMCLAudiogramsResult2);
			audioSession200_4.ToneMCLAudiogram = TToneMCLAudiogramsResult;
			audioSession200_4.ExtraToneMclAudiogram = TToneMCLAudiogramsResult2;
			TToneUCLAudiogram6 TToneUCLAudiogramsResult; TToneUCLAudiogram3 TToneUCLAudiogramsResult2;
			GetNOAHAudiograms<TToneUCLAudiogram6, TToneUCLAudiogram3>(audioSessionXML.ToneUCLAudiogram, out TToneUCLAudiogramsResult, out TToneUCLAudiogramsResult2);
			audioSession200_4.ToneUCLAudiogram = TToneUCLAudiogramsResult;
			audioSession200_4.ExtraToneUclAudiogram = TToneUCLAudiogramsResult2;

			//ABLBAudiogram
			audioSession200_4.ABLBAudiogram  = audioSessionXML.ABLBAudiogram;
			//StengerAudiogram
			audioSession200_4.StengerAudiogram= audioSessionXML.StengerAudiogram;
			//DLIAudiogram
			audioSession200_4.DLIAudiogram = audioSessionXML.DLIAudiogram;
			//DLFAudiogram
			audioSession200_4.DLFAudiogram= audioSessionXML.DLFAudiogram;
			//SiSiAudiogram 
			audioSession200_4.SiSiAudiogram = audioSessionXML.SiSiAudiogram;
			//DecayAudiogram
			audioSession200_4.DecayAudiogram= audioSessionXML.DecayAudiogram;

			TSpeechDLAudiogram12 TSpeechDLAudiogramsResult; TSpeechDLAudiogram24 TSpeechDLAudiogramsResult2;
			TWrsDataExtension12 TWrsDataExtensionResult; TWrsDataExtension24 TWrsDataExtensionResult24;
			TSpeechDLAudiogramStatus TSpeechDLAudiogramStatusResult;

			// One speech DL list becomes five Noah structures: public and extra audiograms, public
			// and extra WRS extensions, and the shared status table.
			GetNOAHSpeechDLAudiograms(audioSessionXML.SpeechDLAudiogram, out TSpeechDLAudiogramsResult, out TSpeechDLAudiogramsResult2, out TWrsDataExtensionResult,
					out TWrsDataExtensionResult24, out TSpeechDLAudiogramStatusResult);
			audioSession200_4.SpeechDLAudiogram = TSpeechDLAudiogramsResult;
			audioSession200_4.ExtraSpeechDLAudiogram = TSpeechDLAudiogramsResult2;
			audioSession200_4.WRS_SRSDataExtension = TWrsDataExtensionResult;
			audioSession200_4.ExtraWRS_SRSDataExtension = TWrsDataExtensionResult24;
			audioSession200_4.SpeechDLAudiogramStatus = TSpeechDLAudiogramStatusResult;

			// SRT audiograms overflow by the public list's Capacity. An index below Capacity goes
			// into SpeechSRTAudiogram; any other index goes into ExtraSpeechSrtAudiogram at i
			// minus Capacity. If Capacity were 4, XML item 5 would land at extra index 1. The
			// status table always uses the full index i.
			for (int i = 0;i < audioSessionXML.SpeechSRTAudiogram.Count;i++)
			{
				if (i < audioSession200_4.SpeechSRTAudiogram.Capacity)
				{
					audioSession200_4.SpeechSRTAudiogram[i] = audioSessionXML.SpeechSRTAudiogram[i];
				}
				else
				{
					audioSession200_4.ExtraSpeechSrtAudiogram[i - audioSession200_4.SpeechSRTAudiogram.Capacity] = audioSessionXML.SpeechSRTAudiogram[i];
				}
				for (int j = 0; j< audioSessionXML.SpeechSRTAudiogram[i].Curve.Count; j++)
				{
					audioSession200_4.SpeechSRTAudiogramStatus[i][j] = (TSpeechPointStatus)audioSessionXML.SpeechSRTAudiogram[i].Curve[j].Status;
				}
			}

			// Speech MCL and UCL have no extra list here; each XML audiogram is written straight
			// into the public list at the same index.
			for (int i = 0;i < audioSessionXML.SpeechMCLAudiogram.Count;i++)
			{
				audioSession200_4.SpeechMCLAudiogram[i] = audioSessionXML.SpeechMCLAudiogram[i];
				for (int j = 0; j< audioSessionXML.SpeechMCLAudiogram[i].Curve.Count; j++)
				{
					audioSession200_4.SpeechMCLAudiogramStatus[i][j] = (TSpeechPointStatus)audioSessionXML.SpeechMCLAudiogram[i].Curve[j].Status;
				}
			}

			for (int i = 0;i < audioSessionXML.SpeechUCLAudiogram.Count;i++)
			{
				audioSession200_4.SpeechUCLAudiogram[i] = audioSessionXML.SpeechUCLAudiogram[i];
				for (int j = 0; j< audioSessionXML.SpeechUCLAudiogram[i].Curve.Count; j++)
				{
					audioSession200_4.SpeechUCLAudiogramStatus[i][j] = (TSpeechPointStatus)audioSessionXML.SpeechUCLAudiogram[i].Curve[j].Status;
				}
			}

			audioSession200_4.ToneNotes = audioSessionXML.ToneNotes;

			audioSession200_4.SpeechNotes = audioSessionXML.SpeechNotes;

			//Tone avg
			audioSession200_4.ToneAvgCalcValues = audioSessionXML.ToneAvgCalcValues;

			audioSession200_4.DateOfEvaluation = audioSessionXML.DateOfEvaluation;

			//Multi tone tests: Simpleweber, Stenger, Rinne, etc
			audioSession200_4.SimpleWeber = audioSessionXML.SimpleWeber;
			audioSession200_4.StengerTone = audioSessionXML.StengerTone;
			// This reads the backing field, not the property, so an override of StengerSpeech in a
			// derived class is not consulted at this point.
			audioSession200_4.StengerSpeech = audioSessionXML.stengerSpeech;
			audioSession200_4.Rinne = audioSessionXML.Rinne;
			audioSession200_4.Reliability = audioSessionXML.Reliability;
			audioSession200_4.ToneDecay = audioSessionXML.ToneDecay;
			audioSession200_4.AudiometricProperty = audioSessionXML.AudiometricProperty;

			//MLDAudiogram
			audioSession200_4.MLDAudiogram = audioSessionXML.MLDAudiogram;
		}

		/// <summary>
		/// Splits the Noah audiogram in two. Data common to both Noah versions will be placed in "parameterObject" and the rest
		/// in "parameterObjectExtension".
		/// </summary>
		/// <typeparam name="PU">The common object.</typeparam>
		/// <typeparam name="PR">The remaining "extended" object.</typeparam>
		/// <param name="source">The source.</param>
		/// <param name="publicData">The common object.</param>
		/// <param name="extensionData">The remaining data (extension).</param>
		internal static void GetNOAHAudiograms<PU, PR>(IList source, out PU publicData, out PR extensionData) where PU:ListHelperBase, IList, new() where PR:ListHelperBase, IList, new() 
		{
			// Both outputs are created before the empty check, so an empty source still returns
			// two empty lists. The early return also keeps the code from reading source[0].
			publicData = new PU();
			extensionData = new PR();
			int cnt = source.Count;

			if (cnt <= 0)
				return;
			
			// The number of public slots comes from the runtime type of the first element, so all
			// elements are expected to share that type.
			int numOfPublics = Constants.NoOfPublics(source[0].GetType());
			
			// If NoOfPublics returned 6 and the source held 7 items, items 0 to 5 would go to
			// publicData and item 6 to extensionData[0]. With fewer items than slots, cnt minus
			// numOfPublics is negative and the extension loop does not run.
			int numToCopyPublic = Math.Min(cnt, numOfPublics);
			for(int i = 0; i < numToCopyPublic; i ++) 
				publicData[i]=source[i];

			int numToCopyExtension = cnt - numOfPublics;
			for(int i = 0; i < numToCopyExtension; i ++) 
				extensionData[i] = source[i + numOfPublics];
		}

		/// <summary>
		/// Public and extra audiograms are split exactly as in GetNOAHAudiograms, but the
		/// extensions and secondary-frequency curves cover all cnt audiograms in source order. This
		/// matches GetXMLTHRAudiograms, which reads extension[i] by the same combined index.
		/// </summary>
		internal static void GetNOAHTHRAudiograms(
			TToneTHRAudiograms source,  out TToneTHRAudiogram18 publicData, out TToneTHRAudiogram9 extraAudiograms, 
			out TToneTHRAudiogramExtension27 thrExtensions, out TToneTHRAudiogramSecondaryFrequencyCurves secondaryFrequencyCurves) 
		{
			publicData = new TToneTHRAudiogram18();
			extraAudiograms = new TToneTHRAudiogram9();
			thrExtensions = new TToneTHRAudiogramExtension27();
			secondaryFrequencyCurves = new TToneTHRAudiogramSecondaryFrequencyCurves();

			int cnt = source.Count;

			if (cnt <= 0)
				return;
			
			int numOfPublics = Constants.NoOfPublics(source[0].GetType());
			
			int numToCopyPublic = Math.Min(cnt, numOfPublics);
			for(int i = 0; i < numToCopyPublic; i ++)
			{
				// Each public audiogram keeps only its usable public points; the secondary data is
				// collected separately by ExtractExtension below.
				publicData[i] = ExtractPublic(source[i]);
			}

			int numToCopyExtension = cnt - numOfPublics;
			for(int i = 0; i < numToCopyExtension; i ++) 
				extraAudiograms[i] = ExtractPublic(source[i + numOfPublics]);

			for (int i = 0; i < cnt; i++)
			{
				TToneTHRAudiogramSecondaryFrequencyCurve secondaryFrequencies;
				thrExtensions[i] = ExtractExtension(source[i], out secondaryFrequencies);
				secondaryFrequencyCurves[i] = secondaryFrequencies;
			}
		}

		/// <summary>
		/// Keeps only the valid secondary points. For each one it records that point's frequency at
		/// the same position in a parallel list, which is the pairing Merge's frequency branch
		/// relies on when reading the data back.
		/// </summary>
		internal static Aud200_2.TToneTHRAudiogramExtension ExtractExtension(TToneTHRAudiogram tToneTHRAudiogram, out TToneTHRAudiogramSecondaryFrequencyCurve secondaryFrequencies)
		{
			Aud200_2.TToneTHRAudiogramExtension tToneTHRAudiogramExtension = new Aud200_2.TToneTHRAudiogramExtension();
			secondaryFrequencies = new TToneTHRAudiogramSecondaryFrequencyCurve();

			int length = tToneTHRAudiogram.Curve.Count;
			for (int i = 0; i < length; i++)
			{
				TToneSecondaryPoint secondaryPoint = tToneTHRAudiogram.Curve[i].SecondaryPoint;
				if (secondaryPoint.IsValid())
				{
					tToneTHRAudiogramExtension.SecondaryCurve.Add(secondaryPoint);
					secondaryFrequencies.Add(new SecondaryFrequency(tToneTHRAudiogram.Curve[i].Freq1));
				}
			}
			// The helper derives the extended transducer types from the XML MeasCond; they are
			// stored in the extension, where GetXMLTHRAudiograms reads them back.
			Tuple<TTransType, TTransType> transType = TTransTypeHelper.GetExtTransTypes(tToneTHRAudiogram.MeasCond);
			tToneTHRAudiogramExtension.MeasCondExtension.TransTypeExtended1 = transType.Item1;
			tToneTHRAudiogramExtension.MeasCondExtension.TransTypeExtended2 = transType.Item2;
			return tToneTHRAudiogramExtension;
		}

		/// <summary>
		/// Builds a public audiogram from the public part of each point, dropping points whose
		/// Intensity1 is -32767 or that are not valid. Because points can be dropped, positions in
		/// the public curve may no longer match the XML curve, which is why secondary data is
		/// paired by frequency on the way back.
		/// </summary>
		internal static Aud200.TToneTHRAudiogram ExtractPublic(TToneTHRAudiogram tToneTHRAudiogram)
		{
			Aud200.TToneTHRAudiogram result = new Aud200.TToneTHRAudiogram();
			result.MeasCond = tToneTHRAudiogram.MeasCond;
			int length = tToneTHRAudiogram.Curve.Count;
			for (int j = 0; j < length; j++)
			{
				AudCommon.TTonePoint point = tToneTHRAudiogram.Curve[j].PublicPoint;
				if (point.Intensity1 != -32767 && point.IsValid())
				{
					result.Curve.Add(point);
				}
			}
			return result;
		}

		/// <summary>
		/// Unlike GetNOAHAudiograms, the number of public slots comes from the static type
		/// TSpeechDLAudiogram, and there is no early return. An empty source simply skips every
		/// loop and returns empty outputs, with every out parameter assigned.
		/// </summary>
		internal static void GetNOAHSpeechDLAudiograms(IList source, out TSpeechDLAudiogram12 publicSpeechDL, out TSpeechDLAudiogram24 extraSpeechDL, out TWrsDataExtension12 wrsPublicExtension, 
			out TWrsDataExtension24 wrsExtraExtension, out TSpeechDLAudiogramStatus speechAudiogramStatus) 
		{
			
			publicSpeechDL = new TSpeechDLAudiogram12();
			wrsPublicExtension = new TWrsDataExtension12();
			speechAudiogramStatus = new TSpeechDLAudiogramStatus();

			int cnt = source.Count;
			int numOfPublics = Constants.NoOfPublics(typeof(TSpeechDLAudiogram));
			
			int numToCopyPublic = Math.Min(cnt, numOfPublics);
			for(int i = 0; i < numToCopyPublic; i ++) 
			{
				// Each element is cast to TSpeechDLAudiogram, so an element of any other type
				// throws InvalidCastException. Public audiogram i and WRS extension i stay at the
				// same index.
				publicSpeechDL[i] = TAudioSession.PublicOf((TSpeechDLAudiogram) source[i]);
				wrsPublicExtension[i] = TAudioSession.ExtensionOf((TSpeechDLAudiogram) source[i]);
			}

			extraSpeechDL = new TSpeechDLAudiogram24();
			wrsExtraExtension = new TWrsDataExtension24();

			int numToCopyExtension = cnt - numOfPublics;
			for(int i = 0; i < numToCopyExtension; i ++) 
			{
				extraSpeechDL[i]= TAudioSession.PublicOf((TSpeechDLAudiogram) source[i + numOfPublics]);
				wrsExtraExtension[i]= TAudioSession.ExtensionOf((TSpeechDLAudiogram) source[i + numOfPublics]);
			}

			// Copy the status of the curve points
			for (int i = 0; i < cnt; i++)
			{
				// Statuses are stored by the audiogram's full position in source, not split into
				// public and extra ranges.
				TSpeechDLAudiogram audiogram = (TSpeechDLAudiogram)source[i];
				for (int j = 0; j < audiogram.Curve.Count; j++)
				{
					speechAudiogramStatus[i][j] = (TSpeechPointStatus)audiogram.Curve[j].Status;
				}
				
			}

		}

		/// <summary>
		/// The curve is taken from the XML audiogram as it stands; only the measurement conditions
		/// are reduced to the public MeasCond type.
		/// </summary>
		private static Aud200.TSpeechDLAudiogram PublicOf(TSpeechDLAudiogram xml)
		{
			return new Aud200.TSpeechDLAudiogram() {Curve = xml.Curve, MeasCond = PublicOf(xml.MeasCond)};
		}

		/// <summary>
		/// Collects the three WRS fields that the public MeasCond lacks. This is the inverse of the
		/// assignments GetXMLSpeechDLAudiograms makes from extensionSource.
		/// </summary>
		private static TWrsDataExtension ExtensionOf(TSpeechDLAudiogram xml)
		{
			return new TWrsDataExtension() {CommonDescr = xml.MeasCond.CommonDescr, Index = xml.MeasCond.Index, SNR = xml.MeasCond.SNR};
		}

		private static BriteMex.Data.Audiogram.Aud200.TMeasCond PublicOf(TWRSMeasCond xml)
		{
			// Copying into the public MeasCond is delegated to Helper.CopyElements, which is given
			// the public type. The WRS-only fields are carried separately by ExtensionOf.
			var target = new BriteMex.Data.Audiogram.Aud200.TMeasCond();
			Helper.CopyElements(target, xml, typeof(BriteMex.Data.Audiogram.Aud200.TMeasCond));
			return target;
		}
    }
}
