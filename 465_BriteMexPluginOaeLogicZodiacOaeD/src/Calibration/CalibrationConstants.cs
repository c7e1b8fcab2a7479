using NorsaVel.NumLib;
using System;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration
{
    public static class CalibrationConstants
    {
        public const double Spk_V_per_FS = 3.014; // volts per bit (peak to peak = 2), increase value if the signal in reaching the distortion threshold
        public const double Mic_FS_per_V = .2142;  // bits per volt (peak to peak = 2) 


        /// <summary>
        /// Peak-to-RMS ratio of a sine, about 3.01 dB.
        /// </summary>
        public static readonly double PureToneCrestFactor = Math.Sqrt(2d); //http://mathworld.wolfram.com/RMSAmplitude.html
        public static readonly double PureToneCrestFactor_dB = PureToneCrestFactor.AmpTo_dB();
    }
}
