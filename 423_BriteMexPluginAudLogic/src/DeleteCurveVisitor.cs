namespace BriteMex.Plugin.Aud.Logic
{
	#region Internal classes

	/// <summary>
	/// Deletes a tone point audiogram
	/// </summary>
	internal class DeleteCurveVisitor : IToneAudiogramVisitor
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
			// Do nothing
		}
		
		/// <summary>
		/// <see cref="IToneAudiogramVisitor.PointNotFound"/>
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
		public void AudiogramChanged(
			System.Collections.Generic.SortedList<IMeasCond, ToneAudiogramData> 
			toneAudiograms, 
			MeasCond measCond, 
			TonePoint tonePoint)
		{
			// Removes the whole audiogram for these conditions; the point callbacks do nothing, so
			// its points are never inspected first.
			toneAudiograms.Remove(measCond);
		}

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.ToString"/>
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return ResourceStrings.DeleteAudiogramCurve;
		}
		#endregion
	}
	#endregion
}
