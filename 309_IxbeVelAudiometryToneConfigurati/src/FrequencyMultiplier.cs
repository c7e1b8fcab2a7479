/*
 * Mutable value pairing a frequency with a factor. As a struct, a copy read from a list changes
 * independently of the stored element.
 */
namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
    public struct FrequencyMultiplier
    {
        public double Frequency { get; set; }
        public double Factor { get; set; }

        public FrequencyMultiplier(double frequency, double factor)
        {
            Frequency = frequency;
            Factor = factor;
        }
    }
}
