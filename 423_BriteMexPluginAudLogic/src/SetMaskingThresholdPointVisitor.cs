/*
 * Writes a masking threshold into a tone audiogram. If a point already exists at the frequency,
 * only its MaskingThreshold is overwritten. If it is missing, a new point carrying just the
 * frequencies and the threshold is added, up to the curve's MaxCount. If no audiogram exists for
 * the measurement condition, a one-point curve is created, capped by a per-measurement-type curve
 * count taken from Constants.TotalOf. AudiogramChanged does nothing here.
 */
using BriteMex.Data.Audiogram.Aud200_2;

using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Logic
{
	/// <summary>
	/// Sets a masking thresholds
	/// </summary>
	internal class SetMaskingThresholdPointVisitor : IToneAudiogramVisitor
	{
		#region Properties

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.IsSpecialized"/>
		/// </summary>
		public bool IsSpecialized
		{
			get { return false; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.PointFound"/>
		/// </summary>
		/// <param name="curve"></param>
		/// <param name="index"></param>
		/// <param name="tonePoint"></param>
		public void PointFound(TonePointSortedList curve, int index, TonePoint tonePoint)
		{
			OdsTrace.Instance.WriteInfo($"SetMaskingThresholdPointVisitor.PointFound: Updating tone point {tonePoint}");

			// Freq1, cast to short, is the key used to reach the stored point through the curve's
			// indexer.
			var frequkey = (short)tonePoint.Freq1;

			// Intensities, statuses and every other field of the stored point are kept; only the
			// threshold changes.
			curve[frequkey].MaskingThreshold = tonePoint.MaskingThreshold;
		}

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.PointNotFound"/>
		/// </summary>
		/// <param name="curve"></param>
		/// <param name="tonePoint"></param>
		public void PointNotFound(TonePointSortedList curve, TonePoint tonePoint)
		{
			OdsTrace.Instance.WriteInfo($"PointNotFound (SetMaskingThresholdPointVisitor): Adding masking threshold point {tonePoint}");
			// The limit is checked before anything is built. When Count has reached MaxCount,
			// OutOfMemoryException is thrown with the MaxNoOfPointsReached text and the curve
			// stays unchanged.
			if (curve.Count >= curve.MaxCount)
			{
				throw new System.OutOfMemoryException(ResourceStrings.MaxNoOfPointsReached);
			}
			// The new point gets only both frequencies and the masking threshold. Its intensities
			// and statuses keep whatever a new TonePoint starts with, not the incoming values.
			TonePoint mtPoint = new TonePoint();
			mtPoint.Freq1 = tonePoint.Freq1;
			mtPoint.Freq2 = tonePoint.Freq2;
			mtPoint.MaskingThreshold = tonePoint.MaskingThreshold;
			curve.Add((int)tonePoint.Freq1, mtPoint);
		}

		/// <summary>
		/// Maps the measurement type to the audiogram type whose curve limit Constants.TotalOf
		/// reports. Threshold, Mcl and Ucl each get their own type, and any other value gives
		/// typeof(object).
		/// </summary>
		private static System.Type TypeOf(IMeasCond measCond)
		{
			switch (measCond.ToneMeasurementType)
			{
				case ToneMeasurementType.Threshold:
					return typeof(BriteMex.Data.Audiogram.Aud200.TToneTHRAudiogram);
				case ToneMeasurementType.Mcl:
					return typeof(BriteMex.Data.Audiogram.Aud200.TToneMCLAudiogram);
				case ToneMeasurementType.Ucl:
					return typeof(BriteMex.Data.Audiogram.Aud200.TToneUCLAudiogram);
				default: // we should never end up here
					return typeof(object);
			}
		}

        /// <summary>
		/// <see cref="IToneAudiogramVisitor.AudiogramNotFound"/>
		/// </summary>
		/// <param name="toneAudiograms"></param>
		/// <param name="measCond"></param>
		/// <param name="tonePoint"></param>
		public void AudiogramNotFound(
			System.Collections.Generic.SortedList<IMeasCond, ToneAudiogramData> toneAudiograms,
			MeasCond measCond,
			TonePoint tonePoint)
		{
			// The cap applies to all audiograms sharing this measurement type. For example, if
			// TotalOf returns 2 and two Threshold audiograms already exist, adding a third
			// Threshold one throws.
			int NoOfCurvesOfType_MaxCurves = Constants.TotalOf(TypeOf(measCond));

			if (NoOfCurvesOfType(toneAudiograms, measCond) >= NoOfCurvesOfType_MaxCurves)
			{
				throw new System.OutOfMemoryException(ResourceStrings.MaxNoOfCurvesReached);
			}

			OdsTrace.Instance.WriteInfo("AudiogramNotFound: Adding new tone audiogram" + measCond);
			TonePoint mtPoint = new TonePoint();
			mtPoint.Freq1 = tonePoint.Freq1;
			mtPoint.Freq2 = tonePoint.Freq2;
			mtPoint.MaskingThreshold = tonePoint.MaskingThreshold;
			// The new curve starts with exactly one point, built the same way as in PointNotFound
			// and keyed by Freq1 as int.
			TonePointSortedList curve = new TonePointSortedList();
			curve.Add((int)tonePoint.Freq1, mtPoint);

			ToneAudiogramData toneAudiogramData = new ToneAudiogramData(measCond, curve);
			// SortedList.Add throws ArgumentException if an equal key is already present.
			toneAudiograms.Add(measCond, toneAudiogramData);
		}

		/// <summary>
		/// Return number of curves of given type
		/// </summary>
		/// <param name="toneAudiograms"></param>
		/// <param name="measCond"></param>
		/// <returns>Number of curves of given type</returns>
        private static int NoOfCurvesOfType(
			System.Collections.Generic.SortedList<IMeasCond, ToneAudiogramData> toneAudiograms,
			MeasCond measCond)
		{
			int noOfCurves = 0;
			foreach (System.Collections.Generic.KeyValuePair<IMeasCond, ToneAudiogramData> pair in toneAudiograms)
			{
				// Only ToneMeasurementType is compared; every other property of the condition is
				// ignored in the count.
				if (pair.Key.ToneMeasurementType == measCond.ToneMeasurementType)
				{
					noOfCurves++;
				}
			}

			return noOfCurves;
		}

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.AudiogramChanged"/>
		/// </summary>
		/// <param name="toneAudiograms"></param>
		/// <param name="measCond"></param>
		/// <param name="tonePoint"></param>
		public void AudiogramChanged(
			System.Collections.Generic.SortedList<IMeasCond, ToneAudiogramData> toneAudiograms, 
			MeasCond measCond, TonePoint tonePoint)
		{
		}

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.ToString"/>
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Shares the SetAudiogramPoint text with SetPointVisitor, so both operations show the
			// same label.
			return ResourceStrings.SetAudiogramPoint;
		}
		#endregion
	}
}
