using System;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
	/// <summary>
	/// A class representing the complete measurement dataset captured with the Vsm 
	/// plugin.  
	/// </summary>
	public class FftCurveSet : IFftCurveSet
	{
		private FftCurves rightEar;
		private FftCurves leftEar;

		/// <summary>
		/// Constructs a set from the curves of the left and the right ear.
		/// </summary>
		public FftCurveSet(FftCurves leftEar, FftCurves rightEar)
		{
			// Either ear may be null; the indexer returns null for that ear.
			this.leftEar = leftEar;
			this.rightEar = rightEar;
		}

		/// <summary>
		/// Gets the curves of the given ear.
		/// </summary>
		public BriteMex.Modules.FftCurve.Interface.IFftCurves this [EarStates ear] 
		{
			get
			{
				switch (ear)
				{
					case EarStates.LeftEar:
						return this.leftEar;
					case EarStates.RightEar:
						return this.rightEar;
					default:
						// Only left and right are supported; any other EarStates value, including
						// combined states, throws.
						OdsTrace.Instance.WriteError(String.Format("Unsupported EarState. ear = {0}", ear.ToString()));
						throw new UnsupportedEarStateException();
				}
			}
		}

		/// <summary>
		/// Legend of the left ear curves, or of the right ear curves if there are no left ear curves.
		/// </summary>
		public ICurveLegend Legend
		{
			get
			{
				// Left ear legend takes precedence; null when neither ear has curves.
				if (this.leftEar != null)
					return this.leftEar.Legend;
				else if (this.rightEar != null)
					return this.rightEar.Legend;
				else
					return null;
			}
		}
	}
}
