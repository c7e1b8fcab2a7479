/*
 * Converts tinnitus data in both directions between the plugin's own types and the Aud200_9
 * exchange types. The public From and To walk the list of evaluations, and the private overloads
 * go down one level at a time: evaluation, then each ear's single evaluation, then its measurement
 * conditions, enums and numbers. A missing value is a null nullable on the plugin side and NaN or
 * a NoValue enum member on the exchange side; these are mapped onto each other so that missing
 * values survive a round trip. In the To direction a null input gives an empty exchange object,
 * while in the From direction a null or empty measurement condition gives null.
 */
using System;
using System.Collections.Generic;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200_9;
using Tinnitus = BriteMex.Data.Audiogram.Aud200_9.Tinnitus;
using NoahTinnitusMaskability = BriteMex.Data.Audiogram.Aud200_9.TinnitusMaskability;
using NoahTinnitusInhibChar = BriteMex.Data.Audiogram.Aud200_9.TinnitusInhibChar;

namespace BriteMex.Plugin.Aud.Logic {
	public static class TinnitusNoahConverter {

		#region Public Static Methods
		/// <summary>
		/// A null source gives an empty TinnitusData, not null.
		/// </summary>
		public static TinnitusData From(Tinnitus ext) {
			TinnitusData data = new TinnitusData();
			if(ext==null) return data;
			if(ext.EvaluationList!=null) {
				for(Int32 i=0; i<ext.EvaluationList.Count; i++) {
					BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalData e = ext.EvaluationList[i];
					// Evaluations are passed on in list order; a null list entry converts to null.
					data.AddOrChangeTinnitusEvaluation(From(e));
				}
			}
			return data;
		}

		/// <summary>
		/// Evaluations are written in the order GetEvaluationDates returns, each looked up again by
		/// its date.
		/// </summary>
		public static Tinnitus To(TinnitusData data) {
			Tinnitus ext = new Tinnitus();
			if(null == data) return ext;
			List<DateTime> dates = data.GetEvaluationDates();
			if(dates.Count>0) {
				// The list is created only when there is at least one date, so with no evaluations
				// EvaluationList stays as the new Tinnitus object leaves it.
				ext.EvaluationList = new VarList<BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalData>();
				foreach(DateTime dt in dates) {
					BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalData e = To(data.GetEvaluation(dt));
					ext.EvaluationList.Add( e );
				}
			}
			return ext;
		}
		#endregion

		#region Private Static Methods
		/// <summary>
		/// NaN in the exchange data marks a missing number and becomes null here.
		/// </summary>
		private static Double? From(Double ext) {
			if(Double.IsNaN(ext)) return null;
			return ext;
		}

		/// <summary>
		/// Reverse of the number mapping above: null is written as NaN.
		/// </summary>
		private static Double To(Double? data) {
			if(!data.HasValue) return Double.NaN;
			return data.Value;
		}

		private static TinnitusMaskability? From(NoahTinnitusMaskability ext){
			switch(ext){
				case NoahTinnitusMaskability.OnsetAndOffset:	return TinnitusMaskability.OnsetAndOffset;
				case NoahTinnitusMaskability.CompletelySuppressed:	return TinnitusMaskability.CompletelySuppressed;
				case NoahTinnitusMaskability.PartlySuppressed:			return TinnitusMaskability.PartlySuppressed;
				case NoahTinnitusMaskability.Unmaskable:			return TinnitusMaskability.Unmaskable;
				case NoahTinnitusMaskability.Exacerbation:			return TinnitusMaskability.Exacerbation;
			    // NoValue means nothing was recorded and maps to null, not to a member of the
			    // plugin enum.
			    case NoahTinnitusMaskability.NoValue:             return null;
			    default:                                      throw new ArgumentException("Unknown NOAH TinnitusMaskability: "+ext);
			}
		}

		private static NoahTinnitusMaskability To(TinnitusMaskability? data) {
			// Null is written as NoValue; any unmapped value throws.
			if (!data.HasValue) return NoahTinnitusMaskability.NoValue;
			switch (data.Value) {
				case TinnitusMaskability.OnsetAndOffset:
					return NoahTinnitusMaskability.OnsetAndOffset;
				case TinnitusMaskability.PartlySuppressed:
					return NoahTinnitusMaskability.PartlySuppressed;
				case TinnitusMaskability.CompletelySuppressed:
					return NoahTinnitusMaskability.CompletelySuppressed;
				case TinnitusMaskability.Unmaskable:
					return NoahTinnitusMaskability.Unmaskable;
				case TinnitusMaskability.Exacerbation:
					return NoahTinnitusMaskability.Exacerbation;
				default: throw new ArgumentException("Unknown NOAH TinnitusMaskability: " + data);
			}
		}

		private static TinnitusInhibChar? From(NoahTinnitusInhibChar ext) {
			switch (ext) {
				case NoahTinnitusInhibChar.CompleteInhibition: return TinnitusInhibChar.CompleteInhibition;
				case NoahTinnitusInhibChar.NotInhibited: return TinnitusInhibChar.NotInhibited;
				case NoahTinnitusInhibChar.NotInhibitedMasker: return TinnitusInhibChar.NotInhibitedMasker;
				case NoahTinnitusInhibChar.PartInhibition: return TinnitusInhibChar.PartInhibition;
				case NoahTinnitusInhibChar.Reduced: return TinnitusInhibChar.Reduced;
				// NoValue maps to null, matching the missing-value handling of the other enum.
				case NoahTinnitusInhibChar.NoValue: return null;
				default: throw new ArgumentException("Unknown NOAH TinnitusMaskability: " + ext);
			}
		}

