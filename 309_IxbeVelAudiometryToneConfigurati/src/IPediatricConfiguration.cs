/*
 * Interface and plain implementation for the nullable 6 kHz pediatric flag. The parameterless
 * constructor leaves the flag null.
 */
namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
    public interface IPediatricConfiguration
    {
        bool? Enable6kHz { get; set; }
    }

    public class PediatricConfiguration : IPediatricConfiguration
    {
        public PediatricConfiguration()
        {
        }

        public PediatricConfiguration(bool? enable6KHz)
        {
            Enable6kHz = enable6KHz;
        }

        public bool? Enable6kHz { get; set; }
    }
}
