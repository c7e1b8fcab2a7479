using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Aud.Logic
{
	#region Internal classes

	/// <summary>
	/// Deletes a tone point from an audiogram
	/// </summary>
	internal class DeletePointVisitor : IToneAudiogramVisitor
	{
		#region Fields

		/// <summary>
		/// Marks an unset value; a point is removed only when its primary, secondary and masking
		/// values all equal it.
		/// </summary>
		private const short EmptyValue = -32767;

		private readonly bool storeSeparateNonMaskingCurves;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor with parameter that specifies whether non masking curves should be stored separately
		/// </summary>
		/// <param name="storeSeparateNonMaskingCurves"></param>
		public DeletePointVisitor(bool storeSeparateNonMaskingCurves)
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
		/// Deletes the found tone point from the curve
		/// </summary>
		/// <param name="curve"></param>
		/// <param name="index"></param>
		/// <param name="tonePoint"></param>
		public void TonePointFound(TonePointSortedList curve, int index, TonePoint tonePoint)
		{
            OdsTrace.Instance.WriteInfo($"PointFound: Deleting tone point {tonePoint}");

            var frequkey = (short)tonePoint.Freq1;

            // With separate unmasked storage, deleting an unmasked value, or a masked-less value
            // equal to the stored secondary, clears only the secondary value.
            if (storeSeparateNonMaskingCurves && ((tonePoint.Intensity1 == EmptyValue) || ((tonePoint.Intensity2 == EmptyValue) && (tonePoint.Intensity1 == curve[frequkey].IntensitySecondary))))
            {
                curve[frequkey].IntensitySecondary = EmptyValue;
                curve[frequkey].StatusSecondary = TPointStatus.None;
            }
            else if (
				(tonePoint.IntensitySecondary == EmptyValue))
			{
				// Promotes the secondary value to primary and clears the masking fields, so
				// deleting the masked value leaves the unmasked one in place.
				curve[frequkey].Freq1 = tonePoint.Freq1;
				curve[frequkey].Intensity1 = curve[frequkey].IntensitySecondary;
				curve[frequkey].Status = curve[frequkey].StatusSecondary;
				curve[frequkey].Freq2 = EmptyValue;
				curve[frequkey].Intensity2 = EmptyValue;
				curve[frequkey].IntensitySecondary = EmptyValue;
				curve[frequkey].StatusSecondary = TPointStatus.None;
			}

            curve[frequkey].MaskingWarning = false;

            // The point is removed only once nothing remains in it; a point holding just a masking
            // threshold stays.
            if (curve[frequkey].Intensity1 == EmptyValue 
                && curve[frequkey].IntensitySecondary == EmptyValue
                && curve[frequkey].MaskingThreshold == EmptyValue)
            {
                curve.RemoveAt(index);
            }
		}

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.PointFound"/>
		/// </summary>
		/// <param name="curve"></param>
		/// <param name="index"></param>
		/// <param name="tonePoint"></param>
		public void PointFound(TonePointSortedList curve, int index, TonePoint tonePoint)
		{
			TonePointFound(curve, index, tonePoint);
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
		public void AudiogramNotFound(System.Collections.Generic.SortedList<IMeasCond, ToneAudiogramData> toneAudiograms, 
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
		public void AudiogramChanged(System.Collections.Generic.SortedList<IMeasCond, ToneAudiogramData> toneAudiograms, MeasCond measCond, TonePoint tonePoint)
		{
			// Drops the whole audiogram once its last point has been deleted, so no empty curve is
			// left behind.
			if (toneAudiograms[measCond].Curve.Count == 0)
				toneAudiograms.Remove(measCond);
		}

		/// <summary>
		/// <see cref="IToneAudiogramVisitor.ToString"/>
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return ResourceStrings.DeleteAudiogramPoint;
		}
		#endregion
	}
	#endregion
}