		private static NoahTinnitusInhibChar To(TinnitusInhibChar? data) {
			if (!data.HasValue) return NoahTinnitusInhibChar.NoValue;
			switch (data.Value) {
				case TinnitusInhibChar.CompleteInhibition: return NoahTinnitusInhibChar.CompleteInhibition;
				case TinnitusInhibChar.NotInhibited: return NoahTinnitusInhibChar.NotInhibited;
				case TinnitusInhibChar.NotInhibitedMasker: return NoahTinnitusInhibChar.NotInhibitedMasker;
				case TinnitusInhibChar.PartInhibition: return NoahTinnitusInhibChar.PartInhibition;
				case TinnitusInhibChar.Reduced: return NoahTinnitusInhibChar.Reduced;
				default: throw new ArgumentException("Unknown TinnitusInhibChar: " + data);
			}
		}

		private static TinnitusMeasCond From(BriteMex.Data.Audiogram.Aud200_9.TinnitusMeasCond ext) {
			// A null or empty condition is read as no condition at all, so empty exchange records
			// do not become measurement conditions.
			if(ext==null || ext.IsEmpty()) return null;
			return new TinnitusMeasCond(
				ext.TransducerAndRouting.GetTransducer(),
				ext.TransducerAndRouting.GetRouting(),
				ext.Signal.GetSignal(),
				ext.Frequency,
				ext.Level_dB,
				ext.PresentType == BriteMex.Data.Audiogram.AudCommon.TPresentType.ManualPip);
		}

		private static BriteMex.Data.Audiogram.Aud200_9.TinnitusMeasCond To(TinnitusMeasCond data) {
			BriteMex.Data.Audiogram.Aud200_9.TinnitusMeasCond ext = new BriteMex.Data.Audiogram.Aud200_9.TinnitusMeasCond();
			if(data==null) return ext;
			ext.Frequency = data.Frequency;
			ext.Level_dB = data.Level_dB;
			// Pulsed is written as ManualPip and anything else as ContinuousBeat, so a pulsed
			// value survives a round trip.
			ext.PresentType = data.Pulsed ? BriteMex.Data.Audiogram.AudCommon.TPresentType.ManualPip : BriteMex.Data.Audiogram.AudCommon.TPresentType.ContinuousBeat;
			// Transducer and routing are combined into one exchange field and split again by
			// GetTransducer and GetRouting when read back.
			ext.TransducerAndRouting = data.Routing.GetSignalOutput(data.Transducer);
			ext.Signal = data.Signal.GetSignalType();
			return ext;
		}

		private static TinnitusEvalSingle From(BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalSingle ext) {
			TinnitusEvalSingle single = new TinnitusEvalSingle();
			// A null or empty source gives an empty single evaluation rather than null, so callers
			// always get an object for each ear.
			if(ext==null || ext.IsEmpty()) return single;
			single.PitchMatching			   = From(ext.PitchMatching);
			single.LoudnessMatching			   = From(ext.LoudnessMatching);
			single.HearingThreshold			   = From(ext.HearingThreshold);
			single.MaskingNoiseThreshold	   = From(ext.MaskingNoiseThreshold);
			single.MinimumMaskingLevel		   = From(ext.MinimumMaskingLevel);
			single.ResidualInhibitionMeasCond  = From(ext.ResidualInhibitionMeasCond);
			single.Maskability				   = From(ext.Maskability);
			single.InhibChar				   = From(ext.InhibChar);
			// The residual inhibition value goes through the NaN-to-null number mapping.
			single.ResidualInhibition		   = From(ext.ResidualInhibition);
			return single;
		}

		private static BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalSingle To(TinnitusEvalSingle data) {
			BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalSingle ext = new BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalSingle();
			// A null single evaluation becomes an empty exchange object, with all fields left at
			// their defaults.
			if(data==null) return ext;
			ext.PitchMatching			 = To(data.PitchMatching);
			ext.LoudnessMatching		 = To(data.LoudnessMatching);
			ext.HearingThreshold		 = To(data.HearingThreshold);
			ext.MaskingNoiseThreshold	 = To(data.MaskingNoiseThreshold);
			ext.MinimumMaskingLevel		 = To(data.MinimumMaskingLevel);
			ext.ResidualInhibitionMeasCond = To(data.ResidualInhibitionMeasCond);
			ext.Maskability				   = To(data.Maskability);
			ext.InhibChar				   = To(data.InhibChar);
			ext.ResidualInhibition		   = To(data.ResidualInhibition);
			return ext;
		}

		private static TinnitusEvalData From(BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalData ext) {
			if(ext==null) return null;
			// The initializer fills all three ears through the indexer, each from its matching
			// exchange field.
			return new TinnitusEvalData {
				DateTime = ext.DateTime,
				Note = ext.Note,
				[TinnitusEar.Left] = From(ext.Left),
				[TinnitusEar.Right] = From(ext.Right),
				[TinnitusEar.Binaural] = From(ext.Binaural),
			};
		}

		private static BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalData To(TinnitusEvalData data) {
			BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalData ext = new BriteMex.Data.Audiogram.Aud200_9.TinnitusEvalData();
			if(data==null) return ext;
			ext.DateTime = data.DateTime;
			ext.Note = data.Note;
			// Each ear is converted on its own; an ear with no data becomes an empty exchange
			// object, not null.
			ext.Left = To(data[TinnitusEar.Left]);
			ext.Right = To(data[TinnitusEar.Right]);
			ext.Binaural = To(data[TinnitusEar.Binaural]);
			return ext;
		}
		#endregion
	}
}
