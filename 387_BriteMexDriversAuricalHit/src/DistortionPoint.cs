/*
 * Holds one distortion reading: frequency, input, the outputs of the first three harmonics and a
 * distortion percentage. All values are stored as given and cannot be changed afterwards;
 * DistortionPct is not computed from the harmonics here.
 */
namespace BriteMex.Drivers.AuricalHit
{
	public class DistortionPoint
	{
		public DistortionPoint (double freq, double input, double output1Harm, double output2Harm, double output3Harm, double distortionPct)
		{
            this.Freq = freq;
            this.Input = input;
            this.Output1Harm = output1Harm;
            this.Output2Harm = output2Harm;
            this.Output3Harm = output3Harm;
            this.DistortionPct = distortionPct;
        }

        public double Freq { get; private set; }
        public double Input { get; private set; }
        public double Output1Harm { get; private set; }
        public double Output2Harm { get; private set; }
        public double Output3Harm { get; private set; }
        public double DistortionPct { get; private set; }
    }
}
