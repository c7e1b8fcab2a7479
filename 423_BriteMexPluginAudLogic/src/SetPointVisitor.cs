/*
 * Writes a tone point into an audiogram curve, adding the point or a whole audiogram when missing,
 * within the same point and per-type curve limits as the masking-threshold visitor. When
 * storeSeparateNonMaskingCurves is set, each frequency entry keeps a primary reading
 * (Intensity1/Status) and a secondary slot (IntensitySecondary/StatusSecondary). A point with
 * Intensity2 takes the primary place, and the earlier reading moves to or stays in the secondary
 * slot. A point without Intensity2 fills only the secondary slot when the stored entry has
 * Intensity2. Any stored masking threshold survives replacement. AudiogramChanged copies the
 * incoming condition onto a left-stimulus audiogram.
 */
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Logic
{
	#region Internal classes

	/// <summary>
	/// Sets a tone point to an audiogram
	/// </summary>
	internal class SetPointVisitor : IToneAudiogramVisitor
	{
		#region Fields

		/// <summary>
		/// Marks an unset value; an Intensity2 equal to it means the point has no Intensity2.
		/// </summary>
		private const short EmptyValue = -32767;

		/// <summary>
		/// Fixed at construction. When false, PointFound replaces the whole entry at the frequency.
		/// </summary>
		private readonly bool storeSeparateNonMaskingCurves;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor with parameter that specifies whether non masking curves should be stored separately
		/// </summary>
		/// <param name="storeSeparateNonMaskingCurves"></param>
		public SetPointVisitor(bool storeSeparateNonMaskingCurves)
		{
			this.storeSeparateNonMaskingCurves = storeSeparateNonMaskingCurves;
		}

		#endregion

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
            OdsTrace.Instance.WriteInfo($"SetPointVisitor.PointFound: Updating tone point {tonePoint}");

			var frequkey = (short)tonePoint.Freq1;
            // Saved before the entry can be replaced, so that the threshold placed by
            // SetMaskingThresholdPointVisitor is restored afterwards.
            var maskingThreshold = curve[frequkey].MaskingThreshold;

			if (storeSeparateNonMaskingCurves)
			{
				// The incoming point has Intensity2, so it becomes the stored entry. Its own
				// secondary fields are filled in first, which means the incoming object is
				// modified.
				if (tonePoint.Intensity2 != EmptyValue)
				{
					// The stored entry has no Intensity2, so its primary reading becomes the
					// secondary one. For example, a stored Intensity1 of 20 ends up as
					// IntensitySecondary 20 in the new entry.
					if (curve[frequkey].Intensity2 == EmptyValue)
					{
						tonePoint.IntensitySecondary = curve[frequkey].Intensity1;
						tonePoint.StatusSecondary = curve[frequkey].Status;
					}
					else
					{
						// Do not update secondary point data
						tonePoint.IntensitySecondary = curve[frequkey].IntensitySecondary;
						// The stored entry already had Intensity2, so its existing secondary data
						// carries over unchanged.
						tonePoint.StatusSecondary = curve[frequkey].StatusSecondary;
					}
					curve[frequkey] = tonePoint;
				}
				else
				{
					// The incoming point has no Intensity2. If the stored entry has one, only the
					// secondary slot takes the incoming Intensity1 and Status.
					if (curve[frequkey].Intensity2 != EmptyValue)
					{
						// Do not update primary point data
						curve[frequkey].IntensitySecondary = tonePoint.Intensity1;
						curve[frequkey].StatusSecondary = tonePoint.Status;
					}
					else
					{
						// Neither point has Intensity2, so the incoming point replaces the entry,
						// secondary fields included.
						curve[frequkey] = tonePoint;
					}
				}
			}
			else
			{
				// Without the flag, the entry is always replaced whole.
				curve[frequkey] = tonePoint;
			}

			// A null stored threshold is not restored, so whatever threshold the incoming point
			// carries stays.
			if (maskingThreshold != null)
			{
				curve[frequkey].MaskingThreshold = maskingThreshold;
			}
		}

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.PointNotFound"/>
		/// </summary>
		/// <param name="curve"></param>
		/// <param name="tonePoint"></param>
		public void PointNotFound(TonePointSortedList curve, TonePoint tonePoint)
		{
            OdsTrace.Instance.WriteInfo($"PointNotFound (SetPointVisitor): Adding tone point {tonePoint}");
			// When Count has reached MaxCount, this throws before adding and the curve is
			// unchanged.
			if (curve.Count >= curve.MaxCount)
			{
				throw new System.OutOfMemoryException(ResourceStrings.MaxNoOfPointsReached);
			}
			// Added with Freq1 cast to int as the key.
			curve.MyAdd((int)tonePoint.Freq1, tonePoint);
		}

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
			MeasCond measCond, TonePoint tonePoint)
		{
			// Same per-measurement-type curve cap as in SetMaskingThresholdPointVisitor.
			int NoOfCurvesOfType_MaxCurves = Constants.TotalOf(TypeOf(measCond));
			

            if (NoOfCurvesOfType(toneAudiograms, measCond) >= NoOfCurvesOfType_MaxCurves)
			{
				throw new System.OutOfMemoryException(ResourceStrings.MaxNoOfCurvesReached);
			}

			OdsTrace.Instance.WriteInfo("AudiogramNotFound: Adding new tone audiogram" + measCond);
			TonePointSortedList curve = new TonePointSortedList();
			// The new curve holds only the incoming point.
			curve.MyAdd((int)tonePoint.Freq1, tonePoint);


            ToneAudiogramData toneAudiogramData = new ToneAudiogramData(measCond, curve);
			// SortedList.Add throws ArgumentException if an equal key already exists.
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
				// Counts by ToneMeasurementType alone.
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
            OdsTrace.Instance.WriteInfo("AudiogramChanged: Updating measurement conditions " + measCond);

			// The audiogram is read before its MeasCond is replaced, so that its three ...2
			// settings can be saved first.
			IToneAudiogram toneAudiogram = toneAudiograms[measCond];

            // Only a left stimulus channel triggers the update; for any other channel the
            // condition is left as it was.
            if (MeasCondHelper.GetStimulusChannel(measCond) == Channel.Left)
			{
				var signalOutput = toneAudiogram.MeasCond.SignalOutput2;
				var signalType = toneAudiogram.MeasCond.SignalType2;
				var transType = toneAudiogram.MeasCond.TransType2;

				// The assigned object is the measCond passed in, so the writes below change that
				// same object.
				toneAudiograms[measCond].MeasCond = measCond;

				// A point without Intensity2 keeps the previous SignalOutput2, SignalType2 and
				// TransType2 rather than taking the incoming ones.
				if (tonePoint.Intensity2 == EmptyValue)
				{
					toneAudiograms[measCond].MeasCond.SignalOutput2 = signalOutput;
					toneAudiograms[measCond].MeasCond.SignalType2 = signalType;
					toneAudiograms[measCond].MeasCond.TransType2 = transType;
				}
			}
		}

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.ToString"/>
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Same label as SetMaskingThresholdPointVisitor.
			return ResourceStrings.SetAudiogramPoint;
		}
		#endregion
	}
	#endregion
}
