using System;
using System.Collections.Generic;

namespace Jalvetro.AURICALCalibSoundCard.Logic.SignalProcessing
{
    /// <summary>
    /// The equalizer of each speaker, computed from its pink-noise recording.
    /// </summary>
    public static class SignalAnalyse
    {
        public static SpkCalibrationData EqSpk_1 = new SpkCalibrationData(SpeakerChannel.Spk_1_PMM);
        public static SpkCalibrationData EqSpk_2 = new SpkCalibrationData(SpeakerChannel.Spk_2);

        /// <summary>The normalized coefficients of the last equalizer computed.</summary>
        public static List<double> CoeffNormalized = new List<double>();

        /// <summary>
        /// Inverts the averaged response of the recording (smoothed, held flat below 100 Hz and above 16 kHz,
        /// boost limited to MaxCorrection_dB) into Common.Ncoeff windowed FIR coefficients, normalized to 1.
        /// </summary>
        public static void Calc_EQ_coeff(SpeakerChannel spkCh, List<double> recording, double volumeGainPC)
        {
            double[] response = Functions.CalcAvgPinkNoiseH(recording);
            double[] inverse = new double[response.Length];
            for (int i = 0; i < response.Length; i++)
                inverse[i] = response[i] > 0 ? 1 / response[i] : 0;
            inverse = Functions.Extrapolate_LowAndHigh(inverse, 16000, 20000, 100);
            inverse = Functions.LimitResponseGain(Functions.SmoothResponse(inverse), Configuration.PersistedConfiguration.MaxCorrection_dB);
            double[] coeffs = Functions.Calc_CoefficientsWindow(Functions.Calc_CoefficientsNoWindow(Functions.Calc_ImpulseResponse(inverse)));
            double maxValue;
            CoeffNormalized = Functions.Normalize_EQcoeff(coeffs, out maxValue);
            var eq = new SpkCalibrationData(spkCh)
            {
                NormalizedCoefs = CoeffNormalized,
                EqScaleFactor_dB = Functions.GainTodBFromFS(maxValue),
                Normalized_dB = Functions.GainTodBFromFS(Functions.CalcRMS(recording)),
                Play_dBFS = volumeGainPC,
                Valid = true
            };
            if (spkCh == SpeakerChannel.Spk_1_PMM)
                EqSpk_1 = eq;
            else
                EqSpk_2 = eq;
        }
    }
}
