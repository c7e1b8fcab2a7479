/*
 * Holds one TeOaeClickProcessor result: the response and noise magnitude spectra in pascals with
 * their bin spacing, the averaged A and B time buffers, the sample rate, accepted and rejected
 * frame counts, and elapsed time.
 */
namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    public class TeOaeClickResponse
    {
        /// <summary>
        /// Arrays are stored by reference, so later changes by the caller would show here.
        /// </summary>
        public TeOaeClickResponse(double[] signal_Pa, double[] noise_Pa, double frequencyResolution, double[] bufferA_Pa, double[] bufferB_Pa, double samplerate, int accepted, int rejected, double time_s)
        {
            Signal_Pa = signal_Pa;
            Noise_Pa = noise_Pa;
            FrequencyResolution = frequencyResolution;
            BufferA_Pa = bufferA_Pa;
            BufferB_Pa = bufferB_Pa;
            Samplerate = samplerate;
            AcceptedCount = accepted;
            RejectedCount = rejected;
            Time_s = time_s;
        }

        public int AcceptedCount { get; private set; }
        public double[] BufferA_Pa { get; private set; }
        public double[] BufferB_Pa { get; private set; }
        public double FrequencyResolution { get; private set; }
        public double[] Noise_Pa { get; private set; }
        public int RejectedCount { get; private set; }
        public double[] Signal_Pa { get; private set; }
        public double Samplerate { get; private set; }
        /// <summary>
        /// Seconds since the processor's timer started.
        /// </summary>
        public double Time_s { get; private set; }
    }
}
