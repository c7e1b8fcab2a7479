/*
 * Turns stored audiometry measurements into the short strings that fill print-layout keys: speech
 * scores and signal-to-noise values, pure-tone averages, SISI, DLI, Weber, Rinne and Stenger
 * results, masking levels, notes and table-cell images or colours. Speech getters share one lookup
 * that picks the Nth matching measurement and one point-status check that can replace a number
 * with a status code. Numeric getters treat -32767 as an absent value and return an empty string
 * for it. GetMeasurementData rebuilds the shared measurement repository from the current actions
 * before any of these getters read from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NorsaVel.NoahDataTypeCodes;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_9;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;
using SpeechMeasurementType = BriteMex.Data.Audiogram.AudCommon.SpeechMeasurementType;
using TPointStatus = BriteMex.Data.Audiogram.AudCommon.TPointStatus;
using TSignalOutput = BriteMex.Data.Audiogram.AudCommon.TSignalOutput;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
	internal partial class KeyValueProvider : IViewOptionEx, IKeyValueProvider
	{
		#region Private functions

		/// <summary>
		/// Picks the middle-cell image from the ambient noise status of the first curve point.
		/// Default, Masking, unlisted statuses and a null measurement all fall back to the white
		/// cell.
		/// </summary>
		private static string GetPathToColoredMid1GifFromAmbientNoiseStatus(ISpeechMeasurement sm)
		{
			if (sm != null)
			{
				switch (
					ToneShape.ConvertAmbientNoiseStatus(sm.Curve[0].AmbientNoiseStatus.Status))
				{
					case ToneShape.PointStatus.Default:
						return "../misc/table_whitecellmid1.gif";
					case ToneShape.PointStatus.OK:
						return "../misc/table_AnaOkCellMid1.gif";
					case ToneShape.PointStatus.Uncertain:
						return "../misc/table_AnaUncertainCellMid1.gif";
					case ToneShape.PointStatus.TooHigh:
						return "../misc/table_AnaToHighCellMid1.gif";
					case ToneShape.PointStatus.Masking:
						return "../misc/table_whitecellmid1.gif";
					default:
						return "../misc/table_whitecellmid1.gif";
				}
			}
			else
			{
				return "../misc/table_whitecellmid1.gif";
			}
		}

		/// <summary>
		/// Corner-cell counterpart of the middle-cell picker above, with the same status mapping
		/// and the same white fallback.
		/// </summary>
		private static string GetPathToColoredCorner1GifFromAmbientNoiseStatus(ISpeechMeasurement sm)
		{
			if (sm != null)
			{
				switch (
					ToneShape.ConvertAmbientNoiseStatus(sm.Curve[0].AmbientNoiseStatus.Status))
				{
					case ToneShape.PointStatus.Default:
						return "../misc/table_whitecellcorner1.gif";
					case ToneShape.PointStatus.OK:
						return "../misc/table_AnaOkCellCorner1.gif";
					case ToneShape.PointStatus.Uncertain:
						return "../misc/table_AnaUncertainCellCorner1.gif";
					case ToneShape.PointStatus.TooHigh:
						return "../misc/table_AnaToHighCellCorner1.gif";
					case ToneShape.PointStatus.Masking:
						return "../misc/table_whitecellcorner1.gif";
					default:
						return "../misc/table_whitecellcorner1.gif";
				}
			}
			else
			{
				return "../misc/table_whitecellcorner1.gif";
			}
		}
		/// <summary>
		/// The filters run in order, so curveIndex counts only among measurements that match
		/// aiding, type and side and have points. For example, index 1 takes the second such match.
		/// An index that is out of range gives an empty string.
		/// </summary>
		public string GetSpeechScore(AidedCondition aidedCondition,
            SpeechMeasurementType speechMeasurementType, EarStates side,
            int curveIndex, IAudioMeasurement audioMeasurement)
        {
            string result = string.Empty;

            ISpeechMeasurement foundSm = audioMeasurement.Speech.SpeechMeasurements
                .Where(m => m.Aiding == aidedCondition &&
                            m.Type == speechMeasurementType &&
                            m.Side == side &&
                            m.Curve.Count > 0)
                .Where((m, index) => index == curveIndex)
                .FirstOrDefault();


            if (foundSm != null)
            {
                // The score shown is always the one from the curve's highest-scoring point, not
                // from any single chosen point.
                ISpeechPoint sp = foundSm.Curve.HighestScorePoint;

                if (sp != null)
                {
                    // A retry, different-sign or not-testable status replaces the number with its
                    // code and ends the method early.
                    if (UsePointStatus(sp.Status, ref result))
                    {
                        return result;
                    }

                    // ConvertScore returns null for the absent value, which leaves the result
                    // empty.
                    if (ConvertScore(sp.Score).HasValue)
                    {
                        result = ConvertScore(sp.Score).Value.ToString();
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Converts the first point's ambient noise status to a hex colour, and falls back to white
        /// when there is no measurement.
        /// </summary>
        private static string GetColorFromAmbientNoiseStatus(ISpeechMeasurement sm)
		{
			if (sm != null)
			{
				return ColorConverter.HexColorConverter(ToneShape
					.GetMediaColorFromStatus(
					ToneShape.ConvertAmbientNoiseStatus(sm.Curve[0].AmbientNoiseStatus.Status),
					true, false));
			}
			return "#FFFFFF";
		}

		/// <summary>
		/// Uses the same lookup and status check as GetSpeechScore. When a score exists, the text
		/// comes from whole-sentence counting instead of the point score.
		/// </summary>
		public string GetSpeechAllCorrectScore(AidedCondition aidedCondition,
            SpeechMeasurementType speechMeasurementType, EarStates side,
            int curveIndex, IAudioMeasurement audioMeasurement)
        {
            string result = string.Empty;

            ISpeechMeasurement foundSm = audioMeasurement.Speech.SpeechMeasurements
                .Where(m => m.Aiding == aidedCondition &&
                            m.Type == speechMeasurementType &&
                            m.Side == side &&
                            m.Curve.Count > 0)
                .Where((m, index) => index == curveIndex)
                .FirstOrDefault();


            if (foundSm != null)
            {
                ISpeechPoint sp = foundSm.Curve.HighestScorePoint;                

                if (sp != null)
                {
                    if (UsePointStatus(sp.Status, ref result))
                    {
                        return result;
                    }

                    if (ConvertScore(sp.Score).HasValue)
                    {
                        result = CalculateAllCorrectScore(foundSm);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Percentage of presented sentences in which every item was scored, read only from the
        /// first curve point's sentence list. For example, 7 fully correct out of 10 presented
        /// gives "70".
        /// </summary>
        public static string CalculateAllCorrectScore(ISpeechMeasurement measurement)
        {
            string result = string.Empty;
            double nOfCorrectLines = 0;
            double nOfpresentedLines = 0;
            measurement.Curve[0].InternalSpeechSentenceList.SentenceDataList.ToList().ForEach(
                (a) => 
                {
                    if (a.HasBeenPresented)
                    {
                        // A sentence counts as fully correct only when it has items and all of
                        // them were scored. Sentences that were not presented count toward neither
                        // total.
                        if (a.TotalCount > 0 && a.ScoreCount > 0 && a.TotalCount == a.ScoreCount)
                        {
                            nOfCorrectLines += 1;
                        }
                        nOfpresentedLines += 1;
                    }
                });

            // When no sentence is fully correct, the result is empty rather than "0".
            if (nOfCorrectLines > 0 && nOfpresentedLines > 0)
            {
                result = string.Format("{0}", Math.Round((double)(nOfCorrectLines / nOfpresentedLines) * 100).ToString());
            }
            else
            {
                result = string.Empty;
            }
            return result;
        }

        /// <summary>
        /// Always passes Masking, so NOTTESTABLE points report "NR" through this overload.
        /// </summary>
        private bool UsePointStatus(TPointStatus status, ref string res)
        {
            return UsePointStatus(SpeechResult.Masking, status, ref res);
        }

        private static
            bool UsePointStatus(SpeechResult speechResult, TPointStatus status,
                                ref string res)
        {
            // res is cleared first, so callers get an empty string whenever no status code
            // applies.
            bool returnBool = false;
            res = string.Empty;

            switch (status)
            {
                case TPointStatus.RETRYMEAS:
                    res = "CNT";
                    returnBool = true;
                    break;

                case TPointStatus.DIFFSIGN:
                    res = "DNT";
                    returnBool = true;
                    break;

                case TPointStatus.NOTTESTABLE:
                    // Only the Masking result turns a not-testable point into "NR". Any other
                    // result leaves the text empty and lets the caller go on.
                    returnBool = speechResult.Equals(SpeechResult.Masking);
                    res = returnBool ? "NR" : string.Empty;
                    break;
            }

            return returnBool;
        }

        /// <summary>
        /// Signal-to-noise text for the Nth matching speech measurement. The point-status check
        /// comes first, and the SNR is shown only when SNR mode is not Off.
        /// </summary>
        public string GetSpeechSn(AidedCondition aidedCondition,
            SpeechMeasurementType speechMeasurementType, EarStates side,
            int curveIndex, IAudioMeasurement audioMeasurement)
        {
            string res = string.Empty;

            ISpeechMeasurement foundSm = audioMeasurement.Speech.SpeechMeasurements
                .Where(m => m.Aiding == aidedCondition &&
                            m.Type == speechMeasurementType &&
                            m.Side == side &&
                            m.Curve.Count > 0)
                .Where((m, index) => index == curveIndex)
                .FirstOrDefault();


            if (foundSm != null)
			{
				ISpeechPoint sp = foundSm.Curve.HighestScorePoint;

				if (sp != null)
				{
					if (UsePointStatus(sp.Status, ref res))
					{
						return res;
					}
				}

				if (foundSm.MeasCond.SpeechMeasurementSnrMode != SnrMode.Off)
				{
					// ToString on a null short? gives an empty string, so an absent SNR prints
					// nothing.
					res = ConvertSNR(foundSm.MeasCond.SpeechMeasurementSNRinDB).ToString();
				}
			}

			return res;
		}

		/// <summary>
		/// Builds the transducer notes as an AC part followed by a BC part, each taken from the
		/// tone audiograms that have points.
		/// </summary>
		private string NotesMeasCondString(
			IAudioMeasurement audioMeasurement)
		{
			if (audioMeasurement == null)
			{
				return string.Empty;
			}

			// NotesAc
			var notesAc = string.Empty;

			foreach (IToneAudiogram toneAdiogram in audioMeasurement.Tone.AudiogramList)
			{
				bool hasMasking = HasMasking(toneAdiogram);
				// Skips audiograms that are not air, free-field or DigitalInputInS3. Once a note
				// is set, it also skips later unmasked ones, so the first match wins unless a
				// later audiogram has masking and overwrites it.
				if (toneAdiogram.Curve.Count <= 0
				    || (
					    !(toneAdiogram.MeasCond.SignalOutput1.IsAir()
					      || MeasCondHelper.IsFreeField(toneAdiogram.MeasCond.SignalOutput1)
					      || toneAdiogram.MeasCond.SignalOutput1 == TSignalOutput.DigitalInputInS3
					      ))
				    || !(string.IsNullOrEmpty(notesAc) || hasMasking)) continue;
				notesAc =
					TransducerTypeString(
						ResourceProvider.ACShort, toneAdiogram.MeasCond, hasMasking);
				// Removes a leading ", " from the AC part only. The BC part keeps any separator it
				// carries when the two are joined.
				if (notesAc != string.Empty && notesAc.Substring(0, 2) == ", ")
				{
					notesAc = notesAc.Remove(0, 2);
				}
			}

			// NotesBc
			var notesBc = string.Empty;

			foreach (IToneAudiogram toneAudiogram in audioMeasurement.Tone.AudiogramList)
			{
				bool hasMasking = HasMasking(toneAudiogram);
				// Same selection rule as the AC loop, restricted to bone outputs and BoneInS3.
				if (toneAudiogram.Curve.Count <= 0
				    || (!(toneAudiogram.MeasCond.SignalOutput1.IsBone()
				          || toneAudiogram.MeasCond.SignalOutput1 == TSignalOutput.BoneInS3))
				    || !(string.IsNullOrEmpty(notesBc) || hasMasking)) continue;
				notesBc =
					TransducerTypeString(
						ResourceProvider.BCShort, toneAudiogram.MeasCond, hasMasking);
			}

			return notesAc + notesBc;
		}

		/// <summary>
		/// An unset test date (DateTime.MinValue) falls back to the current time. Both forms use
		/// the current culture's short date and time.
		/// </summary>
		private static string GetCurvesDate(IAudioMeasurement audiogramData)
		{
			if (audiogramData.AudiometricProperty.DateTestPerformed == DateTime.MinValue)
			{
				return string.Format("{0} {1}", DateTime.Now.ToShortDateString(),
					DateTime.Now.ToShortTimeString());
			}
			else
			{
				return string.Format("{0} {1}",
					audiogramData.AudiometricProperty.DateTestPerformed.ToShortDateString(),
					audiogramData.AudiometricProperty.DateTestPerformed.ToShortTimeString());
			}
		}

		/// <summary>
		/// Lists the frequencies that have a non-zero multiplier, with keys of 1000 or more written
		/// in k. For example, 500, 1500 and 4000 give "500, 1.5k, 4k". A fifth frequency ends the
		/// list with "..." appended, as in "500, 1k, 2k, 4k...".
		/// </summary>
		private static string GetPTA_freqs(IEnumerable<KeyValuePair<int, IReadOnlyValue<int>>> ptaFrequencyMultipliers)
		{
			var result = string.Empty;

			var n = 0;
			foreach (KeyValuePair<int, IReadOnlyValue<int>> freq in ptaFrequencyMultipliers)
			{
				if (freq.Value.Value == 0) continue;
				if (n == 4)
				{
					result += "...";
					return result;
				}
				if (freq.Key >= 1000)
				{
					// Replaces the decimal comma that comma-decimal cultures produce, so 1500
					// always prints as "1.5k".
					result += Convert.ToString(freq.Key / 1000.0).Replace(",", ".") + "k";
				}
				else
				{
					result += freq.Key.ToString();
				}
				// Only the first three items get a separator, so four or more items leave no
				// trailing ", ".
				if (n < 3)
				{
					result += ", ";
				}
				n++;
			}

			// With fewer than four items, the last item still has its ", " and it is cut off here.
			if (result != string.Empty && n<4)
                result = result.Remove(result.Length - 2);

			return result;
		}

		/// <summary>
		/// SII value from the audiogram matching the two outputs. The absent value and a missing
		/// audiogram both give an empty string.
		/// </summary>
		private string GetPtaSII(TSignalOutput signalOutputSII,
			TSignalOutput signalOutputIP,
			IAudioMeasurement audioMeasurement)
		{
			string result = string.Empty;
			int? pta = default(int?);

			IToneAudiogram toneAudiogram = GetToneAudiogram(audioMeasurement,
				signalOutputSII, signalOutputIP);

			if (toneAudiogram != null)
			{
				pta = SiiCalculation.Calculate(toneAudiogram);
			}

			if (pta.HasValue && (pta.Value != -32767))
			{
				result = pta.ToString();
			}

			return result;
		}

		private string GetPtaAC(TSignalOutput signalOutputAC,
			TSignalOutput signalOutputIP,
			IAudioMeasurement audioMeasurement)
		{
			string result = string.Empty;

			IToneAudiogram toneAudiogram = GetToneAudiogram(audioMeasurement,
				signalOutputAC, signalOutputIP);

			// Without general view options there are no average settings, so the result stays
			// empty.
			if (toneAudiogram != null && _generalViewOptions != null)
			{
				int? pta = PtaCalculation.Calculate(toneAudiogram,
					_generalViewOptions.ToneAverageCalculationValues1AC,
					_generalViewOptions.ToneAverageCalculationValues2AC).GetPrettyPta();

				if (pta.HasValue)
				{
					return pta.Value.ToString();
				}
			}
			return result;
		}

		/// <summary>
		/// Bone counterpart of GetPtaAC. It looks up the audiogram by a single output and uses the
		/// BC average settings.
		/// </summary>
		private string GetPtaBC(TSignalOutput signalOutputBC,
			IAudioMeasurement audioMeasurement)
		{
			string result = string.Empty;

			IToneAudiogram toneAudiogram = GetToneAudiogram(audioMeasurement,
				signalOutputBC);

			if (toneAudiogram != null && _generalViewOptions != null)
			{
				int? pta = PtaCalculation.Calculate(toneAudiogram,
					_generalViewOptions.ToneAverageCalculationValues1BC,
					_generalViewOptions.ToneAverageCalculationValues2BC).GetPrettyPta();

				if (pta.HasValue)
				{
					return pta.Value.ToString();
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the masking level at the frequency from the first aided audiogram with points
		/// whose output is MaskingInS3 or the generic Masking.
		/// </summary>
		private string GetFFRHI(IAudioMeasurement audioMeasurement, int frequency)
		{
			foreach (IToneAudiogram toneAudiogram in audioMeasurement.Tone.AudiogramList)
			{
				if (!toneAudiogram.MeasCond.IsAided() || toneAudiogram.Curve.Count <= 0) continue;
				if (toneAudiogram.MeasCond.SignalOutput1 == TSignalOutput.MaskingInS3 ||
				    toneAudiogram.MeasCond.SignalOutput1 == TSignalOutput.Masking)
				{
					return GetMaskingLevel(toneAudiogram.Curve, frequency);
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Same as GetFFRHI except that it accepts MaskingInS2 instead of MaskingInS3. The generic
		/// Masking output matches in both.
		/// </summary>
		private string GetFFLHI(IAudioMeasurement audioMeasurement, int frequency)
		{
			foreach (IToneAudiogram toneAudiogram in audioMeasurement.Tone.AudiogramList)
			{
				if (!toneAudiogram.MeasCond.IsAided() || toneAudiogram.Curve.Count <= 0) continue;
				if (toneAudiogram.MeasCond.SignalOutput1 == TSignalOutput.MaskingInS2 ||
				    toneAudiogram.MeasCond.SignalOutput1 == TSignalOutput.Masking)
				{
					return GetMaskingLevel(toneAudiogram.Curve, frequency);
				}
			}
			return string.Empty;
		}

		private string GetCptAma(TSignalOutput signalOutputAC,
			TSignalOutput signalOutputIP,
			IAudioMeasurement audioMeasurement)
		{
			string result = string.Empty;

			IToneAudiogram toneAudiogram = GetToneAudiogram(audioMeasurement,
				signalOutputAC, signalOutputIP);

			if (toneAudiogram != null)
			{
				double psd = CptAmaCalculation.Calculate(toneAudiogram);
				// The absent value gives an empty string. Otherwise the value is divided by 10 and
				// shown with one decimal, so 253 becomes "25.3".
				if (psd != -32767)
				{
					return string.Format("{0:N1}", psd / 10);
				}
			}
			return result;
		}

		/// <summary>
		/// Masking shows as a value on the channel opposite the stimulus: Intensity2 for a left-ear
		/// stimulus and Intensity1 for a right-ear one. Any single non-absent point is enough.
		/// Other stimulus channels always give false.
		/// </summary>
		private bool HasMasking(IToneAudiogram toneAudiogram)
		{
			Channel stimulusChannel =
				toneAudiogram.MeasCond.GetStimulusChannel();
			for (int i = 0; i < toneAudiogram.Curve.Count; i++)
			{
				if (stimulusChannel == Channel.LeftEar &&
					toneAudiogram.Curve[i].Intensity2 != -32767)
				{
					return true;
				}
				if (stimulusChannel == Channel.RightEar &&
					toneAudiogram.Curve[i].Intensity1 != -32767)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Reads the Weber result only at curve key 500. Without that key the result is empty.
		/// </summary>
		public string getWeber(IAudioMeasurement measData)
		{
			return measData.WeberAudiogram.Curve.ContainsKey(500)
					   ? getWeberResult(measData.WeberAudiogram.Curve[500].Result)
					   : string.Empty;
		}

		public string getWeberResult(WeberResult? weber)
		{
			switch (weber)
			{
				case WeberResult.NoResponseSet:
					return string.Empty;

				case WeberResult.Unmeasurable:
					return StringResource.Unmeasurable;

				case WeberResult.LeftEars:
					return StringResource.EarL;

				case WeberResult.RightEars:
					return StringResource.EarR;

				case WeberResult.Center:
					return StringResource.Center;

				default:
					return string.Empty;
			}
		}


		/// <summary>
		/// Divides the stored score by 100 and rounds half to even. For example, 8550 gives 86 and
		/// 8450 gives 84. In Misses presentation the value is reversed, so 86 becomes 14.
		/// </summary>
		private double? ConvertScore(short value)
		{
			if (value == -32767)
			{
				return null;
			}
			var result = Convert.ToDouble(value);
			result = Math.Round((result / 100));

			if (_speechViewOptions != null && _speechViewOptions.ScorePresentation ==
			    ScorePresentation.Misses)
			{
				result = 100 - result;
			}

			return result;
		}

		private static short? ConvertIntensity(short value)
		{
			// Absent values become null. Others are divided by DB10, with integer division on the
			// short.
			return value == -32767 ? (short?)null : (short?)(value / DB10);
		}

		private static short? ConvertSNR(short value)
		{
			return value == -32767 ? (short?)null : (short?)value;
		}


		/// <summary>
		/// Rinne results show as "+" or "-". No response and unlisted values give an empty string.
		/// </summary>
		private static string ConvertRinne(RinneResult result)
		{
			switch (result)
			{
				case RinneResult.NoResponseSet:
					return string.Empty;
				case RinneResult.Negative:
					return "-";
				case RinneResult.Positive:
					return "+";
				default:
					return string.Empty;
			}
		}

		private static string ConvertStenger(StengerResult result)
		{
			switch (result)
			{
				case StengerResult.NoResponseSet:
					return string.Empty;
				case StengerResult.Negative:
					return "-";
				case StengerResult.Positive:
					return "+";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Without actions, or with no audiometry among them, the repository is used as it stands.
		/// Otherwise it is cleared and refilled from the actions before the key lookup.
		/// </summary>
		private IAudioMeasurement GetMeasurementData(
			ValueKeys key)
		{
			if (Data == null)
			{
				return myAudioMeasurementRepo.GetMeasurement(key);
			}

			if (!Data.Any(IsAudiogram))
			{
				return myAudioMeasurementRepo.GetMeasurement(key);
			}

			// Clearing before re-adding keeps measurements from earlier actions out of the lookup.
			myAudioMeasurementRepo.ClearAllMeasurements();
			foreach (IAction a in Data)
			{
				if (a.ActionData.ActionId.DataType == DataType.Audiometry)
				{
					// Plugin data is unwrapped to its Cloneable object before casting. Other data
					// is cast directly.
					var pluginMeasurementData = a.MeasurementData as PluginMeasurementData;
					var clonable =
						(pluginMeasurementData == null
							? a.MeasurementData
							: pluginMeasurementData.Cloneable);
					var audioMeasuerment = OdsTrace.Instance.CastWithErrorLog<IAudioMeasurement>(clonable);

					if (audioMeasuerment != null)
					{
						myAudioMeasurementRepo.AddMeasurement(audioMeasuerment);
					}
					else
					{
						// When the data is not an IAudioMeasurement, it is converted through a
						// Noah action and rebuilt by AudService.
						var pluginMeasurementData1 = a.MeasurementData as PluginMeasurementData;

						var o = OdsTrace.Instance.CastWithErrorLog<INoahConverter>(
							pluginMeasurementData1 == null
								? a.MeasurementData : pluginMeasurementData1.Cloneable);

						NoahAction noahAction = o.ToNoah(a);

						myAudioMeasurementRepo.AddMeasurement(AudService.FromNoahAction(noahAction));
					}
				}
			}

			IAudioMeasurement returnValue = myAudioMeasurementRepo.GetMeasurement(key);
			if (returnValue == null)
			{
				// Logs through OdsTrace when the key is still missing after the rebuild, then
				// returns the null.
				OdsTrace.Instance.WriteErrorAndFail(
					"KeyValueProvider.GetMeasurementData says: Returning null at the very end. This is an error.");
			}
			return returnValue;
		}

		private static bool IsAudiogram(IAction action)
		{
			return action.ActionData.ActionId.DataType == DataType.Audiometry;
		}

		/// <summary>
		/// The parse result is ignored. A non-numeric string leaves freq at 0, so the answer
		/// depends on whether the curve has key 0.
		/// </summary>
		private bool CheckFrequency(string frequency, SisiPointSortedList sisiCurve, out int freq)
		{
			Int32.TryParse(frequency, out freq);
			return sisiCurve.ContainsKey(freq);
		}

		/// <summary>
		/// Returns the point's own Freq1 value as text, looked up by the parsed key. It gives an
		/// empty string when the key is missing.
		/// </summary>
		private string GetSisiFrequency(string frequency, SisiPointSortedList sisiCurve)
		{
			var freq = 0;
			if (CheckFrequency(frequency, sisiCurve, out freq))
			{
				return Convert.ToString(sisiCurve[freq].Freq1.Value);
			}

			return string.Empty;
		}

		private string GetSisiLevel(string frequency, SisiPointSortedList sisiCurve)
		{
			var freq = 0;
			if (CheckFrequency(frequency, sisiCurve, out freq))
			{
				return Convert.ToString(sisiCurve[freq].Intensity1.Value / DB10);
			}

			return string.Empty;
		}

		private string GetSisiScore(string frequency, SisiPointSortedList sisiCurve)
		{
			var freq = 0;
			if (CheckFrequency(frequency, sisiCurve, out freq))
			{
				return CalcSisiScore(sisiCurve[freq].NoOfHits.Value, sisiCurve[freq].NoOfIncrements.Value);
			}

			return string.Empty;
		}

		/// <summary>
		/// A zero total gives "0" rather than dividing. Otherwise the hit percentage is rounded and
		/// formatted in the invariant culture, so 3 hits out of 20 gives "15".
		/// </summary>
		private string CalcSisiScore(short score, short totalCount)
		{
			if (totalCount == 0)
			{
				return "0";
			}

			return
				Math.Round((((double)score / (double)totalCount) * 100)).ToString(
					System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Unlike CheckFrequency, a failed parse returns false here, so the curve is never looked
		/// up with key 0.
		/// </summary>
		private bool CheckDLIFrequency(string frequency, DLIPointSortedList dliCurve, out int freq)
		{
			if (!Int32.TryParse(frequency, out freq))
			{
				return false;
			}

			return dliCurve.ContainsKey(freq);
		}

		private string GetDLIFrequency(string frequency, DLIPointSortedList dliCurve)
		{
			var freq = 0;
			if (CheckDLIFrequency(frequency, dliCurve, out freq))
			{
				return Convert.ToString(dliCurve[freq].Freq1.Value);
			}

			return string.Empty;
		}

		private string GetDLILevel(string frequency, DLIPointSortedList dliCurve)
		{
			var freq = 0;
			if (CheckDLIFrequency(frequency, dliCurve, out freq))
			{
				return Convert.ToString(dliCurve[freq].Intensity1.Value / DB10);
			}

			return string.Empty;
		}

		/// <summary>
		/// The modulation size is divided by 10.0 and keeps its decimal, so 15 gives "1.5" in the
		/// current culture's format.
		/// </summary>
		private string GetDLIModSize(string frequency, DLIPointSortedList dliCurve)
		{
			var freq = 0;
			if (CheckDLIFrequency(frequency, dliCurve, out freq))
			{
				return Convert.ToString(dliCurve[freq].ModSize.Value / 10.0);
			}

			return string.Empty;
		}

		#endregion
	}
}
