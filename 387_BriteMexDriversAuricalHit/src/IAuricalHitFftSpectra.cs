/*
 * Defines a contract for a live FFT spectrum measurement: a caller starts it with a window length,
 * window type and coupler gain options, receives spectra through an event, and stops it,
 * optionally playing noise or a tone on a transducer meanwhile.
 */
using System;

using BriteMex.SoundCardIO;
using static BriteMex.SoundCardIO.DspLib;
using BriteMex.Drivers.PortTypes;

namespace BriteMex.Drivers.AuricalHit
{
    public interface IAuricalHitFftSpectra
    {
        // To control the inter-measurement delay
        void StartFftSpectra(
            double windowLengthRequest,
            TimeWindowType windowType = TimeWindowType.BlackmanHarris74,
            bool autoAdjustCouplerGain = true,
            MicrophoneGainStep? initialCouplerGainStep = null);

        double FftSpectraWindowLength { get; }
        double FftSpectraPerSec { get; }

        void StopFftSpectra();

        /// <summary>
        /// Subscribers receive each spectrum while the measurement runs.
        /// </summary>
        event Action<FftData> NewFftSpectrum;

        // To be used, optionally, after StartFftSpectra to output a live noise signal

        void StartOutput(HitBoxTransducer transducer, double level_dBFS, string filePath, double[] eqLevels161);
        /// <summary>
        /// Outputs a single tone instead of the noise file StartOutput plays.
        /// </summary>
        void StartOutputTone(HitBoxTransducer transducer, double frequency, double level_dBFS);
        void StopOutput();
    }
}
