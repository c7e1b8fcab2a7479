namespace BriteMex.Plugin.Aud.Logic
{
	#region Internal classes

	/// <summary>
	/// Changes routing sides in one audiogram (default behaviour).
	/// </summary>
	internal class SwapCurvesVisitor : IToneAudiogramVisitor
	{
		#region Properties

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.IsSpecialized"/>
		/// </summary>
		public virtual bool IsSpecialized
		{
			get { return false; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// This row left as empty intentionally
		/// </summary>
		/// <param name="curve"></param>
		/// <param name="index"></param>
		/// <param name="tonePoint"></param>
		public void PointFound(TonePointSortedList curve, int index, TonePoint tonePoint)
		{
			// Do nothing
		}
		
		/// <summary>
		/// This row left as empty intentionally
		/// </summary>
		/// <param name="curve"></param>
		/// <param name="tonePoint"></param>
		public void PointNotFound(TonePointSortedList curve, TonePoint tonePoint)
		{
			// Do nothing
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
			// Do nothing
		}

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.AudiogramChanged"/>
		/// </summary>
		/// <param name="toneAudiograms"></param>
		/// <param name="measCond"></param>
		/// <param name="tonePoint"></param>
		public virtual void AudiogramChanged(
			System.Collections.Generic.SortedList<IMeasCond, ToneAudiogramData> toneAudiograms, 
			MeasCond measCond, TonePoint tonePoint)
		{
			// Copy changed measurement condition
			MeasCond swappedMeasCond = new MeasCond(measCond);
			// Changed on a copy so the caller's measCond, which is still used as the lookup key on
			// the next line, is left as it was.
			swappedMeasCond.ChangeRoutingSides();
			toneAudiograms[measCond].MeasCond = swappedMeasCond;

			// Change routing sides in opposite ear's curve, if one is connected:
			var oppositeCurve = 
				toneAudiograms.ContainsKey(swappedMeasCond) ? 
				toneAudiograms[swappedMeasCond] : null;
			if (null != oppositeCurve)
			{
				MeasCond swappedOppositeCurveMeasCond = new MeasCond(oppositeCurve.MeasCond);
				swappedOppositeCurveMeasCond.ChangeRoutingSides();
				oppositeCurve.MeasCond = swappedOppositeCurveMeasCond;
			}
		}

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.ToString"/>
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return ResourceStrings.SwapAudiogramCurves;
		}
		#endregion
	}
	#endregion

	#region Internal classes

	/// <summary>
	/// Changes routing sides in all audiograms.
	/// </summary>
	internal sealed class SwapAllCurvesVisitor : SwapCurvesVisitor
	{
		#region Properties

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.IsSpecialized"/>
		/// </summary>
		public override bool IsSpecialized
		{
			// Set so it is treated apart from the single-curve swap; AudiogramChanged here swaps
			// every audiogram, not only the one for measCond.
			get { return true; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.AudiogramChanged"/>
		/// </summary>
		/// <param name="toneAudiograms"></param>
		/// <param name="measCond"></param>
		/// <param name="tonePoint"></param>
		public override void AudiogramChanged(
			System.Collections.Generic.SortedList<IMeasCond, ToneAudiogramData> toneAudiograms, 
			MeasCond measCond, TonePoint tonePoint)
		{
			foreach (System.Collections.Generic.KeyValuePair<IMeasCond, ToneAudiogramData> pair in 
				toneAudiograms)
			{
				// Every stored condition is cloned and replaced rather than changed in place; the
				// dictionary keys themselves are not touched.
				MeasCond swappedMeasCond = (MeasCond)pair.Value.MeasCond.Clone();
				swappedMeasCond.ChangeRoutingSides();
				pair.Value.MeasCond = swappedMeasCond;
			}
		}
		#endregion
	}
	#endregion
}
