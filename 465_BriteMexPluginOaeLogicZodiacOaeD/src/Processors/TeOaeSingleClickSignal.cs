/*
 * Click signal that plays the stored impulse once at the start of each interval and silence
 * elsewhere.
 */
namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    internal class TeOaeSingleClickSignal : TeOaeClickSignal
    {
		public TeOaeSingleClickSignal(double length_s, int period, bool polarity) : base(length_s, period, polarity)
        {
        }

		public override double Amplitude(long index)
		{
			// The index is reduced to its position within the period, then within the interval;
			// positions past the impulse length return 0.
			var idx = index % Period % Interval;
			if (idx < Impulse.Length)
			{
				var z = Impulse[idx];
				// The impulse is scaled to 95% and inverted, then Sign flips it again for the
				// chosen polarity.
				return Sign * (-0.95 * z);
			}
			else
				return 0;
		}
    }
}
