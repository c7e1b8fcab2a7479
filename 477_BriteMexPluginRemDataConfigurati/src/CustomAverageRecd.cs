/*
 * Gives the base settings a range of -30 to 30 dB and the CustomAverageRecd notification ID. It
 * builds a 161-point curve by packing the eleven values into an 11-point curve in tenths of a
 * decibel, converting that to 21 points and spreading those over every eighth slot.
 */
using System.Xml.Serialization;

using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;

using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	[XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
	public class CustomAverageRecd : CustomAverageBase
	{
		/// <summary>
		/// Scratch 11-point curve, created on the first build and overwritten on each later one.
		/// </summary>
		Curve customRecdCurveR11;

		#region Protected internal methods

		/// <summary>
		/// Accepts -30 to 30, for example 30 but not 30.5. A rejected value goes to
		/// ThrowRangeException, which receives its text, the value and both limits.
		/// </summary>
		protected internal override void CheckRange (double src)
		{
			if (!BaseOptions<MeasurementSettingsNotificationID>.CheckRange<double>(src, -30d, 30d))
				BaseOptions<MeasurementSettingsNotificationID>.ThrowRangeException (src.ToString(), src, -30d, 30d);
		}

		protected internal override MeasurementSettingsNotificationID NotificationID
		{
			get { return MeasurementSettingsNotificationID.CustomAverageRecd; }
		}

		/// <summary>
		/// The cB slots hold whole tenths of a decibel. The int cast truncates toward zero, so
		/// 12.37 dB becomes 123 and -0.05 dB becomes 0.
		/// </summary>
		protected internal override void CreateCurve(ref Curve curve)
		{
			if (customRecdCurveR11 == null)
				customRecdCurveR11 = new Curve ((CurveType.CurveTypes.Resolution)1);

			customRecdCurveR11.cB[(CurveType.CurveTypes.R11)0] = (int) (10d * CustomOegAtA125Hz);
			customRecdCurveR11.cB[(CurveType.CurveTypes.R11)1] = (int) (10d * CustomOegAtB250Hz);
			customRecdCurveR11.cB[(CurveType.CurveTypes.R11)2] = (int) (10d * CustomOegAtC500Hz);
			customRecdCurveR11.cB[(CurveType.CurveTypes.R11)3] = (int) (10d * CustomOegAtD750Hz);
			customRecdCurveR11.cB[(CurveType.CurveTypes.R11)4] = (int) (10d * CustomOegAtE1000Hz);
			customRecdCurveR11.cB[(CurveType.CurveTypes.R11)5] = (int) (10d * CustomOegAtF1500Hz);
			customRecdCurveR11.cB[(CurveType.CurveTypes.R11)6] = (int) (10d * CustomOegAtG2000Hz);
			customRecdCurveR11.cB[(CurveType.CurveTypes.R11)7] = (int) (10d * CustomOegAtH3000Hz);
			customRecdCurveR11.cB[(CurveType.CurveTypes.R11)8] = (int) (10d * CustomOegAtI4000Hz);
			customRecdCurveR11.cB[(CurveType.CurveTypes.R11)9] = (int) (10d * CustomOegAtJ6000Hz);
			customRecdCurveR11.cB[(CurveType.CurveTypes.R11)10] = (int) (10d * CustomOegAtK8000Hz);

			// Allocated only when the base cache is still null. Later builds overwrite the same
			// 161-point instance.
			if (curve == null)
				curve = new Curve ((CurveType.CurveTypes.Resolution)5);

			// A new 21-point intermediate is made on each build.
			var reur = new Curve( (CurveType.CurveTypes.Resolution)3 );

			// Converts the 11-point values into the 21 points of reur, which the copies below then
			// read.
			FFTConversions.Cast( reur.cB, customRecdCurveR11.cB );

			// Point i of the 21 lands in slot 8 × i, so 21 points span slots 0 to 160. The slots
			// between them are not written here and keep whatever they already held.
			curve.cB[(CurveType.CurveTypes.R161)0] = reur.cB[(CurveType.CurveTypes.R21)0];
			curve.cB[(CurveType.CurveTypes.R161)8] = reur.cB[(CurveType.CurveTypes.R21)1];
			curve.cB[(CurveType.CurveTypes.R161)16] = reur.cB[(CurveType.CurveTypes.R21)2];
			curve.cB[(CurveType.CurveTypes.R161)24] = reur.cB[(CurveType.CurveTypes.R21)3];
			curve.cB[(CurveType.CurveTypes.R161)32] = reur.cB[(CurveType.CurveTypes.R21)4];
			curve.cB[(CurveType.CurveTypes.R161)40] = reur.cB[(CurveType.CurveTypes.R21)5];
			curve.cB[(CurveType.CurveTypes.R161)48] = reur.cB[(CurveType.CurveTypes.R21)6];
			curve.cB[(CurveType.CurveTypes.R161)56] = reur.cB[(CurveType.CurveTypes.R21)7];
			curve.cB[(CurveType.CurveTypes.R161)64] = reur.cB[(CurveType.CurveTypes.R21)8];
			curve.cB[(CurveType.CurveTypes.R161)72] = reur.cB[(CurveType.CurveTypes.R21)9];
			curve.cB[(CurveType.CurveTypes.R161)80] = reur.cB[(CurveType.CurveTypes.R21)10];
			curve.cB[(CurveType.CurveTypes.R161)88] = reur.cB[(CurveType.CurveTypes.R21)11];
			curve.cB[(CurveType.CurveTypes.R161)96] = reur.cB[(CurveType.CurveTypes.R21)12];
			curve.cB[(CurveType.CurveTypes.R161)104] = reur.cB[(CurveType.CurveTypes.R21)13];
			curve.cB[(CurveType.CurveTypes.R161)112] = reur.cB[(CurveType.CurveTypes.R21)14];
			curve.cB[(CurveType.CurveTypes.R161)120] = reur.cB[(CurveType.CurveTypes.R21)15];
			curve.cB[(CurveType.CurveTypes.R161)128] = reur.cB[(CurveType.CurveTypes.R21)16];
			curve.cB[(CurveType.CurveTypes.R161)136] = reur.cB[(CurveType.CurveTypes.R21)17];
			curve.cB[(CurveType.CurveTypes.R161)144] = reur.cB[(CurveType.CurveTypes.R21)18];
			curve.cB[(CurveType.CurveTypes.R161)152] = reur.cB[(CurveType.CurveTypes.R21)19];
			curve.cB[(CurveType.CurveTypes.R161)160] = reur.cB[(CurveType.CurveTypes.R21)20];
		}

		#endregion
	}
}
