/*
 * Turns processor responses from the OAE device (log sweeps, DP sweeps, spontaneous and click
 * recordings) into the spectra, levels and counts that fill the result objects passed in. Each
 * Update method reads its response, halves the spectrum's bin count until a fixed number of bins
 * spans a target frequency range, converts Pascal values to dB SPL and writes the results into the
 * caller's object. The DP path works out distortion-product frequencies from F1 and F2 and marks
 * the bins of the primaries and products, so that noise estimates leave them out. Each sub-point
 * then gets a level, noise, SNR and spread. The class has no fields, and every helper works only
 * on its arguments.
 */
using NorsaVel.NumLib;
using NorsaVel.SignalProcessing;
using System;
using System.Linq;
using System.Numerics;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice
{
    public static class ResponseAnalyzer
    {
        /// <summary>
        /// Fills mr from a log-sweep response. initialCurve picks whether the new curves become the
        /// main spectra, with the live end curves blanked, or only replace the live end curves.
        /// hackForTEOAE selects the impulse scale factor.
        /// </summary>
        public static void UpdateMeatalResponse(MeatalResponse mr, LogSweepResponse ir, bool initialCurve, bool hackForTEOAE = false)
        {
            double frequencyResolution = ir.FrequencyResolution;
            double[] preFFT = ir.Fft_Pa;
            // Doubles the resolution until 256 bins span at least 8000 Hz, so it needs a positive
            // resolution to end. Example: 10 Hz gives 2560, then 20 Hz gives 5120, then 40 Hz
            // gives 10240 and the loop stops after two halvings.
            while ((256 * frequencyResolution) < 8000.0)
            {
                frequencyResolution *= 2;
                // Each halving merges bin pairs by RMS, so the array length and the resolution
                // stay in step.
                preFFT = ShrinkRms2_Pa(preFFT);
            }
            // The factor is MeasurementConstants.ProbeFit.HACK_FactorImpulseTEOAE when the flag is
            // set, otherwise 0.2.
            double hackFactorImpulse = hackForTEOAE ? MeasurementConstants.ProbeFit.HACK_FactorImpulseTEOAE : 0.2;
            // Scales each impulse sample by 1000 and the factor. The index argument is ignored,
            // and 128 is passed as the length.
            double[] timeSpectrum = ListUtils.MapFunctionTo(ir.Impulse_Pa, (i, v) => v * 1000 * hackFactorImpulse, 128);
            timeSpectrum = Resample.UpSampleZeroPadded2(timeSpectrum, ir.Samplerate);
            // Each reduced bin becomes dB SPL minus 55, with 256 passed as the length.
            double[] frequencySpectrum = ListUtils.MapFunctionTo(preFFT, (i, v) => (Functions.PaTo_dBSPL(v) + -55), 256);
            mr.EarCanalVolume = ir.Volume;
            mr.FrequencyResolution = frequencyResolution;
            mr.ProbeFitLevel = double.NaN;
            mr.ProbeFitStatus = MeasurementEvaluation.GetProbeFitStatus(ir);
            mr.StartFrequency = 0;
            mr.Stimuluslevel = 70.0;
            // Microseconds per point at twice the sample rate. Example: 48000 Hz gives 1e6 /
            // 96000, about 10.4 µs.
            mr.TimeResolution = 1e6 / (2 * ir.Samplerate);

            if (initialCurve)
            {
                mr.FrequencySpectrum = frequencySpectrum;
                mr.TimeSpectrum = timeSpectrum;
                // 1024 NaN entries leave the end-live curves with no values while an initial curve
                // is shown.
                mr.TimeSpectrumEndLive = GetArrayWithValues(1024, double.NaN);
                mr.FrequencySpectrumEndLive = GetArrayWithValues(1024, double.NaN);
            }
            else
            {
                mr.TimeSpectrumEndLive = timeSpectrum;
                mr.FrequencySpectrumEndLive = frequencySpectrum;
            }
        }

        /// <summary>
        /// Returns a new array of the given size with every entry set to value.
        /// </summary>
        public static double[] GetArrayWithValues(int size, double value)
        {
            double[] values = new double[size];
            ListUtils.SetValues(values, value);
            return values;
        }

        #region DP

        /// <summary>
        /// Fills dp with the sweep counts, primaries and level corrections from dpr. When an
        /// averaged spectrum exists, it also fills the noise floor, primary levels, six sub-points
        /// and a spectrum window centred between F1 and F2.
        /// </summary>
        internal static void UpdateDpPoint(DpOaeResponse dpr, DpPoint dp)
        {
            double f1 = dpr.Setup.F1;
            double f2 = dpr.Setup.F2;
            double dp2f = GetDpSubPointFrequency(DpType.F2F1, f1, f2);
            double dp1f = GetDpSubPointFrequency(DpType.F1F2, f1, f2);
            // Example: F1 = 1000 Hz and F2 = 1200 Hz give dp2f = 800 and dp1f = 1400, so fRange =
            // 720 Hz and fTan = 1200 Hz.
            double fRange = 1.2 * (dp1f - dp2f); // small to not get too close to F1/F2
            double fTan = 2.0 * (dp1f - dp2f); // large to allow total tangent
            // A point is Measuring once at least one sweep has been accepted.
            dp.DpPointStatus = dpr.NofAccepted > 0 ? DpPointStatus.Measuring : DpPointStatus.MeasuringNoSweeps;
            dp.PointTime = dpr.Time_s;
            dp.AcceptedSweeps = dpr.NofAccepted;
            dp.RejectedSweeps = dpr.NofRejected;
            dp.DpPointResult = DpPointResult.NoResult;
            dp.F1 = f1;
            dp.F2 = f2;
            dp.F1Correction = dpr.Setup.L1Correction_dB;
            dp.F2Correction = dpr.Setup.L2Correction_dB;
            // Without an averaged spectrum, only the status, counts and primaries above are
            // updated.
            if (dpr.Fft_Pa != null)
            {
                // The reduced copy is used only for display and the window, while noise, levels
                // and the DP values below read dpr.Fft_Pa at its raw resolution.
                double[] fft_Pa = dpr.Fft_Pa.Clone() as double[];
                double fftRes = dpr.FrequencyResolution;
                // Halves until 512 bins cover fRange. With fRange 720 Hz, a 1 Hz raw resolution
                // gives 512 < 720, so the spectrum is halved once to 2 Hz and 1024 bins.
                while ((512 * fftRes) < fRange)
                {
                    fft_Pa = ShrinkDpPeaked2_Pa(fft_Pa, f1, f2, fftRes);
                    fftRes *= 2;
                }
                // Geometric mean of F1 and F2, in reduced bins. Example: sqrt(1000 · 1200) ≈
                // 1095.4 Hz, which at 2 Hz is about 547.7 bins.
                double fCen = Math.Sqrt(f1 * f2) / fftRes;
                // Window width in bins, capped at 512. Example: 1200 / 2 = 600, which is capped to
                // 512.
                int TRangeBins = Math.Min(Functions.RoundToInt(fTan / fftRes, MidpointRounding.AwayFromZero), 512);
                // Window start, chosen so the window is centred on fCen. Example: 547.7 − 256 =
                // 291.7 rounds to 292, a start of 584 Hz.
                int binOffset = Functions.RoundToInt(fCen - 0.5 * TRangeBins, MidpointRounding.AwayFromZero);
                double noise_Pa;
                double sigma_Pa;
                AnalyzeDpTotalNoise(dpr.Fft_Pa, dpr.FrequencyResolution, f1, f2, out noise_Pa, out sigma_Pa);
                dp.DpSubPoints = ResponseAnalyzer.DpSubPoints(dpr.Fft_Pa, dpr.FrequencyResolution, fft_Pa, fftRes, binOffset, f1, f2);
                dp.NoiseFloor = Functions.PaTo_dBSPL(noise_Pa);
                // Passing w = 1 combines the nearest bin with one neighbour on each side.
                dp.F1Level = Functions.PaTo_dBSPL(ResponseAnalyzer.GetLevel_Pa(dpr.Fft_Pa, dpr.FrequencyResolution, f1, 1));
                dp.F2Level = Functions.PaTo_dBSPL(ResponseAnalyzer.GetLevel_Pa(dpr.Fft_Pa, dpr.FrequencyResolution, f2, 1));
                dp.FrequencySpectrum = GetFrequencySpectrum(fft_Pa, fftRes, binOffset, TRangeBins);
            }
        }

        #endregion

        #region SEFilter


        /// <summary>
        /// Builds 256-point signal and noise spectra from the same averaged spectrum. Signal merges
        /// bin pairs by peak and noise by RMS, and the time buffers are left as 1024 zeros.
        /// </summary>
        internal static void UpdateSeData(TeSeOaeData seData, Processors.SOAEResponse response)
        {
            double fAvRes = response.FrequencyResolution;
            seData.AcceptedSweeps = response.AcceptedCount;
            seData.RejectedSweeps = response.RejectedCount;
            // Both calls start from the same input resolution, so the second call writes the same
            // output resolution as the first.
            seData.SignalSpectrum = GetSOAESpectrumPeak_dB(response.AvgSpectrum_Pa, 256, response.FrequencyResolution, out fAvRes);
            seData.NoiseSpectrum = GetSOAESpectrumRMS_dB(response.AvgSpectrum_Pa, 256, response.FrequencyResolution, out fAvRes);
            Logging.Instance.WriteVerbose("UpdateSeData Frequecny Resolution [Hz] : " + response.FrequencyResolution.ToString("F1") + " to " + fAvRes.ToString("F1"));
            seData.FrequencyResolution = fAvRes;
            seData.Time = Functions.RoundToInt(response.Time_s, MidpointRounding.AwayFromZero);
            seData.TimeResolution = 1e6 / response.Samplerate;
            seData.BufferA = GetArrayWithValues(1024, 0.0);
            seData.BufferB = GetArrayWithValues(1024, 0.0);
        }
        #endregion

        #region SEFilter

        /// <summary>
        /// Builds smoothed signal and noise spectra and scaled time buffers for a click response.
        /// Sweep counts are reported times four.
        /// </summary>
        internal static void UpdateTeData(TeSeOaeData teData, TeOaeClickResponse response)
        {
            double fAvRes = response.FrequencyResolution;
            teData.AcceptedSweeps = response.AcceptedCount * 4;
            teData.RejectedSweeps = response.RejectedCount * 4;
            teData.SignalSpectrum = GetTeSpectrumRms_dB(SmoothSpectrumSquared(response.Signal_Pa), 256, response.FrequencyResolution, out fAvRes);
            teData.NoiseSpectrum = GetTeSpectrumRms_dB(SmoothSpectrumSquared(response.Noise_Pa), 256, response.FrequencyResolution, out fAvRes);
            Logging.Instance.WriteVerbose("UpdateTeData Frequency Resolution [Hz] : " + response.FrequencyResolution.ToString("F1") + " to " + fAvRes.ToString("F1"));
            teData.FrequencyResolution = fAvRes;
            teData.Time = Functions.RoundToInt(response.Time_s, MidpointRounding.AwayFromZero);
            teData.TimeResolution = 1e6 / response.Samplerate;
            teData.BufferA = GetTimeBuffer(response.BufferA_Pa, 1024);
            teData.BufferB = GetTimeBuffer(response.BufferB_Pa, 1024);
            // Clips noise bin by bin so that no noise value lies above the signal at that
            // frequency.
            for (int i = 0; i < teData.NoiseSpectrum.Length; i++)
            {
                if (teData.NoiseSpectrum[i] > teData.SignalSpectrum[i])
                    teData.NoiseSpectrum[i] = teData.SignalSpectrum[i];
            }
        }

        /// <summary>
        /// Smooths over five bins by a weighted sum of squared amplitudes, weighted 0.15, 0.2, 0.3,
        /// 0.2 and 0.15, then takes the square root. The weights add to 1.0, so a flat spectrum of
        /// 1 stays 1 away from the edges. Neighbours beyond the ends are read through SafeValue.
        /// </summary>
        private static double[] SmoothSpectrumSquared(double[] a)
        {
            int length = a.Length;
            double[] r = new double[length];
            double[] asquared = a.Select(d => d * d).ToArray();
            double[] weights = new double[] { 0.3, 0.2, 0.15 };
            for (int i = 0; i < length; i++)
            {
                double s = weights[0] * asquared[i];
                for (int j = 1; j < weights.Length; j++)
                    s += weights[j] * (ListUtils.SafeValue(asquared, i - j) + ListUtils.SafeValue(asquared, i + j));
                r[i] = Math.Sqrt(s);
            }
            return r;
        }

        /// <summary>
        /// Copies at most maxlength samples. Each is multiplied by 1e6 and by
        /// MeasurementConstants.TeOaeClick.HACK_TimeResponseWorkaround.
        /// </summary>
        private static double[] GetTimeBuffer(double[] buffer_Pa, int maxlength)
        {
            int length = Math.Min(buffer_Pa.Length, maxlength);
            var result = new double[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = buffer_Pa[i] * 1e6;
                result[i] *= MeasurementConstants.TeOaeClick.HACK_TimeResponseWorkaround;
            }
            return result;
        }

        #endregion

        #region SEFilter

        /// <summary>
        /// Halves by peak until length bins span 6000 Hz. Example: at 5 Hz, 1200, 600 and 300 are
        /// all above 256, so three halvings give 40 Hz with 150 bins spanning 6000 Hz.
        /// </summary>
        private static double[] GetSOAESpectrumPeak_dB(double[] fft, int length, double frequencyResolutionIn, out double frequencyResolutionOut)
        {
            double[] retval = fft.Clone() as double[];
            frequencyResolutionOut = frequencyResolutionIn;
            while ((6000 / frequencyResolutionOut) > length)
            {
                retval = ShrinkPeaked2_Pa(retval);
                frequencyResolutionOut *= 2;
            }
            return ListUtils.MapFunctionTo(retval, (i, d) => PaTo_dBSPL(d), length);
        }

        /// <summary>
        /// Maps a negative-infinity dB result to -1000.0, so the SOAE spectra hold only finite
        /// numbers for those bins.
        /// </summary>
        private static double PaTo_dBSPL(double d)
        {
            d = Functions.PaTo_dBSPL(d);
            if (double.IsNegativeInfinity(d))
                return -1000.0;
            return d;
        }
        /// <summary>
        /// Works the same way as the peak variant, but merges bin pairs by RMS, which suits a noise
        /// estimate.
        /// </summary>
        private static double[] GetSOAESpectrumRMS_dB(double[] fft, int length, double frequencyResolutionIn, out double frequencyResolutionOut)
        {
            double[] retval = fft.Clone() as double[];
            frequencyResolutionOut = frequencyResolutionIn;
            while ((6000 / frequencyResolutionOut) > length)
            {
                retval = ShrinkRms2_Pa(retval);
                frequencyResolutionOut *= 2;
            }
            return ListUtils.MapFunctionTo(retval, (i, d) => PaTo_dBSPL(d), length);
        }
        /// <summary>
        /// Calls Functions.PaTo_dBSPL directly rather than the local wrapper, so negative infinity
        /// is not replaced here.
        /// </summary>
        private static double[] GetTeSpectrumRms_dB(double[] fft, int length, double frequencyResolutionIn, out double frequencyResolutionOut)
        {
            double[] retval = fft.Clone() as double[];
            frequencyResolutionOut = frequencyResolutionIn;
            while ((6000 / frequencyResolutionOut) > length)
            {
                retval = ShrinkRms2_Pa(retval);
                frequencyResolutionOut *= 2;
            }
            return ListUtils.MapFunctionTo(retval, (i, d) => Functions.PaTo_dBSPL(d), length);
        }
        #endregion



        /// <summary>
        /// Halves the spectrum. A pair containing F1, F2 or one of their distortion-product bins
        /// keeps its larger value so the tone is not averaged down, and other pairs merge by RMS.
        /// An odd last bin is dropped.
        /// </summary>
        internal static double[] ShrinkDpPeaked2_Pa(double[] fft_Pa, double f1, double f2, double fftRes)
        {
            int k1 = Functions.FloorToInt(f1 / fftRes);
            int k2 = Functions.FloorToInt(f2 / fftRes);
            // k1 and k2 come from floor here, whereas AnalyzeDpNoise rounds, so a primary's bin
            // index can differ by one between the two.
            double[] retval = new double[fft_Pa.Length / 2];
            for (int i = 0; i < retval.Length; i++)
            {
                int k = 2 * i;
                if (IsDpSignal(k1, k2, k) || IsDpSignal(k1, k2, k + 1))
                {
                    retval[i] = Math.Max(fft_Pa[k], fft_Pa[k + 1]);
                }
                else
                    retval[i] = Math.Sqrt(0.5 * (Functions.Square(fft_Pa[k]) + Functions.Square(fft_Pa[k + 1])));
            }
            return retval;
        }
        /// <summary>
        /// Merges each bin pair by its larger value, e.g. 3 and 4 give 4. An odd last bin is
        /// dropped.
        /// </summary>
        private static double[] ShrinkPeaked2_Pa(double[] fft_Pa)
        {
            double[] retval = new double[fft_Pa.Length / 2];
            for (int i = 0; i < retval.Length; i++)
            {
                retval[i] = Math.Max(fft_Pa[2 * i], fft_Pa[2 * i + 1]);
            }
            return retval;
        }

        /// <summary>
        /// Merges each pair by RMS, keeping the mean power, e.g. 3 and 4 give sqrt(12.5) ≈ 3.54. An
        /// odd last bin is dropped.
        /// </summary>
        private static double[] ShrinkRms2_Pa(double[] fft_Pa)
        {
            double[] retval = new double[fft_Pa.Length / 2];
            for (int i = 0; i < retval.Length; i++)
            {
                retval[i] = Math.Sqrt(0.5 * (Functions.Square(fft_Pa[2 * i]) + Functions.Square(fft_Pa[2 * i + 1])));
            }
            return retval;
        }

        /// <summary>
        /// Copies numberOfBins bins starting at binOffset into dB SPL. Bins outside fft_Pa are read
        /// with SafeValue, with 0 passed as its third argument.
        /// </summary>
        public static FrequencySpectrum GetFrequencySpectrum(double[] fft_Pa, double frequencyResolution, int binOffset, int numberOfBins)
        {
            FrequencySpectrum fs = new FrequencySpectrum();
            fs.StartFrequency = frequencyResolution * binOffset;
            fs.NoOfBins = numberOfBins;
            fs.Resolution = frequencyResolution;
            fs.Amplitudes = new double[numberOfBins];
            for (int i = 0; i < numberOfBins; i++)
            {
                int k = i + binOffset;
                fs.Amplitudes[i] = NorsaVel.NumLib.Functions.PaTo_dBSPL(NorsaVel.NumLib.ListUtils.SafeValue(fft_Pa, k, 0));
            }
            return fs;
        }
        #region DP Calculations
        /// <summary>
        /// Returns a product frequency for each of the six types, or NaN for any other value.
        /// Example with 1000 and 1200 Hz: F2F1 = 800, F1F2 = 1400, F1F2f1 = 400, and both F2F1f1
        /// and F2F1f2 give 1800.
        /// </summary>
        public static double GetDpSubPointFrequency(DpType dptype, double f1, double f2)
        {
            switch (dptype)
            {
                case DpType.F2F1:
                    return 2.0 * f1 - 1.0 * f2;
                case DpType.F1F2:
                    return 2.0 * f2 - 1.0 * f1;
                case DpType.F2F1f1:
                    return 3.0 * f1 - f2;
                case DpType.F1F2f2:
                    return 3.0 * f2 - f1;
                case DpType.F1F2f1:
                    return 4.0 * f1 - 3.0 * f2;
                case DpType.F2F1f2:
                    return 4.0 * f2 - 3.0 * f1;
            }
            return double.NaN;
        }

        /// <summary>
        /// Applies the same primary and product formulas to bin indices. A bin counts as signal
        /// only if it equals one of those eight indices exactly.
        /// </summary>
        public static bool IsDpSignal(int k1, int k2, int k)
        {
            return k == k1 || k == k2 || k == (2 * k1 - k2) || k == (2 * k2 - k1) || k == (3 * k1 - k2) || k == (3 * k2 - k1) || k == (4 * k1 - 3 * k2) || k == (4 * k2 - 3 * k1);
        }

        /// <summary>
        /// The noise band widens the span between the two cubic products by 20 % on each side.
        /// Example: 800 to 1400 Hz gives size 120, so the band is 680 to 1520 Hz.
        /// </summary>
        public static void AnalyzeDpTotalNoise(double[] fft_Pa, double frequencyResolution, double f1, double f2, out double noise_Pa, out double sigma_Pa)
        {
            const double sP = 1.2;
            double dp2f = GetDpSubPointFrequency(DpType.F2F1, f1, f2);
            double dp1f = GetDpSubPointFrequency(DpType.F1F2, f1, f2);
            double size = (dp1f - dp2f) * (sP - 1.0);
            double fmin = dp2f - size;
            double fmax = dp1f + size;
            AnalyzeDpNoise(fft_Pa, frequencyResolution, f1, f2, fmin, fmax, out noise_Pa, out sigma_Pa);
        }
        /// <summary>
        /// The band around a single product reaches the wider of 10 % or 150 Hz on each side, and
        /// its low edge is kept at zero or above. Example at 800 Hz: from min(727.3, 650) = 650 up
        /// to max(880, 950) = 950 Hz.
        /// </summary>
        public static void AnalyzeDpSubNoise(double[] fft_Pa, double frequencyResolution, double f1, double f2, DpType dptype, out double noise_Pa, out double sigma_Pa)
        {
            const double sP = 0.1;
            double fdpi = GetDpSubPointFrequency(dptype, f1, f2);
            double fmin = Math.Max(Math.Min(fdpi / (1 + sP), fdpi - 150), 0.0);
            double fmax = Math.Max((1 + sP) * fdpi, fdpi + 150);
            AnalyzeDpNoise(fft_Pa, frequencyResolution, f1, f2, fmin, fmax, out noise_Pa, out sigma_Pa);
        }
        /// <summary>
        /// Clamps the band to valid indices and skips signal bins. noise_Pa is the RMS of the
        /// remaining bins, and sigma_Pa is the RMS of their deviation from noise_Pa. If every bin
        /// in the band is a signal bin, both are 0/0, which is NaN.
        /// </summary>
        public static void AnalyzeDpNoise(double[] fft_Pa, double frequencyResolution, double f1, double f2, double fRange0, double fRange1, out double noise_Pa, out double sigma_Pa)
        {
            int fromA = Math.Max(Math.Min(Functions.RoundToInt(fRange0 / frequencyResolution, MidpointRounding.AwayFromZero), fft_Pa.Length - 1), 0);
            int toA = Math.Max(Math.Min(Functions.RoundToInt(fRange1 / frequencyResolution, MidpointRounding.AwayFromZero), fft_Pa.Length - 1), 0);
            int k1 = Functions.RoundToInt(f1 / frequencyResolution, MidpointRounding.AwayFromZero);
            int k2 = Functions.RoundToInt(f2 / frequencyResolution, MidpointRounding.AwayFromZero);
            double noise_p2n = 0.0;
            int NoOfNS = 0;
            for (int k = fromA; k <= toA; k++)
            {
                if (!IsDpSignal(k1, k2, k))
                {
                    noise_p2n += NorsaVel.NumLib.Functions.Square(fft_Pa[k]);
                    NoOfNS++;
                }
            }
            noise_Pa = Math.Sqrt(noise_p2n / NoOfNS);
            // Second run
            double noise_p2s = 0.0;
            int NoOfSS = 0;
            for (int k = fromA; k <= toA; k++)
            {
                if (!IsDpSignal(k1, k2, k))
                {
                    noise_p2s += NorsaVel.NumLib.Functions.Square(fft_Pa[k] - noise_Pa);
                    NoOfSS++;
                }
            }
            sigma_Pa = Math.Sqrt(noise_p2s / NoOfSS);
        }

        #endregion

        /// <summary>
        /// Averages dB values in power terms over the inclusive bin range and converts the mean
        /// back to dB. There is no bounds check, so both rounded bins must lie inside the array.
        /// </summary>
        public static double RMS_dB(double[] rawfft_dB, double rawfftRes, double f0, double f1)
        {
            int fromFrequencyBin = NorsaVel.NumLib.Functions.RoundToInt(f0 / rawfftRes, MidpointRounding.AwayFromZero);
            int toFrequencyBin = NorsaVel.NumLib.Functions.RoundToInt(f1 / rawfftRes, MidpointRounding.AwayFromZero);
            double retval = 0;
            for (int i = fromFrequencyBin; i <= toFrequencyBin; i++)
            {
                retval += NorsaVel.NumLib.Functions.dBToAmpSq(rawfft_dB[i]);
            }
            return NorsaVel.NumLib.Functions.AmpSqTo_dB(retval / (toFrequencyBin - fromFrequencyBin + 1));
        }

        /// <summary>
        /// RMS of linear amplitudes over the inclusive range between the rounded bins of f0 and f1,
        /// with no bounds check.
        /// </summary>
        public static double RMS(double[] rawfft, double rawfftRes, double f0, double f1)
        {
            int fromFrequencyBin = NorsaVel.NumLib.Functions.RoundToInt(f0 / rawfftRes, MidpointRounding.AwayFromZero);
            int toFrequencyBin = NorsaVel.NumLib.Functions.RoundToInt(f1 / rawfftRes, MidpointRounding.AwayFromZero);
            double retval = 0;
            for (int i = fromFrequencyBin; i <= toFrequencyBin; i++)
            {
                retval += rawfft[i] * rawfft[i];
            }
            return Math.Sqrt(retval / (toFrequencyBin - fromFrequencyBin + 1));
        }

        /// <summary>
        /// Largest complex magnitude in the inclusive range. If the range is empty, the result is
        /// double.MinValue.
        /// </summary>
        public static double Peak(Complex[] rawfft, double rawfftRes, double f0, double f1)
        {
            int fromFrequencyBin = NorsaVel.NumLib.Functions.RoundToInt(f0 / rawfftRes, MidpointRounding.AwayFromZero);
            int toFrequencyBin = NorsaVel.NumLib.Functions.RoundToInt(f1 / rawfftRes, MidpointRounding.AwayFromZero);
            double retval = double.MinValue;
            for (int i = fromFrequencyBin; i <= toFrequencyBin; i++)
            {
                retval = (rawfft[i].Magnitude > retval) ? rawfft[i].Magnitude : retval;
            }
            return retval;
        }

        /// <summary>
        /// Builds six sub-points by casting 0 to 5 to DpType. Bin and NearBins refer to the reduced
        /// spectrum, while Dp, Noise and spread come from the raw spectrum.
        /// </summary>
        public static DpSubPoint[] DpSubPoints(double[] rawfft_Pa, double rawfftRes, double[] fft_Pa, double fftRes, int binOffset, double f1, double f2)
        {
            DpSubPoint[] retval = new DpSubPoint[6];
            for (int i = 0; i < retval.Length; i++)
            {
                DpType dptype = (DpType)i;
                double dptypef = GetDpSubPointFrequency(dptype, f1, f2);
                int dptypebin = NorsaVel.NumLib.Functions.RoundToInt(dptypef / fftRes, MidpointRounding.AwayFromZero);
                DpSubPoint sp = new DpSubPoint();
                // Subtracting binOffset makes Bin an index into the window that
                // GetFrequencySpectrum builds with the same offset.
                sp.Bin = dptypebin - binOffset;
                sp.Freq = dptypef;
                sp.NearBins = new double[14];
                // The 14 near bins run from seven below the product bin to six above it.
                int nearBinsOffset = dptypebin - 7;
                for (int k = 0; k < sp.NearBins.Length; k++)
                {
                    sp.NearBins[k] = NorsaVel.NumLib.Functions.PaTo_dBSPL(NorsaVel.NumLib.ListUtils.SafeValue(fft_Pa, k + nearBinsOffset));
                }
                double dnoise;
                double sigma;
                ResponseAnalyzer.AnalyzeDpSubNoise(rawfft_Pa, rawfftRes, f1, f2, dptype, out dnoise, out sigma);
                // Spread is expressed as the ratio (noise + sigma) / noise in dB, so sigma equal
                // to noise gives a ratio of 2.
                double sigma_dB = NorsaVel.NumLib.Functions.AmpTo_dB(1.0 + sigma / dnoise);
                int bP = NorsaVel.NumLib.Functions.RoundToInt(dptypef / rawfftRes, MidpointRounding.AwayFromZero);
                // The DP level is the single raw bin nearest the product frequency, read through
                // SafeValue.
                double dp_Pa = NorsaVel.NumLib.ListUtils.SafeValue(rawfft_Pa, bP);
                sp.Dp = NorsaVel.NumLib.Functions.PaTo_dBSPL(dp_Pa);
                sp.Noise = NorsaVel.NumLib.Functions.PaTo_dBSPL(dnoise);
                sp.Snr = sp.Dp - sp.Noise;
                sp.NoiseStdDeviation = sigma_dB;
                retval[i] = sp;
                // debug
                if (i == 0)
                {
                    // Logs the stats only for the first sub-point type.
                    Logging.Instance.WriteVerbose("Dp1SubPoint Stats(" + dptypef.ToString("F0") + "Hz : " + NorsaVel.NumLib.Functions.PaTo_dBSPL(dp_Pa).ToString("F1") + " dB; " + dnoise.ToString("E2") + " ; " + sigma.ToString("E2") + " = " + sp.NoiseStdDeviation.ToString("F1"));
                }
            }
            return retval;
        }

        /// <summary>
        /// Root of the summed squares over the nearest bin and w bins on each side, skipping any
        /// index outside the array. Example: 0.1, 0.2 and 0.2 give sqrt(0.09) = 0.3.
        /// </summary>
        public static double GetLevel_Pa(double[] fft_Pa, double frequencyResolution, double frequency, int w = 1)
        {
            int k = NorsaVel.NumLib.Functions.RoundToInt(frequency / frequencyResolution, MidpointRounding.AwayFromZero);
            double retval = 0.0;
            for (int dk = -w; dk <= w; dk++)
            {
                int kk = dk + k;
                if (kk >= 0 && kk < fft_Pa.Length)
                    retval += NorsaVel.NumLib.Functions.Square(fft_Pa[dk + k]);
            }
            return Math.Sqrt(retval);
        }

        /// <summary>
        /// Snaps f to the nearest multiple of the resolution. Math.Round without a mode rounds
        /// halves to even, so 1025 at 10 Hz gives 102.5, which rounds to 102, so 1020 Hz.
        /// </summary>
        public static double ClosestFrequency(this double f, double frequencyResolution)
        {
            return Math.Round(f / frequencyResolution, 0) * frequencyResolution;
        }
    }
}
