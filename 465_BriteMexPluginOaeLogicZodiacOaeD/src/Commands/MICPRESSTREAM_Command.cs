/*
 * Builds the MICPRESSTREAM firmware command from start flag, channel, mic gain step, play flag,
 * two output attenuations, sample count and contra flag. When play is false both attenuators are
 * sent as 127.
 */
using NorsaVel.Devices.ZodiacRaw;
using NorsaVel.Devices.ZodiacRaw.Commands;
using NorsaVel.NumLib;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Commands
{
    public class MICPRESSTREAM_Command : AckReplyCommand
    {
        public MICPRESSTREAM_Command(bool start, int channel, bool play, int MicGainStep, double ch1_dBFS, double ch2_dBFS, int samples, bool contra=false) : base(new string[]{"MICPRESSTREAM", start.ToFwString(), channel.ToString(),
                                                                                                                           MicGainStep.ToString(),                                    play ? "1" : "0", play ? ToOutputAttenuator(ch1_dBFS) : "127", play ? ToOutputAttenuator(ch2_dBFS) : "127", samples.ToString(), contra.ToFwString() })
        {
            // The base command is already built when this check throws for any count not divisible
            // by 16.
            if (samples % 16 != 0)
            {
                throw new System.ArgumentException("MICPRESSTREAM samples = " + samples);
            }
        }

        /// <summary>
        /// Converts dBFS to attenuator steps of 0.5 dB. Example: -20.3 dBFS gives 40.6, rounded to
        /// 41; levels above 0 dBFS clamp to 0, below -63.5 clamp to 127, and below -100 return 127
        /// directly.
        /// </summary>
        private static string ToOutputAttenuator(double dBFS)
        {
            if (dBFS < -100)
            {
                return "127";
            }

            var output = (-dBFS * 2).RoundToInt(System.MidpointRounding.AwayFromZero);

            if (output < 0)
            {
                output = 0;
            }
            if (output > 127)
            {
                output = 127;
            }

            return output.ToString();
        }
    }
}
