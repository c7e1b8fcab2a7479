/*
 * Pairs a dynamic curve with a frequency measurement, and counts as valid when either part is
 * valid, with both checks always run.
 */
namespace BriteMex.Data.RemHit.Rem200_1
{
	using BriteMex.Data.RemHit.RemHit200;

	public class DynamicCurveWithExtension : TDynamicCurve
	{
		private TFreqMeas freqMeas = new TFreqMeas();
		public TFreqMeas FreqMeas
		{
			get { return this.freqMeas; }
			set { this.freqMeas = value; }
		}

		public override bool IsValid()
		{
			return base.IsValid() | freqMeas.IsValid();
		}
	}
}
