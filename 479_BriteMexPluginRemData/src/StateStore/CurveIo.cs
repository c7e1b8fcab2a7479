/*
 * CurveIo holds an input and an output curve. The constructor creates both with the same
 * resolution, and either can be replaced afterwards.
 */
using BriteMex.Modules.FftCurve.Interface;
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
	public class CurveIo
	{
		private Curve input;
		private Curve output;

		public CurveIo(CurveType.CurveTypes.Resolution resolution)
		{
			input = new Curve(resolution);
			output = new Curve(resolution);
		}

		public CurveType.CurveTypes.Resolution Resolution
		{
			get
			{
				// Input takes priority. For example, with Input set to null and Output still
				// present, Output's resolution is returned. If both are null, the result falls
				// back to FFT.
				return input != null ? input.Resolution : (output != null ? output.Resolution : BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes.Resolution.FFT);
			}
		}

		public Curve Input
		{
			get { return input; }
			set { input = value; }
		}

		public Curve Output
		{
			get { return output; }
			set { output = value; }
		}
	}
}
