/*
 * Band-limited correlation, emission strength and energy ratios for two paired sample buffers A
 * and B, dB signal and noise spectra built from those buffers, and peak detection in such a
 * spectrum. The buffers are trimmed of trailing samples that are zero in both, shifted by a start
 * offset, scaled, zero-padded and windowed before DspLib transforms them. The band methods zero
 * the bins outside each band, transform back, and correlate the two filtered signals. The spectrum
 * method turns A+B, or a per-bin product of A and B, into a signal spectrum and A−B into a noise
 * spectrum. Every method is static and no fields are shared, so results flow only through return
 * values, out parameters and caller-supplied arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using BriteMex.SoundCardIO;
using NUnit.Framework;

namespace BriteMex.Plugin.Oae.Common.Types
{
    public static class MathUtil
    {
        /// <summary>
        /// Selects the FFT length used by TeOeaFftAnalysis: NoExtension keeps the power-of-two
        /// buffer length, and both other values double it with zero padding, which halves the bin
        /// spacing. ExtendPreserveLevel also adds 10·log10(2), about 3.01 dB, to the level
        /// correction.
        /// </summary>
        public enum FrequencyResolutionExtension
        {
            NoExtension,
            ExtendPreserveEnergy,
            ExtendPreserveLevel
        } ; 

        /// <summary>
        /// Correlation without mean removal: Σab / sqrt(Σa²·Σb²) over the half-open range [startIx,
        /// stopIx). For a={1,2} and b={2,4} this gives 10/sqrt(5·20) = 1.
        /// </summary>
        public static double GetCorrelationNoDcComponent(double[] bufferA, double[] bufferB, int startIx, int stopIx)
        {
            if (bufferA == null) throw new ArgumentNullException("bufferA");
            if (bufferB == null) throw new ArgumentNullException("bufferB");
            if (startIx < 0) throw new ArgumentOutOfRangeException("startIx < 0");
            if (stopIx < startIx) throw new ArgumentOutOfRangeException("stopIx < startIx");
            // stopIx is exclusive, so it may equal the buffer length but not exceed it.
            if (stopIx > bufferA.Length || stopIx > bufferB.Length) throw new ArgumentOutOfRangeException("stopIx > buffer length");

            double productSum = ProductSum(bufferA, bufferB, startIx, stopIx);
            double sumSquaresA = SquareSum(bufferA, startIx, stopIx);
            double sumSquaresB = SquareSum(bufferB, startIx, stopIx);
            // If either range is all zeros or the range is empty, this is 0/0 and the result is
            // NaN.
            return productSum / Math.Sqrt(sumSquaresA * sumSquaresB);
        }

        /// <summary>
        /// Pearson correlation over [startIx, stopIx), built from the raw sums. Example a={1,2,3},
        /// b={2,4,6}: sums 6 and 12, product sum 28, square sums 14 and 56, n=3, so the numerator
        /// is 28−24=4, the divisor is sqrt(2·8)=4, and the result is 1.
        /// </summary>
        public static double GetCorrelation(double[] bufferA, double[] bufferB, int startIx, int stopIx)
        {
            if (bufferA == null) throw new ArgumentNullException("bufferA");
            if (bufferB == null) throw new ArgumentNullException("bufferB");
            if (startIx < 0) throw new ArgumentOutOfRangeException("startIx < 0");
            if (stopIx < startIx) throw new ArgumentOutOfRangeException("stopIx < startIx");
            if (stopIx > bufferA.Length || stopIx > bufferB.Length) throw new ArgumentOutOfRangeException("stopIx > buffer length");

            double sumA = Sum(bufferA, startIx, stopIx);
            double sumB = Sum(bufferB, startIx, stopIx);
            double productSum = ProductSum(bufferA, bufferB, startIx, stopIx);
            double sumSquaresA = SquareSum(bufferA, startIx, stopIx);
            double sumSquaresB = SquareSum(bufferB, startIx, stopIx);
            // An empty range gives count 0. The divisions below then yield NaN.
            int count = stopIx - startIx;

            // These are n times the true variances, and the numerator is n times the covariance.
            // The factor n cancels in the ratio.
            double varianceA = sumSquaresA - sumA * sumA / count;
            double varianceB = sumSquaresB - sumB * sumB / count;
            // A constant range has zero variance, so the divisor is 0 and the result is NaN or
            // infinite.
            double divisor = Math.Sqrt(varianceA * varianceB);
            return (productSum - sumA * sumB / count) / divisor;
        }

        /// <summary>
        /// Computes one correlation per frequency band. Both buffers go through one windowed
        /// forward FFT. For each band, copies of the spectra have the bins outside the band zeroed
        /// and are transformed back, and the two filtered time signals are correlated. If
        /// emisionStrength or snRatio is given, it is filled per band from the same filtered
        /// signals.
        /// </summary>
        public static double[] GetBandCorrelations(double[] bufferA, double[] bufferB, double sampleTimeMicroSec, double[] bandLowerFrequencies, double[] bandUpperFrequencies, bool extendFrequencyResolution, double correction, int startOffset, double[] emisionStrength = null, double[] snRatio = null)
        {
            if (bufferA == null) throw new ArgumentNullException("bufferA");
            if (bufferB == null) throw new ArgumentNullException("bufferB");
            if (bufferA.Length != bufferB.Length) throw new ArgumentOutOfRangeException("bufferA.Length != bufferB.Length");
            // The forward FFT in DspLib takes power-of-two lengths. The extended length (×1 or ×2)
            // stays a power of two.
            if (!DspLib.IsPowerOfTwo(bufferA.Length)) throw new ArgumentOutOfRangeException("buffer Length must be power of 2");
            if (bandLowerFrequencies.Length != bandUpperFrequencies.Length) throw new ArgumentOutOfRangeException("bandLowerFrequencies.Length != bandUpperFrequencies.Length");

            int origLength = bufferA.Length;
            int bandCount = bandLowerFrequencies.Length;
            double[] correlations = new double[bandCount];

            // Walks back from the last index while both buffers are zero there, stopping at 0.
            // Example: with 512 samples whose last 12 are zero in both, sigRmsMax ends at 499.
            int sigRmsMax = origLength - 1;
            while (sigRmsMax > 0 && (bufferA[sigRmsMax] == 0.0 && bufferB[sigRmsMax] == 0.0))
                sigRmsMax--;

            // Continuing that example with startOffset 130 gives dataLength 370 usable samples.
            int dataLength = sigRmsMax + 1 - startOffset;

            // No samples remain after the offset, so every band reports NaN and the optional
            // output arrays are left untouched.
            if (dataLength <= 0)
            {
                for (int i = 0; i < correlations.Length; i++)
                    correlations[i] = Double.NaN;

                return correlations;
            }
            
            // A factor of 2 doubles the FFT length with trailing zeros, which halves
            // bandResolution below.
            int windowLength = extendFrequencyResolution ? 2 : 1;

            //if two fft transformations are calculated, one for original and 
            //one for the half-Hz frequency shifted signal
            double[] bufferAExt = new double[origLength * windowLength];
            double[] bufferBExt = new double[origLength * windowLength];
            // Data is shifted so the sample at startOffset lands at index 0. Everything past
            // dataLength stays zero, including the whole extension.
            Array.Copy(bufferA, startOffset, bufferAExt, 0, dataLength);
            Array.Copy(bufferB, startOffset, bufferBExt, 0, dataLength);

            // Multiply returns a new array, so reassigning here leaves the caller's buffers
            // unchanged.
            bufferAExt = Multiply(bufferAExt, correction);
            bufferBExt = Multiply(bufferBExt, correction);

            // Window half-width in samples derived from the sample time. At 38.4 µs, 2570/38.4 =
            // 66.93, which rounds to 67.
            int windowHalfWidth = (int)Math.Round(2.57 * 1000 / sampleTimeMicroSec);
            // The window spans samples 0 to dataLength because the data has been shifted to start
            // at index 0.
            DspLib.ITimeWindow window = new CosineWindowWithOffset(0, dataLength, windowHalfWidth);
            var fftAComplexEnergy = DspLib.FFTPow2TimeToFrequency(bufferAExt, window, true);
            var fftBComplexEnergy = DspLib.FFTPow2TimeToFrequency(bufferBExt, window, true);

            // Bin spacing in Hz is the sampling rate divided by the FFT length. At 38.4 µs with
            // 512 samples extended to 1024, this is 26041.67/1024 ≈ 25.43 Hz.
            double bandResolution = 1000000.0 / sampleTimeMicroSec / bufferAExt.Length;
            for (int b = 0; b < bandCount; b++)
            {
                // The filter zeroes bins in place, so each band works on a fresh copy of the
                // unfiltered spectra.
                var fftAFilter = (Complex[])fftAComplexEnergy.Clone();
                var fftBFilter = (Complex[])fftBComplexEnergy.Clone();

                double lower = bandLowerFrequencies[b];
                double upper = bandUpperFrequencies[b];

                // Integer truncation floors the limits. At 25.43 Hz per bin, 500 Hz gives bin 19
                // and 1500 Hz gives bin 58, so only bins 19 to 57 survive.
                int lowerLim = (int)(lower / bandResolution);
                int upperLim = (int)(upper / bandResolution);

                //zero out all frequencies except the ones in the current band
                for (int i = 0; i < lowerLim; i++)
                {
                    fftAFilter[i] = 0;
                    fftBFilter[i] = 0;
                }
                // Every bin from upperLim to the end of the array is cleared, so only the range
                // [lowerLim, upperLim) is kept.
                for (int i = upperLim; i < fftAFilter.Length; i++)
                {
                    fftAFilter[i] = 0;
                    fftBFilter[i] = 0;
                }

                //do inverse FFT of the filtered data
                var timeDomainDataA = DspLib.FFTPow2FrequencyToTime(fftAFilter, true);
                var timeDomainDataB = DspLib.FFTPow2FrequencyToTime(fftBFilter, true);

                // The correlation covers dataLength·windowLength samples of the inverse transform,
                // which includes the zero-padded extension when it is enabled.
                correlations[b] = GetCorrelation(timeDomainDataA, timeDomainDataB, 0, dataLength * windowLength);

                // Output arrays shorter than the band count are filled only for the bands they
                // have room for. Null skips the calculation entirely.
                if (emisionStrength != null)
                {
                    if (emisionStrength.Length > b)
                        emisionStrength[b] = GetEmissionStrength(timeDomainDataA, timeDomainDataB, 0, timeDomainDataB.Length, dataLength);
                }
                if (snRatio != null)
                {
                    if (snRatio.Length > b)
                        snRatio[b] = GetSNRatio(timeDomainDataA, timeDomainDataB, 0, timeDomainDataA.Length);
                }
            }

            return correlations;
        }


        /// <summary>
        /// Same trimming, offset, scaling and windowing as GetBandCorrelations. Here the window is
        /// applied explicitly, and a split real/imaginary complex FFT is used. Each band keeps a
        /// positive-frequency bin range and its mirror range at the top of the array. Correlation
        /// is computed without mean removal over the first dataLength samples only.
        /// </summary>
        public static double[] CapellaClassicGetBandCorrelations(double[] bufferA, double[] bufferB, double sampleTimeMicroSec, double[] bandLowerFrequencies, double[] bandUpperFrequencies, bool extendFrequencyResolution, double correction, int startOffset, double[] emisionStrength = null, double[] snRatio = null)
        {
            // Fixed to true here, so the zero-imaginary, no-DC and dataLength-range paths below
            // are the ones taken.
            bool removeDcComponent = true;
            if (bufferA == null) throw new ArgumentNullException("bufferA");
            if (bufferB == null) throw new ArgumentNullException("bufferB");
            if (bufferA.Length != bufferB.Length) throw new ArgumentOutOfRangeException("bufferA.Length != bufferB.Length");
            if (!DspLib.IsPowerOfTwo(bufferA.Length)) throw new ArgumentOutOfRangeException("buffer Length must be power of 2");
            if (bandLowerFrequencies.Length != bandUpperFrequencies.Length) throw new ArgumentOutOfRangeException("bandLowerFrequencies.Length != bandUpperFrequencies.Length");

            int origLength = bufferA.Length;
            int bandCount = bandLowerFrequencies.Length;
            double[] correlations = new double[bandCount];

            int sigRmsMax = origLength - 1;
            while (sigRmsMax > 0 && (bufferA[sigRmsMax] == 0.0 && bufferB[sigRmsMax] == 0.0))
                sigRmsMax--;

            int dataLength = sigRmsMax + 1 - startOffset;

            if (dataLength <= 0)
            {
                for (int i = 0; i < correlations.Length; i++)
                    correlations[i] = Double.NaN;

                return correlations;
            }

            int windowLength = extendFrequencyResolution ? 2 : 1;

            //if two fft transformations are calculated, one for original and 
            //one for the half-Hz frequency shifted signal
            double[] bufferAExt = new double[origLength * windowLength];
            double[] bufferBExt = new double[origLength * windowLength];
            Array.Copy(bufferA, startOffset, bufferAExt, 0, dataLength);
            Array.Copy(bufferB, startOffset, bufferBExt, 0, dataLength);

            bufferAExt = Multiply(bufferAExt, correction);
            bufferBExt = Multiply(bufferBExt, correction);

            int windowHalfWidth = (int)Math.Round(2.57 * 1000 / sampleTimeMicroSec);
            DspLib.ITimeWindow window = new CosineWindowWithOffset(0, dataLength, windowHalfWidth);

            // ApplyWindow multiplies each sample by window.Amplitude(i) into a new array, so the
            // transform below sees already-windowed data.
            bufferAExt = ApplyWindow(bufferAExt, window);
            bufferBExt = ApplyWindow(bufferBExt, window);

            // A zero-filled imaginary input, so the forward transform starts from a purely real
            // signal. The same array is passed for both buffers.
            double[] frequencyDomainImA = new double[bufferAExt.Length];
            double[] timeDomainReA;
            double[] timeDomainImA;
            double[] timeDomainReB;
            double[] timeDomainImB;
            
            // The final argument is false here and true in the band loop, switching between the
            // two transform directions. The output names are kept as they stand.
            DspLib.FFTPow2Complex(bufferAExt, frequencyDomainImA, out timeDomainReA, out timeDomainImA, false);
            DspLib.FFTPow2Complex(bufferBExt, frequencyDomainImA, out timeDomainReB, out timeDomainImB, false);

            if (removeDcComponent)
            {
                // The transformed imaginary parts are replaced by the zero-filled input array, and
                // A and B then share that one array. The per-band Clone calls below stop
                // ClearRange from writing into this shared array.
                timeDomainImA = frequencyDomainImA;
                timeDomainImB = frequencyDomainImA;
            }

            double bandResolution = 1000000.0 / sampleTimeMicroSec / bufferAExt.Length;
            for (int b = 0; b < bandCount; b++)
            {
                var fftAReFilter = (double[])timeDomainReA.Clone();
                var fftAImFilter = (double[])timeDomainImA.Clone();
                var fftBReFilter = (double[])timeDomainReB.Clone();
                var fftBImFilter = (double[])timeDomainImB.Clone();

                double lower = bandLowerFrequencies[b];
                double upper = bandUpperFrequencies[b];

                // Example at 25.43 Hz per bin with 1024 bins and a band of 500 to 1500 Hz:
                // lowerLim 19, upperLim 58, upperLim2 966, lowerLim2 1005. The three ClearRange
                // calls zero [0,19), [58,966) and [1005,1024), keeping bins 19–57 and their mirror
                // bins 966–1004.
                int lowerLim = (int) (lower/bandResolution);
                int upperLim = (int) (upper/bandResolution);
                int upperLim2 = fftAReFilter.Length - upperLim;
                int lowerLim2 = fftAReFilter.Length - lowerLim;

                ClearRange(fftAReFilter, fftAImFilter, fftBReFilter, fftBImFilter, 0, lowerLim);
                ClearRange(fftAReFilter, fftAImFilter, fftBReFilter, fftBImFilter, upperLim, upperLim2);
                ClearRange(fftAReFilter, fftAImFilter, fftBReFilter, fftBImFilter, lowerLim2, fftAReFilter.Length);

                double[] signalReA, signalImA;
                double[] signalReB, signalImB;
     
                // Only the real parts of the inverse transforms, signalReA and signalReB, are used
                // below.
                DspLib.FFTPow2Complex(fftAReFilter, fftAImFilter, out signalReA, out signalImA, true);
                DspLib.FFTPow2Complex(fftBReFilter, fftBImFilter, out signalReB, out signalImB, true);

                // Limiting the range to dataLength drops the zero-padded tail, including the
                // extension, from the correlation and the ratios.
                int length = removeDcComponent ? dataLength : signalReA.Length;

                if (removeDcComponent)
                {
                    correlations[b] = GetCorrelationNoDcComponent(signalReA, signalReB, 0, length);
                }
                else
                {
                    correlations[b] = GetCorrelation(signalReA, signalReB, 0, length);
                }



                if (emisionStrength != null)
                {
                    if (emisionStrength.Length > b)
                        emisionStrength[b] = GetEmissionStrength(signalReA, signalReB, 0, length, dataLength);
                }
                if (snRatio != null)
                {
                    if (snRatio.Length > b)
                        snRatio[b] = GetSNRatio(signalReA, signalReB, 0, length);
                }
            }

            return correlations;
        }

        /// <summary>
        /// Zeroes indices [lower, upper) in all four arrays at once, so the real and imaginary
        /// parts of both signals stay filtered alike. If lower ≥ upper, nothing changes.
        /// </summary>
        private static void ClearRange(double[] fftAFilterRe, double[] fftAFilterIm, double[] fftBFilterRe, double[] fftBFilterIm, int lower, int upper)
        {
            for (int i = lower; i < upper; i++)
            {
                fftAFilterRe[i] = 0;
                fftAFilterIm[i] = 0;
                fftBFilterRe[i] = 0;
                fftBFilterIm[i] = 0;
            }
        }

        /// <summary>
        /// Ratio in dB of the energy of A+B to the energy of A−B over [startIx, stopIx). Example:
        /// an A+B energy of 100 and an A−B energy of 1 give 10·log10(100) = 20 dB.
        /// </summary>
        private static double GetSNRatio(double[] bufferA, double[] bufferB, int startIx, int stopIx)
        {
            if (bufferA == null) throw new ArgumentNullException("bufferA");
            if (bufferB == null) throw new ArgumentNullException("bufferB");
            if (startIx < 0) throw new ArgumentOutOfRangeException("startIx < 0");
            if (stopIx < startIx) throw new ArgumentOutOfRangeException("stopIx < startIx");
            if (stopIx > bufferA.Length || stopIx > bufferB.Length) throw new ArgumentOutOfRangeException("stopIx > buffer length");

            var aMinusB = AMinusB(bufferA, bufferB, startIx, stopIx);
            var aPlusB = APlusB(bufferA, bufferB, startIx, stopIx);
            // AMinusB and APlusB return arrays rebased to index 0, so their sums run from 0 to the
            // range length.
            double s = SquareSum(aMinusB, 0, stopIx - startIx);
            double sn = SquareSum(aPlusB, 0, stopIx - startIx);

            double snRatio;
            // If either energy is zero, the value is pinned to −80 instead of an infinite or
            // undefined log.
            if (sn > 0 && s > 0)
                snRatio = 10 * Math.Log10(sn / s);
            else
                snRatio = -80.0;
            return snRatio;
        }

        /// <summary>
        /// Level in dB of the A+B signal. The energy is divided by originalbufferLength,
        /// square-rooted, divided by 20 and converted with 20·log10. Zero energy gives −80.
        /// </summary>
        private static double GetEmissionStrength(double[] bufferA, double[] bufferB, int startIx, int stopIx, int originalbufferLength)
        {
            if (bufferA == null) throw new ArgumentNullException("bufferA");
            if (bufferB == null) throw new ArgumentNullException("bufferB");
            if (startIx < 0) throw new ArgumentOutOfRangeException("startIx < 0");
            if (stopIx < startIx) throw new ArgumentOutOfRangeException("stopIx < startIx");
            if (stopIx > bufferA.Length || stopIx > bufferB.Length) throw new ArgumentOutOfRangeException("stopIx > buffer length");

            var aPlusB = APlusB(bufferA, bufferB, startIx, stopIx);
            // The rebased array is summed from startIx to stopIx−startIx, which covers the whole
            // array when startIx is 0, as in both callers.
            double emissionStrength = SquareSum(aPlusB, startIx, stopIx - startIx);

            if (emissionStrength > 0)
                emissionStrength = 20 * Math.Log10(Math.Sqrt(emissionStrength / originalbufferLength) / 20.0);
            else
                emissionStrength = -80;

            return emissionStrength;
        }

        /// <summary>
        /// Produces per-bin dB spectra. The signal comes either from the average (A+B)/2 or, when
        /// crossPowerAnalysis is set, from the per-bin sum of products of A and B. The noise comes
        /// from the scaled difference A−B. Both spectra share the same window and level correction.
        /// The frequency spacing of the bins is returned through frequencyResolution.
        /// </summary>
        public static void TeOeaFftAnalysis(double[] bufferA, double[] bufferB, double sampleTimeMicroSec, int startOffset, double correctionFactor, out double[] signal, out double[] noise, out double frequencyResolution, FrequencyResolutionExtension frequencyResolutionExtension, bool crossPowerAnalysis)
        {
            if (bufferA == null) throw new ArgumentNullException("bufferA");
            if (bufferB == null) throw new ArgumentNullException("bufferB");
            if (bufferA.Length != bufferB.Length) throw new ArgumentOutOfRangeException("bufferA.Length != bufferB.Length");

            // A length that is not a power of two is cut down to the largest power of two below
            // it, dropping the tail. A length of 600 keeps 512 samples.
            bufferA = TruncateToPowerOf2(bufferA);
            bufferB = TruncateToPowerOf2(bufferB);

            int origLength = bufferA.Length;

            var bufferAExt = new double[origLength * (frequencyResolutionExtension == FrequencyResolutionExtension.NoExtension ? 1 : 2)];
            var bufferBExt = new double[origLength * (frequencyResolutionExtension == FrequencyResolutionExtension.NoExtension ? 1 : 2)];
            // Unlike the band methods, the data is not shifted by startOffset. The offset instead
            // sets where the window starts.
            Array.Copy(bufferA, bufferAExt, origLength);
            Array.Copy(bufferB, bufferBExt, origLength);

            // The trailing-zero scan runs on the truncated buffers, so zeros that were cut off
            // play no part.
            int sigRmsMax = origLength - 1;
            while (sigRmsMax > 0 && (bufferA[sigRmsMax] == 0.0 && bufferB[sigRmsMax] == 0.0))
                sigRmsMax--; 

            int data_length = sigRmsMax + 1 - startOffset;

            bufferAExt = Multiply(bufferAExt, correctionFactor);
            bufferBExt = Multiply(bufferBExt, correctionFactor);


            // Level correction for the zero padding and the shorter data. Example: 512 bins,
            // NoExtension, sigRmsMax 499 and startOffset 78 give data_length 422, so the
            // correction is 10·log10(512/422) ≈ 0.84 dB. If data_length is zero or negative, this
            // becomes infinite or NaN.
            double correction = 10 * Math.Log10((double) bufferAExt.Length / (double) data_length *
                                                (frequencyResolutionExtension ==
                                                 FrequencyResolutionExtension.ExtendPreserveLevel
                                                     ? 2
                                                     : 1));

            // Floor rather than Round: at 38.4 µs this gives 66 samples instead of 67.
            int winHalfWidth = (int)Math.Floor(2.57 * 1000 / sampleTimeMicroSec);
            // The window runs from startOffset to the last sample that is non-zero in either
            // buffer.
            DspLib.ITimeWindow window = new CosineWindowWithOffset(startOffset, sigRmsMax + 1, winHalfWidth);
            
            if (crossPowerAnalysis)
            {
                var fftAComplexEnergy = DspLib.FFTPow2TimeToFrequency(bufferAExt, window, true);
                var fftBComplexEnergy = DspLib.FFTPow2TimeToFrequency(bufferBExt, window, true);
                
                double[] crossPowerReAb;
                double[] crossPowerImAb;

                // Each bin yields ReA·ReB and ImA·ImB separately. Their sum, formed by APlusB on
                // the next line, equals the real part of A times the conjugate of B.
                CalculateCrossPowers(fftAComplexEnergy, fftBComplexEnergy, out crossPowerReAb, out crossPowerImAb);

                double[] crossPowerAb = APlusB(crossPowerReAb, crossPowerImAb);

                // This ToDb overload maps non-positive products to −100, which Correct then keeps
                // at −100.
                signal = ToDb(crossPowerAb);
                // The same offset is applied to signal and noise: the padding correction minus
                // 10·log10(200) ≈ 23.01 dB.
                Correct(signal, (correction - 10.0 * Math.Log10(200)));
            }
            else
            {
                // Averaging A and B before a single transform gives the complex spectrum of
                // (A+B)/2. Bins with zero power come out of ToDb as −50, and Correct then shifts
                // them by the correction.
                var fftcomplexEnergy = DspLib.FFTPow2TimeToFrequency(Multiply(APlusB(bufferAExt, bufferBExt), 0.5), window, true);
                signal = ToDb(fftcomplexEnergy);
                Correct(signal, (correction - 10.0 * Math.Log10(200)));
            }

            //With calculating noise signal as A - B instead of (A + B)/sqrt(2) the suppression of the underlying EOAE signal becomes  
            //much more effecitve - and also the amount of background noise ("shaping") is clearly reduced. Therefore - as well as the 
            //removal of the DC component for each frequency band - this are the key reasons for the significantly lower electrical
            //floor (noise signal) for the TEOAE measurement.
            var bufferAMinusB = AMinusB(bufferAExt, bufferBExt);

            //With the "half cross power" as new definition of the noise signal the value of power has to be decreased by
            //half the A + B noise signal
            if (crossPowerAnalysis)
                bufferAMinusB = Multiply(bufferAMinusB, 1.0 / Math.Sqrt(2));
            else
                bufferAMinusB = Multiply(bufferAMinusB, 0.5);

            // The noise spectrum uses the same window as the signal, so the two stay comparable
            // bin by bin.
            var noiseComplexEnergy = DspLib.FFTPow2TimeToFrequency(bufferAMinusB, window, true);

            noise = ToDb(noiseComplexEnergy);
            Correct(noise, (correction - 10.0 * Math.Log10(200)));

            double samplingRate = 1000000.0/sampleTimeMicroSec;
            // Example: 38.4 µs with a 512-bin FFT gives 26041.67/512 ≈ 50.86 Hz per bin.
            // ExtendPreserveEnergy or ExtendPreserveLevel halves this.
            frequencyResolution = samplingRate/bufferAExt.Length;
        }

        /// <summary>
        /// Produces per-bin products of the matching real parts and of the matching imaginary
        /// parts. B must have at least as many bins as A.
        /// </summary>
        private static void CalculateCrossPowers(Complex[] fftComplexEnergyA, Complex[] fftComplexEnergyB, out double[] crossPowerRe, out double[] crossPowerIm)
        {
            crossPowerRe = new double[fftComplexEnergyA.Length];
            crossPowerIm = new double[fftComplexEnergyA.Length];

            for (int i = 0; i < fftComplexEnergyA.Length; i++)
            {
                crossPowerRe[i] = fftComplexEnergyA[i].Real * fftComplexEnergyB[i].Real;
                crossPowerIm[i] = fftComplexEnergyA[i].Imaginary * fftComplexEnergyB[i].Imaginary;
            }
                
        }

        /// <summary>
        /// Energy over the half-open range [startIx, stopIx), computed as the product sum of a
        /// buffer with itself.
        /// </summary>
        private static double SquareSum(double[] buffer, int startIx, int stopIx)
        {
            return ProductSum(buffer, buffer, startIx, stopIx);
        }

        /// <summary>
        /// Sum of elementwise products over [startIx, stopIx). An empty range returns 0.
        /// </summary>
        private static double ProductSum(double[] bufferA, double[] bufferB, int startIx, int stopIx)
        {
            double sum = 0;
            for (int i = startIx; i < stopIx; i++)
            {
                sum += bufferA[i] * bufferB[i];
            }
            return sum;
        }

        private static double[] AMinusB(double[] bufferA, double[] bufferB)
        {
            return AMinusB(bufferA, bufferB, 0, bufferA.Length);
        }

        /// <summary>
        /// Returns a new array of length stopIx−startIx whose element 0 corresponds to startIx.
        /// </summary>
        private static double[] AMinusB(double[] bufferA, double[] bufferB, int startIx, int stopIx)
        {
            double[] a = new double[stopIx - startIx];
            for(int i = startIx; i < stopIx; i++)
            {
                a[i-startIx] = bufferA[i] - bufferB[i];
            }
            return a;
        }

        private static double[] APlusB(double[] bufferA, double[] bufferB)
        {
            return APlusB(bufferA, bufferB, 0, bufferA.Length);
        }

        /// <summary>
        /// Same indexing as AMinusB, with the elements added instead of subtracted.
        /// </summary>
        private static double[] APlusB(double[] bufferA, double[] bufferB, int startIx, int stopIx)
        {
            double[] a = new double[stopIx - startIx];
            for (int i = startIx; i < stopIx; i++)
            {
                a[i - startIx] = bufferA[i] + bufferB[i];
            }
            return a;
        }

        /// <summary>
        /// Returns a scaled copy. The input array is never modified.
        /// </summary>
        private static double[] Multiply(double[] buffer, double multiplier)
        {
            double[] a = new double[buffer.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                a[i] = buffer[i]*multiplier;
            }
            return a;
        }

        /// <summary>
        /// Multiplies each sample by the window amplitude at the same index, returning a new array.
        /// </summary>
        private static double[] ApplyWindow(double[] buffer, DspLib.ITimeWindow window)
        {
            double[] a = new double[buffer.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                a[i] = buffer[i]*window.Amplitude(i);
            }
            return a;
        }

        /// <summary>
        /// Adds the level correction in place. Values below −99, which includes the −100 floor of
        /// the product overload of ToDb, are set to exactly −100 and not shifted.
        /// </summary>
        private static void Correct(double[] signal, double correction)
        {
            for (int i = 0; i < signal.Length; i++)
            {
                if (signal[i] < -99)
                    signal[i] = -100;
                else
                    signal[i] += correction;
            }
        }

        /// <summary>
        /// Power per bin as |z|², converted with 10·log10. Bins with zero power become −50.
        /// </summary>
        private static double[] ToDb(Complex[] fftComplexEnergy)
        {
            double[] fft = new double[fftComplexEnergy.Length];
            for (int p = 0; p < fftComplexEnergy.Length; p++)
            {
                Complex z = fftComplexEnergy[p];
                double pwr = z.Real * z.Real + z.Imaginary * z.Imaginary;

                if (pwr > 0)
                {
                    fft[p] = 10 * Math.Log10(pwr);
                }
                else
                {
                    fft[p] = -50;
                }
            }

            return fft;
        }

        /// <summary>
        /// Converts per-bin products to dB. Zero or negative products become −100, since a log is
        /// only defined for positive values.
        /// </summary>
        private static double[] ToDb(double[] crossPower)
        {
            double[] fft = new double[crossPower.Length];

            for (int p = 0; p < crossPower.Length; p++)
            {
                if (crossPower[p] > 0)
                {
                    fft[p] = 10 * Math.Log10(crossPower[p]);
                }
                else
                {
                    fft[p] = -100;
                }
            }

            return fft;
        }

        /// <summary>
        /// Plain sum over [startIx, stopIx). It returns 0 for an empty range.
        /// </summary>
        private static double Sum(double[] bufferA, int startIx, int stopIx)
        {
            double sum = 0;
            for (int i = startIx; i < stopIx; i++)
            {
                sum += bufferA[i];
            }
            return sum;
        }

        /// <summary>
        /// Copies the first count elements into a new array. Array.Copy throws if count exceeds the
        /// buffer length.
        /// </summary>
        private static T[] Truncate<T>(T[] buffer, int count)
        {
            var ret = new T[count];
            Array.Copy(buffer, ret, count);
            return ret;
        }

        /// <summary>
        /// Example: for length 600, count doubles up to 1024 and is halved to 512, the largest
        /// power of two below 600.
        /// </summary>
        private static double[] TruncateToPowerOf2(double[] buffer)
        {
            if (DspLib.IsPowerOfTwo(buffer.Length))
            {
                return buffer;
            }
            else
            {
                int count = 1;
                while (count < buffer.Length)
                {
                    count *= 2;
                }
                count /= 2;
                return Truncate(buffer, count);
            }
        }

        /// <summary>
        /// Returns spectrum bin indices of peaks between roughly lowerFrequency and upperFrequency.
        /// A bin qualifies when it stands selectCriteria dB above a sliding mean of n bins and at
        /// least selectCriteria dB above the noise at the same bin. Each run of consecutive
        /// qualifying bins, once broken by a failing bin, contributes its highest bin. Returns null
        /// when the spectrum has no more than n bins.
        /// </summary>
        public static List<int> CalculateSOAEPeaks(TeSeOaeData data, double selectCriteria, int lowerFrequency, int upperFrequency)
        {
            List<int> peaks = new List<int>();
            double sum = 0;
            // Width of the sliding mean: n/2 bins below the current bin and n/2−1 above it.
            int n = 10;
            
            // Example: with 25 Hz bins and an upper frequency of 5000 Hz, end is bin 200.
            int end = (int)Math.Ceiling(upperFrequency/data.FrequencyResolution);
            int count;
            // The loop stops before count and the slide reads bin i+n/2, so the largest index read
            // is count+4. In the first branch that is end+9, which stays below the length because
            // n+end ≤ length. In the second branch it is exactly length−1.
            if (n + end <= data.SignalSpectrum.Length)
            {
                count = n / 2 + end;
            }            
            else if(n < data.SignalSpectrum.Length)
            {
                count = data.SignalSpectrum.Length - n / 2;
            }
            else
            {
                return null;
            }

            // The average is started on bins begin - 5 to begin + 4. begin is half a window below
            // the lower-frequency bin, raised to at least n/2 so that the first read stays inside
            // the array.
            int begin = Math.Max((int)Math.Ceiling(lowerFrequency/data.FrequencyResolution) - n/2, n/2);
            // Holds the mean over all n bins of the window.
            double avgOfFour;
            for (int i = begin - n / 2; i < begin + n / 2; i++)
            {
                sum += data.SignalSpectrum[i];
            }

            List<int> peakIndexes = new List<int>();
            for (int i = begin; i < count; i++)
            {
                avgOfFour = sum / n;

                // Both tests use dB differences: the bin against the local mean, and the signal
                // against the noise at that bin.
                if ((data.SignalSpectrum[i] >= avgOfFour + selectCriteria) && (data.SignalSpectrum[i] - data.NoiseSpectrum[i] >= selectCriteria))
                {
                    //add to peakIndexes
                    peakIndexes.Add(i);
                }
                else
                {
                    //add to peaks
                    if (peakIndexes.Count > 0)
                    {

                        // A failing bin ends the current run, and the run's strongest bin is
                        // recorded as one peak.
                        peaks.Add(FindPeakIndex(peakIndexes, data.SignalSpectrum));
                        peakIndexes.Clear();
                    }
                }

                // Moves the window one bin up for the next i, adding bin i+5 and dropping bin i−5,
                // so the sum always covers bins i−5 to i+4.
                sum += data.SignalSpectrum[i + n / 2] - data.SignalSpectrum[i - n / 2];
            }
            return peaks;            
        }

        /// <summary>
        /// Returns the index from the run whose spectrum value is highest. A single-element run
        /// returns its only index directly.
        /// </summary>
        private static int FindPeakIndex(List<int> peakIndexes, double[] spectrum)
        {
            if (peakIndexes.Count == 1)
            {
                return peakIndexes[0];
            }
            else
            {
                double max = double.MinValue;
                int index = 0;
                for (int i = 0; i < peakIndexes.Count; i++)
                {
                    // The strict comparison keeps the first index on ties.
                    if (spectrum[peakIndexes[i]] > max)
                    {
                        max = spectrum[peakIndexes[i]];
                        index = i;
                    }
                }
                return peakIndexes[index];
            }
        }

        /// <summary>
        /// Supplies two sample buffers: the embedded arrays when folder is null or empty, otherwise
        /// the first two lines of TimeBuffer.csv in that folder.
        /// </summary>
        private static void LoadData(out double[] bufferA, out double[] bufferB, string folder)
        {
            double[] timeA = new[] { -654.57, -654.56, -654.56, -654.56, -654.56, -654.56, -654.56, -442.71, -442.71, -442.71, -1925.66, -3832.33, -2349.37, -866.42, -442.71, -654.57, -866.42, -1501.97, -1501.97, -442.71, 404.69, 404.69, -19.01, -230.86, -442.71, -19.01, 404.69, 616.54, 616.54, 404.69, 192.84, 404.69, 616.54, 616.54, 616.54, 616.54, 616.54, 616.54, 616.54, 616.54, 616.54, 616.54, 616.54, 404.69, 404.69, 616.54, 616.54, 616.54, 404.69, 404.69, 404.69, 404.69, 404.69, 404.69, 404.69, 404.69, 616.54, 616.54, 192.84, -19.01, 192.84, 192.84, 616.54, 616.54, 192.84, -230.86, -19.01, 192.84, 404.69, 404.69, 404.69, -19.01, -230.86, -230.86, -19.01, 404.69, 404.69, 192.84, -20.68, -364.31, -435.65, -67.41, 274.22, 416.89, 312.89, -9.63, -212.08, -132.72, -1.09, 11.47, 38.09, 57.19, 7.95, 75.27, 200.87, 238.55, 94.86, -61.37, -128.69, -173.91, -118.15, 3.93, 64.72, 30.56, -12.65, 22.02, 64.73, -32.74, -119.15, -174.91, -201.53, -41.28, 174.24, 210.41, 44.12, -159.34, -246.75, -191.49, 26.55, 302.35, 371.68, 131.54, -128.69, -215.11, -124.67, -12.14, 110.94, 183.29, 89.34, -93.52, -211.09, -283.42, -169.89, 45.63, 187.3, 190.81, 74.27, -90.01, -181.95, -108.1, 71.25, 195.84, 207.4, 102.4, -62.38, -161.85, -124.67, -39.77, -33.24, -67.9, -117.14, -147.78, -108.6, -6.62, 50.65, 137.06, 279.23, 336.01, 248.08, 131.54, -5.11, -124.67, -183.95, -113.12, -33.25, -75.44, -148.28, -206.06, -146.77, -13.65, 177.26, 391.77, 374.69, 123, -95.04, -208.07, -212.59, -89.51, 36.09, -20.18, -138.74, -156.33, -124.17, -99.06, -7.63, 90.35, 76.78, 68.24, 104.41, 148.11, 173.24, 220.96, 156.66, -55.85, -220.63, -206.56, -113.12, -29.72, 47.65, 12.48, -9.13, 58.19, 145.61, 176.75, 158.16, 133.04, 54.17, -47.3, 9.97, 52.17, 42.61, 90.85, 0.92, -168.38, -217.62, -209.58, -200.53, -183.45, -166.87, -100.56, -39.77, -20.68, -14.65, -55.35, -104.58, -75.44, -8.12, 142.09, 212.92, 163.69, 157.16, 146.61, 91.85, 106.92, 165.19, 192.33, 180.77, 177.76, 53.67, -31.23, -41.78, -83.48, -102.57, -121.66, -164.36, -210.58, -207.07, -189.48, -234.19, -199.53, -178.43, -242.23, -178.93, -19.68, 137.56, 273.21, 331.49, 311.39, 261.15, 199.36, 170.73, 150.62, 118.98, 54.17, -27.72, -88.01, -85.99, -119.15, -164.36, -165.86, -168.38, -138.74, -30.23, -24.7, -73.94, -34.24, 34.08, 84.81, 45.63, 43.62, 35.58, 3.43, -59.37, -66.9, -55.85, -82.47, -94.02, -63.89, -62.88, -59.87, 2.93, 62.21, 113.45, 189.82, 247.58, 302.85, 300.34, 237.04, 155.65, 70.75, 50.65, -40.27, -130.2, -133.72, -138.74, -211.58, -252.78, -205.05, -191.99, -147.28, -67.41, -25.2, 2.93, 3.94, -8.63, -41.78, 19.51, 62.71, 29.55, 58.19, 71.76, 96.88, 113.45, 102.4, 71.25, 38.6, 54.68, 51.66, 164.19, 172.74, 80.8, 18.5, -3.6, 30.05, 13.48, -24.19, -92.02, -124.68, -137.74, -105.59, -83.98, -93.02, -130.7, -103.57, -119.14, -118.14, -92.02, -45.3, 68.24, 109.44, 103.91, 101.9, 136.06, 76.28, 5.95, 79.29, 76.78, 33.58, 12.48, -3.1, -29.72, -45.8, -55.85, -55.35, -54.35, -56.85, -37.26, -68.91, -42.29, 31.07, 73.77, 67.23, 63.72, 62.21, 17, -19.17, 6.94, 17.5, 17.5, 24.53, 9.46, 50.15, 19.01, -67.9, -77.96, -94.02, -128.19, -128.69, -169.39, -141.25, -67.9, -18.67, 7.95, 81.8, 88.84, 90.84, 142.59, 178.76, 170.72, 83.31, 93.36, 59.2, 0.92, -14.65, -85.49, -95.03, -39.78, -3.6, 12.47, 15.49, -30.23, -110.6, -125.68, -109.61, -75.94, -76.44, -79.96, -61.38, -20.68, 36.59, 73.76, 68.74, 73.26, 56.69, 85.32, 161.18, 166.7, 154.14, 150.62, 120.48, 94.86, 81.8, 48.65, 69.24, 72.76, -21.69, -97.55, -105.58, -127.69, -127.69, -107.09, -163.86, -212.59, -262.33, -220.62, -137.23, -85.99, -50.82, 1.93, -4.61, 6.45, 53.17, 45.13, 49.15, 106.42, 148.11, 141.59, 97.88, 39.1, 11.97, -19.18, -8.63, 52.17, 51.66, 1.92, 34.08, 47.14, 55.68, 82.3, 70.25, 55.18, 32.06, -38.76, -16.66, -2.59, 9.96, 32.57, -62.88, -109.11, -101.06, -83.48, -40.78, 23.52, 48.15, 19.01, 1.42, -27.22, -54.85, -31.23, 9.97, -16.66, -42.79, 4.44, 58.69, 64.72, 83.31, 76.78, 12.97, -15.15, 19.01, 49.15, 75.78, 80.8, 28.05, 2.93, -14.15, -62.88, -48.82, -29.23, -81.47, -99.55, -59.36};
            double[] timeB = new[] { -488.89, -277.04, -277.04, -277.04, -277.04, -277.04, -277.04, -277.03, -65.19, 146.67, -1548.14, -3666.65, -2183.69, -700.74, -277.03, -488.89, -700.74, -1336.29, -1336.29, -277.03, 358.51, 570.37, 146.67, -65.18, -488.89, -277.03, 358.51, 782.22, 570.36, 358.51, 146.66, 358.51, 358.52, 570.36, 570.36, 570.36, 358.52, 358.52, 358.52, 570.36, 570.36, 570.36, 358.52, 146.67, 146.67, 358.52, 358.52, 358.52, 146.67, 358.51, 358.51, 146.67, 146.67, 146.67, 146.67, 358.51, 570.36, 358.52, -65.18, -65.19, -65.18, 146.66, 358.52, 570.36, 146.66, -277.04, -65.19, 146.66, 358.51, 358.51, 358.51, -65.19, -277.04, -65.18, 146.67, 358.51, 358.51, 358.52, -64.32, -391.87, -388.35, -141.69, 172.3, 399.87, 309.45, -58.29, -233.12, -127.62, 11.03, 97.95, 65.29, 13.55, -60.81, 55.25, 245.65, 217.01, 70.82, -90.95, -133.65, -104.01, -45.23, 18.57, 46.2, 19.08, 18.07, 73.84, 69.31, -71.36, -198.45, -147.71, -78.89, 12.54, 118.54, 145.67, -8.06, -195.44, -229.61, -147.21, 111.51, 411.43, 413.94, 138.14, -149.73, -290.39, -238.65, -33.68, 150.7, 165.77, 36.66, -89.44, -188.41, -258.24, -191.43, -6.55, 160.24, 250.67, 157.23, -57.79, -175.35, -84.92, 87.39, 261.72, 330.04, 185.86, -45.74, -144.71, -142.19, -109.53, -51.76, -33.68, -31.16, -113.56, -194.44, -97.98, 85.39, 173.3, 267.25, 272.27, 164.26, 78.36, 21.59, -65.83, -122.09, -132.14, -125.11, -116.56, -168.82, -207.5, -138.17, -29.65, 155.72, 319.49, 282.31, 147.18, -42.22, -176.35, -151.23, -88.43, -40.71, -75.88, -85.42, -82.41, -129.63, -97.98, -19.61, 52.73, 89.9, 79.36, 85.89, 111.51, 172.8, 209.98, 147.68, -24.13, -201.47, -227.6, -172.84, -50.76, 31.13, 55.24, 69.31, 20.07, 82.87, 182.85, 185.86, 130.6, 69.81, 58.26, -15.59, -28.15, 14.05, 10.03, -55.78, -104.52, -136.16, -215.54, -261.25, -242.67, -128.63, -10.06, 17.07, 20.58, -58.29, -126.11, -133.14, -37.2, 133.12, 163.25, 176.32, 216.01, 159.74, 107.99, 151.71, 217.52, 259.21, 241.63, 187.87, 167.78, 50.73, -29.15, -25.14, -68.34, -103.01, -111.54, -194.94, -276.82, -320.03, -293.9, -260.25, -221.07, -223.07, -234.63, -173.33, -31.16, 130.6, 249.67, 322.51, 336.57, 291.87, 261.22, 200.43, 126.08, 107.5, 85.89, -9.06, -70.35, -99.49, -140.69, -173.34, -161.28, -83.92, -54.78, -23.13, -5.04, -38.7, -51.26, 2.5, 56.75, 81.87, 71.32, 16.56, -60.31, -120.59, -152.74, -175.85, -163.79, -135.66, -104.51, -107.02, -39.71, 32.13, 64.79, 163.25, 214.5, 219.02, 226.05, 298.4, 298.4, 180.33, 117.53, 90.91, 5.51, -74.88, -135.66, -178.86, -177.36, -172.84, -214.03, -183.89, -119.58, -32.17, 15.56, -4.53, -55.28, -77.89, -52.76, -11.07, 23.09, 106.99, 135.63, 139.14, 95.94, 86.39, 93.42, 97.95, 113.02, 96.44, 89.4, 56.25, 50.72, 127.08, 104.48, 6.52, -45.23, -100, -188.41, -152.74, -80.9, -68.84, -61.31, -121.6, -199.96, -203.98, -183.39, -135.66, -131.64, -141.18, -58.8, 29.62, 110, 101.47, 119.04, 188.38, 186.36, 132.61, 99.45, 86.9, 41.68, 37.16, 87.9, 92.92, 77.34, 0.49, -45.73, -44.73, -79.39, -68.34, 2.49, -23.63, -20.11, -3.03, -24.13, 9.02, 68.81, 87.9, 51.23, 24.6, -48.24, -27.14, 70.31, 53.24, 45.19, 69.31, 8.52, -127.12, -161.28, -110.03, -141.19, -170.83, -112.05, -106.52, -65.83, 21.59, 100.96, 87.4, 97.44, 124.57, 157.22, 137.64, 72.83, 36.66, 16.06, -2.02, 2.49, 36.15, 23.09, -30.16, -68.34, -61.81, -39.71, -39.71, -30.16, -52.76, -121.59, -208.5, -161.78, -63.82, -59.3, -31.66, 44.69, 66.3, 0.98, -14.08, 31.13, 64.78, 86.4, 112.52, 148.18, 164.26, 155.72, 104.98, 34.14, 9.53, 29.12, 7.52, 27.61, 10.53, -60.3, -95.97, -132.15, -128.63, -132.64, -154.75, -227.59, -203.48, -108.03, -82.91, -22.12, 85.39, 120.55, 115.03, 128.59, 106.49, 69.81, 88.9, 128.59, 184.35, 203.44, 81.36, -22.63, -34.18, -36.69, -23.63, -4.04, 4, 0.48, -13.08, -31.66, 3, 54.75, 38.16, 16.06, -5.04, -12.08, -45.23, -43.22, -53.77, -101.5, -133.65, -143.7, -69.34, -29.16, 7.52, 40.17, 10.03, 17.56, 45.7, 43.19, 19.57, 60.77, 54.24, -2.53, 6.52, 25.61, 54.24, 73.33, 34.14, 9.53, 1.49, -16.59, -4.03, 21.08, 40.68, 59.27, -17.09, -56.79, -90.94, -76.88, -32.67, 7.01, -24.13, -72.86 };

            if (String.IsNullOrEmpty(folder))
            {
                bufferA = timeA;
                bufferB = timeB;
                return;
            }

            // Line one becomes buffer A and line two buffer B. Both are parsed by GetValues as
            // semicolon-separated numbers.
            var timeAFileStream = new FileStream(Path.Combine(folder, "TimeBuffer.csv"), FileMode.Open, FileAccess.Read);
            StreamReader tbSr = new StreamReader(timeAFileStream);
            var textTbA = tbSr.ReadLine();
            var textTbB = tbSr.ReadLine();

            bufferA = GetValues(textTbA);
            bufferB = GetValues(textTbB);
        }

        /// <summary>
        /// Checks CapellaClassicGetBandCorrelations on loaded data against six expected band
        /// correlations. The data is taken at 38.4 µs per sample with extended resolution, the last
        /// band spans 500–13000 Hz, and the start index is 130.
        /// </summary>
        private static void CorrelationTest()
        {
            double[] bufferA;
            double[] bufferB;
            string folder = @"C:\VMWare Image\DataShare\DataExport\Linear";
            
            LoadData(out bufferA, out bufferB, folder);

            int startIndex = 78;
            var extendFrequencyReslution = true;

            var bandEmissionStrengths = new double[6];
            var bandSnRatios = new double[6];
            startIndex = 130;
            var correlations = CapellaClassicGetBandCorrelations(bufferA, bufferB, 38.4, new[] { 500.0, 1500.0, 2500.0, 3500.0, 4500.0, 500.0 }, new[] { 1500.0, 2500.0, 3500.0, 4500.0, 5500.0, 13000.0 }, extendFrequencyReslution, 1.0, startIndex, bandEmissionStrengths, bandSnRatios);
            var correlationsCapellaClassic = new[] { 0.97, 0.972, 0.915, 0.790, 0.486, 0.92 };

            for (int i = 0; i < correlationsCapellaClassic.Length; i++)
            {
                // Each correlation must match its expected value to within ±0.001.
                Assert.IsTrue(IsApprxEqual(correlations[i], correlationsCapellaClassic[i], 0.001));
            }
        }

        /// <summary>
        /// Runs the spectrum analysis in cross-power mode on the embedded sample data, with start
        /// offset 78, correction factor 2 and no extension, then reads a signal line and a noise
        /// line from Spectra.csv.
        /// </summary>
        private static void CrossPowerTest()
        {
            double[] bufferA;
            double[] bufferB;
            string folder = null;
            LoadData(out bufferA, out bufferB, folder);

            double[] signal, noise;
            double frequencyResolution;

            TeOeaFftAnalysis(bufferA, bufferB, 38.4, 78, 2.0, out signal, out noise, out frequencyResolution, FrequencyResolutionExtension.NoExtension, true);

            var spSr = new StreamReader(new FileStream(Path.Combine(folder, "Spectra.csv"), FileMode.Open, FileAccess.Read));
            var textspSrSignal = spSr.ReadLine();
            var textspSrNoise = spSr.ReadLine();

            var capellaSignal = GetValues(textspSrSignal);
            var capellaNoise = GetValues(textspSrNoise);
        }

        /// <summary>
        /// True only for values strictly inside the open interval (−epsilon, epsilon).
        /// </summary>
        private static bool IsApprxZero(double d, double epsilon = 1e-10)
        {
            return d > -epsilon && d < epsilon;
        }
        
        private static bool IsApprxEqual(double d1, double d2, double epsilon = 1e-10)
        {
            return IsApprxZero(d1 - d2, epsilon);
        }

        /// <summary>
        /// Builds a 512-sample sine with a period of 12.8 samples, transforms it with a rectangular
        /// window, keeps only bins [fMin/freqResolution, fMax/freqResolution), transforms back, and
        /// returns the Pearson correlation with the original sine.
        /// </summary>
        private static double FftTest(double fMin, double fMax)
        {
            double[] data = new double[512];

            for (int i = 0; i < data.Length; i++)
                data[i] = 10 * Math.Sin(2 * Math.PI * i / (38.4 / 3));

            var fft = DspLib.FFTPow2TimeToFrequency(data, new DspLib.RectangularTimeWindow(data.Length), true);

            double freqResolution = 49.57170050761421;

            // Example: fMin 1500 and fMax 2500 give bins 30 and 50 after truncation.
            int lowerLim = (int)(fMin / freqResolution);
            int upperLim = (int)(fMax / freqResolution);

            for (int i = 0; i < lowerLim; i++)
                fft[i] = 0;

            for (int i = upperLim; i < fft.Length; i++)
                fft[i] = 0;

            var signal = DspLib.FFTPow2FrequencyToTime(fft, true);

            return GetCorrelation(data, signal, 0, data.Length);
        }

        /// <summary>
        /// Runs FftTest on four fixed bands and drops the returned correlations.
        /// </summary>
        private static void FftTest2(double fMin, double fMax)
        {
            FftTest(1500, 2500);
            FftTest(500, 1500);
            FftTest(2500, 3500);

            FftTest(1800, 2200);

        }
        /// <summary>
        /// Parses one semicolon-separated line with invariant culture, so "1.5;-2" becomes {1.5,
        /// −2}. An empty field, such as one left by a trailing semicolon, makes Double.Parse throw.
        /// </summary>
        private static double[] GetValues(string bufString)
        {
            var strArray = bufString.Split(';');
            var retVal = new double[strArray.Length];
            for (int i = 0; i < retVal.Length; i++)
            {
                retVal[i] = Double.Parse(strArray[i], System.Globalization.CultureInfo.InvariantCulture);
            }

            return retVal;
        }
    }
}
