/*
 * Carries the result of one DPOAE processing step: the calibrated spectrum in pascal with its bin
 * spacing, the accept and reject counts, elapsed seconds, this frame's noise floor and the
 * stimulus setup. NofFrames and FrameNoiseFloorRatio_dB are computed on each read.
 */
using System;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    public class DpOaeResponse
	{
		public DpOaeResponse(double[] fft_Pa, double frequencyResolution, int accepted, int rejected, double time, double nf_dB, DpOaeSetup setup)
		{
			Fft_Pa = fft_Pa;
			FrequencyResolution = frequencyResolution;
			NofAccepted = accepted;
			NofRejected = rejected;
            Time_s = time;
            Setup = setup;
			FrameNoiseFloor_dB = nf_dB;
		}

		public double[] Fft_Pa { get; private set; }
		public double FrequencyResolution { get; private set; }
		public int NofAccepted { get; private set; }
		public int NofRejected { get; private set; }
        public int NofFrames { get { return NofAccepted + NofRejected; } }
        public double FrameNoiseFloor_dB { get; private set; }
        /// <summary>
        /// Noise floor relative to the quieter target; a floor of 10 dB with targets of 65 and 55
        /// dB SPL gives -45 dB.
        /// </summary>
        public double FrameNoiseFloorRatio_dB { get { return FrameNoiseFloor_dB - Math.Min(Setup.Target1_dBSPL, Setup.Target2_dBSPL); } }
        public double Time_s { get; private set; }
        public DpOaeSetup Setup { get; private set; }
	}
}
