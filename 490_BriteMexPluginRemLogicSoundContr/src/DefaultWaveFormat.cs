/*
 * Supplies a fixed wave format of 16-bit samples, two channels and 44100 samples per second,
 * through explicit IWaveFormat members reachable only via the interface.
 */
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    public class DefaultWaveFormat : IWaveFormat
    {
        int IWaveFormat.BitsPerSample
        {
            get
            {
                return 16;
            }
        }

        int IWaveFormat.NoOfChannels
        {
            get
            {
                return 2;
            }
        }

        int IWaveFormat.SamplesPerSecond
        {
            get
            {
                return 44100;
            }
        }
    }
}
