/*
 * Extends an older audiogram session with up to 12 unmasked tone threshold curves and converts the
 * session, together with a separate private part, into the newer 200_2 format. ToFormat200_2 first
 * builds the base conversion. It then maps the private Weber, Rinne, speech-type and speech DL
 * data onto the result, tidies the speech curves, and copies the unmasked tone points into the
 * all-ear extension. Finally it fills in missing presentation types. The private helpers compare
 * measurement conditions, tone points and speech curves, and decide which ear a stimulus channel
 * feeds.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;

using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200;
using BriteMex.Data.Audiogram.Aud200_2;

namespace BriteMex.Data.Audiogram.Aurical_Aud100_8
{
	[XmlType(Namespace = "urn:schemas-gnjaltatec-com:aurical_aud100_8"),
	XmlRoot(Namespace = "urn:schemas-gnjaltatec-com:aurical_aud100_8")]
	public class TAudioSession : Audiogram.Aud100.TAudioSession
	{
		/// <summary>
		/// Hides the inherited constant with this format's own XML namespace, matching the XmlType
		/// and XmlRoot attributes above.
		/// </summary>
		public new const string nameSpace = "urn:schemas-gnjaltatec-com:aurical_aud100_8";
		public const int Aurical_ID = 1312721;

		public TAudioSession()
		{
		}

		/// <summary>
		/// Copies the base part from publicPart, then stores the extension's list itself rather
		/// than a copy, so later changes through either object show up in both.
		/// </summary>
		public TAudioSession(Audiogram.Aud100.TAudioSession publicPart, ToneNoMaskTHRAudiogram publicExtension)
		{
			this.Initialize(publicPart);
			this.toneNoMaskTHRAudiogram = publicExtension.ToneTHRAudiograms;
		}

		private TToneTHRAudiogram12 toneNoMaskTHRAudiogram = new TToneTHRAudiogram12();
		[DefaultValue(typeof(TToneTHRAudiogram12), "")]
		public TToneTHRAudiogram12 ToneNoMaskTHRAudiogram
		{
			get { return this.toneNoMaskTHRAudiogram; }
			set { this.toneNoMaskTHRAudiogram = value; }
		}

		/// <summary>
		/// XmlSerializer calls this method to decide whether to write the property, so an empty
		/// unmasked list is left out of the XML.
		/// </summary>
		public bool ShouldSerializeToneNoMaskTHRAudiogram()
		{
			return this.toneNoMaskTHRAudiogram.Count > 0;
		}

		#region ICloneable Members

		/// <summary>
		/// MemberwiseClone makes a shallow copy, so the clone and the original share the same
		/// unmasked curve list.
		/// </summary>
		public override object Clone()
		{
			return MemberwiseClone();
		}

		#endregion

		protected void Initialize(TAudioSession initialObject)
		{
			BriteMex.Data.Common.Helper.CopyElements(this, initialObject, typeof(TAudioSession));
		}

		public static Aud200_2.TAudioSession ToFormat200_2(TAudioSession auricalPublic, TAudioSession_Private auricalPrivate)
		{
			// Goes through the Aud100 base type to reach the Aud200 form that FromFormat200 takes.
			// Everything below only adjusts this converted result.
			Aud200_2.TAudioSession result = Aud200_2.TAudioSession.FromFormat200((Aud200.TAudioSession)(Audiogram.Aud100.TAudioSession)auricalPublic);

			if (auricalPrivate != null)
			{
				// Maps 'C', 'R' and 'L' to the three Weber results; a space or any other character
				// gives NotSpecified.
				switch (auricalPrivate.SimpleWeber)
				{
					case 'C':
						result.SimpleWeber = Aud200_2.WeberResult.BothNoDifference;
						break;
					case 'R':
						result.SimpleWeber = Aud200_2.WeberResult.BothRight;
						break;
					case 'L':
						result.SimpleWeber = Aud200_2.WeberResult.BothLeft;
						break;
					case ' ':
						result.SimpleWeber = Aud200_2.WeberResult.NotSpecified;
						break;
					default:
						result.SimpleWeber = Aud200_2.WeberResult.NotSpecified;
						break;
				}
				// '-' maps to BC and '+' to AC; any other character, including a space, leaves the
				// left Rinne result NotSpecified. The right ear below uses the same mapping.
				switch (auricalPrivate.RinneLeft)
				{
					case ' ':
						result.Rinne.Left = Aud200_2.RinneResult.NotSpecified;
						break;
					case '-':
						result.Rinne.Left = Aud200_2.RinneResult.BC;
						break;
					case '+':
						result.Rinne.Left = Aud200_2.RinneResult.AC;
						break;
					default:
						result.Rinne.Left = Aud200_2.RinneResult.NotSpecified;
						break;
				}
				switch (auricalPrivate.RinneRight)
				{
					case ' ':
						result.Rinne.Right = Aud200_2.RinneResult.NotSpecified;
						break;
					case '-':
						result.Rinne.Right = Aud200_2.RinneResult.BC;
						break;
					case '+':
						result.Rinne.Right = Aud200_2.RinneResult.AC;
						break;
					default:
						result.Rinne.Right = Aud200_2.RinneResult.NotSpecified;
						break;
				}
			}

			// clear empty speech curves
			int i;
			// Each loop reads the current count and passes the last curve to ClearEmptyCurve,
			// repeating while that reports a cleared curve. An empty list stops at once.
			do { i = result.SpeechSRTAudiogram.Count; } while (i > 0 && ClearEmptyCurve(result.SpeechSRTAudiogram[i - 1]));
			do { i = result.SpeechMCLAudiogram.Count; } while (i > 0 && ClearEmptyCurve(result.SpeechMCLAudiogram[i - 1]));
			do { i = result.SpeechUCLAudiogram.Count; } while (i > 0 && ClearEmptyCurve(result.SpeechUCLAudiogram[i - 1]));
			do { i = result.SpeechDLAudiogram.Count; } while (i > 0 && ClearEmptyCurve(result.SpeechDLAudiogram[i - 1]));

			for (int speechIndex = 0; speechIndex < result.SpeechSRTAudiogram.Count; ++speechIndex)
			{
				// Every SRT curve gets a default transducer before its ear is tested.
				// IsStimulusLeft and IsStimulusRight ignore a channel whose TransType is still
				// NotSpecified.
				TMeasCond measCond = result.SpeechSRTAudiogram[speechIndex].MeasCond;
				EnsureTransducer(measCond);
				if (auricalPrivate != null)
				{
					// A curve whose stimulus feeds neither a left nor a right output keeps its
					// speech threshold type unchanged.
					if (IsStimulusLeft(measCond))
						measCond.SpeechThresType = auricalPrivate.SpeechTypeLeft;
					else if (IsStimulusRight(measCond))
						measCond.SpeechThresType = auricalPrivate.SpeechTypeRight;
				}
			}
			for (int speechIndex = 0; speechIndex < result.SpeechMCLAudiogram.Count; ++speechIndex)
				EnsureTransducer(result.SpeechMCLAudiogram[speechIndex].MeasCond);
			for (int speechIndex = 0; speechIndex < result.SpeechUCLAudiogram.Count; ++speechIndex)
				EnsureTransducer(result.SpeechUCLAudiogram[speechIndex].MeasCond);

			for (int speechIndex = 0; speechIndex < result.SpeechDLAudiogram.Count; ++speechIndex)
				EnsureTransducer(result.SpeechDLAudiogram[speechIndex].MeasCond);
			if (auricalPrivate != null)
			{
					// hack for speech DL SNR
				int count;
				// The loop re-reads the result's speech DL count on every pass, and that count
				// limits the duplicate search below.
				for (int index = 0; index < auricalPrivate.SpeechDLAudiograms.count && (count=result.SpeechDLAudiogram.Count)<=result.SpeechDLAudiogram.Capacity; ++index)
				{
					TSpeechDLAudiogram curve = auricalPrivate.SpeechDLAudiograms[index];

					// A private curve is skipped when it is null, fails IsValid, or equals an
					// existing result curve under CurvesAreEqual.
					if (curve != null && curve.IsValid())
					{
						bool alreadyThere = false;

						for (int index2 = 0; index2 < count && !alreadyThere; ++index2)
							if (CurvesAreEqual(curve, result.SpeechDLAudiogram[index2]))
								alreadyThere = true;

						if (!alreadyThere)
						{
							result.SpeechDLAudiogram[index] = curve;
							// Intensity2 holds the SNR in tenths, so a value of 55 gives an SNR of
							// 5 after integer division. Intensity2 is then overwritten with the
							// same value the condition skips on, so the point is not converted
							// twice.
							if (auricalPrivate.SNR[index] && curve.Curve[0].Intensity2 != -32767)
							{
								short decimal1 = 10;
								result.WRS_SRSDataExtension[index].SNR = (short)(curve.Curve[0].Intensity2 / decimal1);
								curve.Curve[0].Intensity2 = -32767;
							}
						}
					}
				}
			}			

			#region ear==all stuff
			// "fix" ear==all audiograms
			{
				// Every all-ear curve is walked. The matching entry is then looked
				// up by measurement condition, so its index in the unmasked list can differ from
				// thrIndex.
				int minCount = result.ToneTHRAudiogramAll.Count;
				for (int thrIndex = 0; thrIndex < minCount; ++thrIndex)
				{
					TToneTHRAudiogram allThr = result.ToneTHRAudiogramAll[thrIndex];
					int toneNoMaskIndex = FindMatch(allThr, auricalPublic.toneNoMaskTHRAudiogram);

					if (toneNoMaskIndex >= 0)
					{
						Audiogram.Aud100.TToneTHRAudiogram toneNoMask = auricalPublic.toneNoMaskTHRAudiogram[toneNoMaskIndex];
						// The extension list is created only when the first all-ear curve finds an
						// unmasked match. Its entries are then taken at thrIndex, the same
						// position as the all-ear curve.
						if (result.ToneTHRAudiogramExtension == null)
							result.ToneTHRAudiogramExtension = new TToneTHRAudiogramExtension27();
						TToneTHRAudiogramExtension extensionAll = result.ToneTHRAudiogramExtension[thrIndex];

						int count = allThr.Curve.Count;
						for (int pointIndex = 0; pointIndex < count; ++pointIndex)
						{
							// Points are paired by frequency only. The secondary point is written
							// at the all-ear point's own position, not at the matched position in
							// the unmasked curve.
							int matchingPoint = FindMatch(allThr.Curve[pointIndex], toneNoMask.Curve);

							if (matchingPoint >= 0)
							{
								TTonePoint point           = toneNoMask.Curve[matchingPoint];
								TToneSecondaryPoint extPoint = extensionAll.SecondaryCurve[pointIndex];

								extPoint.Status = point.Status;
								// The unmasked curve's first intensity becomes the secondary
								// intensity, and its second intensity becomes the masking
								// threshold.
								extPoint.Intensity = point.Intensity1;
								extPoint.MaskingThreshold = point.Intensity2;
							}
						}
						extensionAll.MeasCondExtension.TransTypeExtended1 = allThr.MeasCond.TransType1;
						extensionAll.MeasCondExtension.TransTypeExtended2 = allThr.MeasCond.TransType2;
					}
				}
			}
			#endregion

			// Applies the same default presentation type to every tone and speech list in the
			// result, including the Extra lists.
			FixPresentType(result.ToneTHRAudiogram);
			FixPresentType(result.ExtraToneThrAudiogram);
			FixPresentType(result.ToneMCLAudiogram);
			FixPresentType(result.ExtraToneMclAudiogram);
			FixPresentType(result.ToneUCLAudiogram);
			FixPresentType(result.ExtraToneUclAudiogram);
			FixPresentType(result.ABLBAudiogram);
			FixPresentType(result.StengerAudiogram);
			FixPresentType(result.SiSiAudiogram);
			FixPresentType(result.DLIAudiogram);
			FixPresentType(result.DLFAudiogram);
			FixPresentType(result.DecayAudiogram);
			FixPresentType(result.SpeechDLAudiogram);
			FixPresentType(result.ExtraSpeechDLAudiogram);
			FixPresentType(result.SpeechSRTAudiogram);
			FixPresentType(result.ExtraSpeechSrtAudiogram);
			FixPresentType(result.SpeechMCLAudiogram);
			FixPresentType(result.SpeechUCLAudiogram);

			return result;
		}

		/// <summary>
		/// Returns the index of the first unmasked curve whose measurement condition passes Match,
		/// or -1 when none does.
		/// </summary>
		private static int FindMatch(TToneTHRAudiogram refAudiogram, TToneTHRAudiogram12 collection)
		{
			int count = collection.Count;

			for (int index = 0; index < count; ++index)
			{
				if (Match(refAudiogram.MeasCond, collection[index].MeasCond))
					return index;
			}

			return -1;
		}

		/// <summary>
		/// Requires equal channel 1 output and signal type. The condition is compared only when the
		/// reference's condition is not Normal, so a Normal reference matches any condition.
		/// </summary>
		private static bool Match(TMeasCond refMeasCond, BriteMex.Data.Audiogram.Aud100.TMeasCond measCond)
		{
			if (refMeasCond.SignalOutput1 != measCond.SignalOutput1)
				return false;

			if (refMeasCond.SignalType1 != measCond.SignalType1)
				return false;

			if (refMeasCond.Condition1 != THICondition.THCondition_Normal && refMeasCond.Condition1 != measCond.Condition1)
				return false;

			return true;
		}

		/// <summary>
		/// Returns the first point with the same Freq1, or -1. For example, a 1000 reference point
		/// matches the first 1000 entry, even if later entries share that frequency.
		/// </summary>
		private static int FindMatch(TTonePoint refpoint, TTonePoint24 collection)
		{
			int count = collection.Count;

			for (int index = 0; index < count; ++index)
			{
				if (refpoint.Freq1 == collection[index].Freq1)
					return index;
			}

			return -1;
		}

		/// <summary>
		/// Each item is read through the non-generic IList view and treated as an IAudiogram. A
		/// channel whose PresentType is None becomes Continuous, and other values are kept.
		/// </summary>
		private static void FixPresentType(ListHelperBase audiograms)
		{
			int count = audiograms.Count;

			for (int index = 0; index < count; ++index)
			{
				IAudiogram audiogram = ((IList)audiograms)[index] as IAudiogram;

				if (audiogram.MeasCond.PresentType1 == TPresentType.PresentType_None)
					audiogram.MeasCond.PresentType1 = TPresentType.PresentType_Continuous;
				if (audiogram.MeasCond.PresentType2 == TPresentType.PresentType_None)
					audiogram.MeasCond.PresentType2 = TPresentType.PresentType_Continuous;
			}
		}

		/// <summary>
		/// A curve counts as empty only when both channels have an Unspecified output and an
		/// Undefined signal type. Its condition is then replaced with a fresh TMeasCond and true is
		/// returned.
		/// </summary>
		private static bool ClearEmptyCurve(IAudiogram audiogram)
		{
			// fix empty curve problem

			if (audiogram.MeasCond.SignalOutput1 == TSignalOutput.Unspecified && audiogram.MeasCond.SignalOutput2 == TSignalOutput.Unspecified &&
				audiogram.MeasCond.SignalType1 == TSignalType.SignalType_Undefined && audiogram.MeasCond.SignalType2 == TSignalType.SignalType_Undefined)
			{
				audiogram.MeasCond = new TMeasCond();
				return true;
			}
			else
				return false;
		}
	
		/// <summary>
		/// A channel with any output other than NoOutput, including Unspecified, and no transducer
		/// gets Headphones. Channels set to NoOutput keep NotSpecified.
		/// </summary>
		private static void EnsureTransducer(TMeasCond measCond)
		{
			if (measCond.TransType1 == TTransType.NotSpecified && measCond.SignalOutput1 != TSignalOutput.NoOutput)
			{
				measCond.TransType1 = TTransType.Headphones;
			}
			if (measCond.TransType2 == TTransType.NotSpecified && measCond.SignalOutput2 != TSignalOutput.NoOutput)
			{
				measCond.TransType2 = TTransType.Headphones;
			}
		}

		#region Stimulus

		/// <summary>
		/// Channel 1 is a stimulus only if it has an output, a transducer, and a signal type
		/// accepted by IsStimulusSignal.
		/// </summary>
		private static bool IsChannel1StimulusSignal(TMeasCond meascond)
		{
			if (meascond.SignalOutput1 != TSignalOutput.NoOutput && meascond.TransType1 != TTransType.NotSpecified)
				if (IsStimulusSignal(meascond.SignalType1))
					return true;
			return false;
		}

		/// <summary>
		/// Besides the named types, the raw values 1024 to 1026 and Null are accepted. Every other
		/// signal type returns false.
		/// </summary>
		private static bool IsStimulusSignal(TSignalType signalType)
		{
			if (signalType == TSignalType.CarouselSpeech)
				return true;
			if (signalType == TSignalType.ContralateralSpeech)
				return true;
			if (signalType == TSignalType.Pure)
				return true;
			if (signalType == TSignalType.Warble)
				return true;
			if (signalType == TSignalType.Narrow_Band)
				return true;
			if (signalType == TSignalType.White)
				return true;
			if (signalType == TSignalType.Select)
				return true;
			if ((int) signalType == 1024)
				return true;
			if ((int) signalType == 1025)
				return true;
			if ((int) signalType == 1026)
				return true;
			if (signalType == TSignalType.Null)
				return true;
			return false;
		}
	
		private static bool IsChannel2StimulusSignal(TMeasCond meascond)
		{
			if (meascond.SignalOutput2 != TSignalOutput.NoOutput && meascond.TransType2 != TTransType.NotSpecified)
				if (IsStimulusSignal(meascond.SignalType2))
					return true;
			return false;
		}

		/// <summary>
		/// Channel 2 decides only when channel 1 is not a stimulus and channel 2 is. For example,
		/// if channel 1 has NoOutput and channel 2 sends Pure to LeftIPSI, the result is true. In
		/// every other case channel 1's output decides.
		/// </summary>
		private static bool IsStimulusLeft(TMeasCond meascond)
		{
			if (!IsChannel1StimulusSignal(meascond) && IsChannel2StimulusSignal(meascond))
				return IsLeft(meascond.SignalOutput2);
			else
				return IsLeft(meascond.SignalOutput1);
		}

		private static bool IsStimulusRight(TMeasCond meascond)
		{
			if (!IsChannel1StimulusSignal(meascond) && IsChannel2StimulusSignal(meascond))
				return IsRight(meascond.SignalOutput2);
			else
				return IsRight(meascond.SignalOutput1);
		}

		/// <summary>
		/// All four left outputs count: plain, IPSI, CONTRA and FREE_FIELD. IsRight below checks
		/// the matching right outputs.
		/// </summary>
		private static bool IsLeft(TSignalOutput signalOutput)
		{
			if (signalOutput == TSignalOutput.Left || signalOutput == TSignalOutput.LeftIPSI ||
					signalOutput ==  TSignalOutput.LeftCONTRA || signalOutput == TSignalOutput.LeftFREE_FIELD)
				return true;
			else
				return false;
		}

		private static bool IsRight(TSignalOutput signalOutput)
		{
			if (signalOutput == TSignalOutput.Right || signalOutput == TSignalOutput.RightIPSI ||
					signalOutput ==  TSignalOutput.RightCONTRA || signalOutput == TSignalOutput.RightFREE_FIELD)
				return true;
			else
				return false;
		}

		#endregion

		/// <summary>
		/// Compares only the point count and the first point's two intensities and score. Two
		/// curves that differ only after their first point are treated as equal, and two empty
		/// curves are always equal.
		/// </summary>
		private static bool CurvesAreEqual(TSpeechDLAudiogram curve1, TSpeechDLAudiogram curve2)
		{
			if (curve1.Curve.Count != curve2.Curve.Count)
				return false;
			if (curve1.Curve.Count == 0)
				return true;
			if (curve1.Curve[0].Intensity1 != curve2.Curve[0].Intensity1)
				return false;
			if (curve1.Curve[0].Intensity2 != curve2.Curve[0].Intensity2)
				return false;
			if (curve1.Curve[0].ScorePct != curve2.Curve[0].ScorePct)
				return false;

			return true;
		}
	}

	/// <summary>
	/// Reports a size of 12 to the ArrayOf base, which is the list type used for the unmasked tone
	/// curves.
	/// </summary>
	public class TToneTHRAudiogram12 : ArrayOf<Audiogram.Aud100.TToneTHRAudiogram>
	{
		protected override int GetSize() { return 12; }
	}

	/// <summary>
	/// Holds an unmasked curve list on its own, which the two-argument session constructor takes
	/// over as its extension.
	/// </summary>
	public class ToneNoMaskTHRAudiogram
	{
		private TToneTHRAudiogram12 toneNoMaskTHRAudiogram = new TToneTHRAudiogram12();

		[DefaultValue(typeof(TToneTHRAudiogram12), "")]
		public TToneTHRAudiogram12 ToneTHRAudiograms
		{
			get { return this.toneNoMaskTHRAudiogram; }
			set { this.toneNoMaskTHRAudiogram = value; }
		}
	}
}
