/*
 * Settings for a click stimulus: polarity, level, click length and period. Polarity starts as true
 * and the numbers start at 0.
 */
namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    public class TeOaeClickSetup
    {
        public TeOaeClickSetup()
        {
            Polarity = true;
        }

		public bool Polarity { get; set; }
		public double Level_dB_peSPL { get; set; }
        public double ClickLength_s  { get; set; }
 		public double Period_s  { get; set; }
    }
}
