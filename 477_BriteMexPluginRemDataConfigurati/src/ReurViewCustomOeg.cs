/*
 * Gives the base settings a range of -30 to 90 dB and the CustomReugValue notification ID. It
 * builds the cached curve by packing the eleven values into an 11-point curve in tenths of a
 * decibel and converting it straight into a 21-point curve.
 */
using System.Xml.Serialization;

using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;

using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	[XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
	public class ReurViewCustomOeg : CustomAverageBase
	{
		/// <summary>
		/// Scratch 11-point curve, created on the first build and reused afterwards.
		/// </summary>
		Curve customOegCurveR11;

		#region Protected internal methods
		
		/// <summary>
		/// Accepts -30 to 90, a wider upper limit than CustomAverageRecd. A value such as 95
		/// reaches ThrowRangeException before any field changes.
		/// </summary>
		protected internal override void CheckRange (double src)
		{
			if (!BaseOptions<MeasurementSettingsNotificationID>.CheckRange<double>(src, -30d, 90d)) 
				BaseOptions<MeasurementSettingsNotificationID>.ThrowRangeException (src.ToString(), src, -30d, 90d);
		}

		protected internal override MeasurementSettingsNotificationID NotificationID
		{
			get { return MeasurementSettingsNotificationID.CustomReugValue; }
		}

		/// <summary>
		/// Each value is scaled by 10 and truncated, so 45.68 dB becomes 456.
		/// </summary>
		protected internal override void CreateCurve(ref Curve curve)
		{
			if (customOegCurveR11 == null)
				customOegCurveR11 = new Curve ((CurveType.CurveTypes.Resolution)1);

			customOegCurveR11.cB[(CurveType.CurveTypes.R11)0] = (int) (10d * CustomOegAtA125Hz);
			customOegCurveR11.cB[(CurveType.CurveTypes.R11)1] = (int)(10d * CustomOegAtB250Hz);
			customOegCurveR11.cB[(CurveType.CurveTypes.R11)2] = (int)(10d * CustomOegAtC500Hz);
			customOegCurveR11.cB[(CurveType.CurveTypes.R11)3] = (int)(10d * CustomOegAtD750Hz);
			customOegCurveR11.cB[(CurveType.CurveTypes.R11)4] = (int)(10d * CustomOegAtE1000Hz);
			customOegCurveR11.cB[(CurveType.CurveTypes.R11)5] = (int)(10d * CustomOegAtF1500Hz);
			customOegCurveR11.cB[(CurveType.CurveTypes.R11)6] = (int)(10d * CustomOegAtG2000Hz);
			customOegCurveR11.cB[(CurveType.CurveTypes.R11)7] = (int)(10d * CustomOegAtH3000Hz);
			customOegCurveR11.cB[(CurveType.CurveTypes.R11)8] = (int)(10d * CustomOegAtI4000Hz);
			customOegCurveR11.cB[(CurveType.CurveTypes.R11)9] = (int)(10d * CustomOegAtJ6000Hz);
			customOegCurveR11.cB[(CurveType.CurveTypes.R11)10] = (int)(10d * CustomOegAtK8000Hz);

			// Allocated once at 21 points. Later builds convert into the same instance.
			if (curve == null)
				curve = new Curve ((CurveType.CurveTypes.Resolution)3);
			
			FFTConversions.Cast(curve.cB, customOegCurveR11.cB);
		}

		#endregion
	}
}
