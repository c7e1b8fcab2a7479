/*
 * Converts DP measurement data in both directions between the plugin's own types and the record
 * types of the DpCommon200_1 format. The ToNoah methods fill format objects that the caller
 * supplies, field by field. The FromNoah methods either fill a setup in place or build a new
 * DpPoint. Each direction hands enums, sub-points and near-bin arrays to private helpers. Levels
 * pass through ToDb10/FromDb10, while ratios, standard deviations and point time are stored as
 * shorts scaled by 100 or 10 and divided back on reading. The enum maps are not symmetric, so some
 * values change on a write and read.
 */
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpCommon;
using BriteMex.Data.Oae.DpCommon200_1;
using BriteMex.Plugin.Oae.Common.Types;
using System;
using System.Linq;

using TDpCommonMeasurementSetup = BriteMex.Data.Oae.DpCommon200_1.TDpCommonMeasurementSetup;
using DpPointResult = BriteMex.Plugin.Oae.Common.Types.DpPointResult;
using NoahDpPointResult = BriteMex.Data.Oae.DpCommon200_1.DpPointResult;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;

namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    static class DpCommonConverters
    {
        #region ToNoah conversion functions


        /// <summary>
        /// Overwrites every listed field of the caller's noahSetup and allocates nothing. Integer
        /// fields are narrowed with plain short casts, so values outside the short range wrap in an
        /// unchecked context.
        /// </summary>
        internal static void ToNoahDpCommonMeasurementSetup(DpMeasurementSetup setup,
               TDpCommonMeasurementSetup noahSetup)
        {
            noahSetup.DeviceSerialNo = setup.DeviceSerialNo;
            noahSetup.AbsoluteDpAmplitude = setup.AbsoluteDpAmplitude.ToDb10();
            noahSetup.Blocks = (short)setup.Blocks;
            noahSetup.MeasurementTitle = setup.Title;
            // The ratio is stored in hundredths and the cast truncates, so 1.22 is written as 122
            // and FromNoahDpCommonMeasurementSetup divides it back to 1.22.
            noahSetup.F2F1Ratio = (short)(setup.F2F1Ratio * 100);
            noahSetup.MaxLevelCorrection = setup.MaxLevelCorrection.ToDb10();
            noahSetup.NoiseRejectLevel = setup.NoiseRejectLevel.ToDb10();
            noahSetup.ResponseAutoStop = setup.ResponseAutoStop.ToTBool();
            noahSetup.ResponseDpIndex = (short)setup.ResponseDpIndex;
            noahSetup.SnRatio = setup.SNRatio.ToDb10();
            // Stored in tenths with truncation, so a deviation of 1.57 is written as 15 and reads
            // back as 1.5.
            noahSetup.SnRatioStdDev = (short)(setup.SNRatioStdDev * 10);
            // If the helper throws ArgumentOutOfRangeException here, the fields after this line
            // are left unwritten.
            noahSetup.StimulusCorrection = ToNoahStimmulusCorrection(setup.StimulusCorrection);
            noahSetup.Sweeps = (short)setup.Sweeps;
            noahSetup.SweepsPerBlock = (short)setup.SweepsPerBlock;

            noahSetup.Retry = (short)setup.Retry;
        }

        private static TStimulusCorrection ToNoahStimmulusCorrection
                                                  (StimulusCorrection stimulusCorrection)
        {
            switch (stimulusCorrection)
            {
                case StimulusCorrection.CouplerCorrected:
                    return TStimulusCorrection.NotCorrected;
                case StimulusCorrection.CavityCorrected:
                    return TStimulusCorrection.CavityCorrected;
                case StimulusCorrection.InSitu:
                    return TStimulusCorrection.InSitu;
                case StimulusCorrection.Chirp:
                    return TStimulusCorrection.Chirp;
                case StimulusCorrection.Peak:
                    // The options' default has no value in the format: it goes as undefined.
                    return TStimulusCorrection.Undefined;
                default:
                    // Any other value not listed, Unknown included, throws here, while reading
                    // back maps unknown values to Unknown.
                    throw new ArgumentOutOfRangeException();
            }
        }
        /// <summary>
        /// This mapping is not one-to-one: the stim-adjust field has no chirp, so Chirp is stored
        /// as sa_Unknown, and the stimulus correction cannot be recovered from this field.
        /// </summary>
        private static TStimAdjust ToNoahStimAdj(StimulusCorrection stimulusCorrection)
        {
            switch (stimulusCorrection)
            {
                case StimulusCorrection.CouplerCorrected:
                    return TStimAdjust.sa_Coupler;
                case StimulusCorrection.CavityCorrected:
                    return TStimAdjust.sa_VolumeCorrected;
                case StimulusCorrection.InSitu:
                    return TStimAdjust.sa_Insitu;
                case StimulusCorrection.Chirp:
                case StimulusCorrection.Unknown:
                case StimulusCorrection.Peak:
                    return TStimAdjust.sa_Unknown;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }
        /// <summary>
        /// Copies one point into the main record. The setup supplies the noise-reject level and the
        /// stim-adjust value, so every point written with the same setup gets the same values for
        /// those two fields.
        /// </summary>
        internal static void ToNoahDpPoint(DpPoint dpPoint,
                TDpPoint noahDpPoint, DpMeasurementSetup dpMeasurementSetup)
        {
            noahDpPoint.AccMeas = (short)(dpPoint.AcceptedSweeps);
            noahDpPoint.DP1Level = dpPoint[DpType.Dp1].Dp.ToDb10();
            noahDpPoint.DP1Noise = dpPoint[DpType.Dp1].Noise.ToDb10();
            noahDpPoint.DP2Level = dpPoint[DpType.Dp2].Dp.ToDb10();
            noahDpPoint.DP2Noise = dpPoint[DpType.Dp2].Noise.ToDb10();
            noahDpPoint.F1 = (short)dpPoint.F1;
            noahDpPoint.F1Level = dpPoint.F1Level.ToDb10();
            noahDpPoint.F2 = (short)dpPoint.F2;
            noahDpPoint.F2Level = dpPoint.F2Level.ToDb10();
            // MaxFreq is the end of the spectrum: start plus bins times resolution. For example, a
            // start of 500 with 256 bins at 15.625 gives 4500, and FromNoahfrequencySpectrum
            // recovers the resolution as (4500 - 500) / 256. Both ends are truncated to short, so
            // fractional frequencies are lost.
            noahDpPoint.MaxFreq = (short)(dpPoint.FrequencySpectrum.StartFrequency + dpPoint.FrequencySpectrum.NoOfBins * dpPoint.FrequencySpectrum.Resolution);
            noahDpPoint.MinFreq = (short)dpPoint.FrequencySpectrum.StartFrequency;
            noahDpPoint.NRLevel = dpMeasurementSetup.NoiseRejectLevel.ToDb10();
            noahDpPoint.RejMeas = (short)dpPoint.RejectedSweeps;
            // Assumes Samples holds at least NoOfBins entries. ValidSamples, set below, records
            // how many of them hold data.
            for (short i = 0; i < dpPoint.FrequencySpectrum.NoOfBins; i++)
            {
                noahDpPoint.Samples[i] = dpPoint.FrequencySpectrum.Amplitudes[i].ToDb10();
            }
            // The DP selection and the time window are fixed constants for every point, not taken
            // from the input.
            noahDpPoint.SelectDP = TSelectDp.sd_Frequency_2F1_F2;
            noahDpPoint.StimAdj = ToNoahStimAdj(dpMeasurementSetup.StimulusCorrection);
            noahDpPoint.TimeWindow = TTimeWindow.tw_UndefInt;
            noahDpPoint.ValidSamples = (short)dpPoint.FrequencySpectrum.NoOfBins;
        }
        /// <summary>
        /// Fills the extension record that carries the per-point values the main record lacks: the
        /// result, the stimulus corrections, the noise floor, the time and the sub-points.
        /// </summary>
        internal static void ToNoahDpPointExtension(DpPoint dpPoint, TDpPointEx noahDpPointExtension)
        {
            noahDpPointExtension.DpPointResult = ToNoahDpPointResult(dpPoint.DpPointResult);
            noahDpPointExtension.F1Correction = dpPoint.F1Correction.ToDb10();
            noahDpPointExtension.F2Correction = dpPoint.F2Correction.ToDb10();
            noahDpPointExtension.NoiseFloor = dpPoint.NoiseFloor.ToDb10();
            // Stored in hundredths, so 2.5 becomes 250. The reader maps -32767 to NaN instead of
            // dividing it.
            noahDpPointExtension.PointTime = (short)(dpPoint.PointTime * 100);

            ToNoahDpSubPoints(dpPoint.DpSubPoints, noahDpPointExtension.DpSubPoints);
        }

        /// <summary>
        /// Unlisted values fall back to Undefined instead of throwing, unlike the
        /// stimulus-correction map.
        /// </summary>
        private static NoahDpPointResult ToNoahDpPointResult(DpPointResult dpPointResult)
        {
            switch (dpPointResult)
            {
                case DpPointResult.Accepted:
                    return NoahDpPointResult.Accepted;
                case DpPointResult.Rejected:
                    return NoahDpPointResult.Rejected;
                case DpPointResult.Undefined:
                    return NoahDpPointResult.Undefined;
                case DpPointResult.Noisy:
                    return NoahDpPointResult.Noisy;
                default:
                    return NoahDpPointResult.Undefined;
            }
        }

        /// <summary>
        /// The length of the source array drives the loop, so the target must accept that many
        /// indices.
        /// </summary>
        private static void ToNoahDpSubPoints(DpSubPoint[] dpSubPoints, TDpSubPoint6 noahSubPoints)
        {
            for (int i = 0; i < dpSubPoints.Length; i++)
            {
                ToNoahDpSubPoint(dpSubPoints[i], (noahSubPoints[i]));
            }
        }

        /// <summary>
        /// NoiseStdDeviation uses the same tenths scaling as the setup's SNR deviation. Bin and
        /// Freq are truncated to short.
        /// </summary>
        private static void ToNoahDpSubPoint(DpSubPoint dpSubPoint, TDpSubPoint noahSubPoint)
        {
            noahSubPoint.Bin = (short)dpSubPoint.Bin;
            noahSubPoint.Dp = dpSubPoint.Dp.ToDb10();
            noahSubPoint.Freq = (short)dpSubPoint.Freq;
            ToNoahDpSubPointBins(dpSubPoint.NearBins,noahSubPoint.NearBins);
            noahSubPoint.Noise = dpSubPoint.Noise.ToDb10();
            noahSubPoint.NoiseStdDeviation = (short) (dpSubPoint.NoiseStdDeviation*10);
            noahSubPoint.Snr = dpSubPoint.Snr.ToDb10();
        }

        /// <summary>
        /// Like the sub-point loop, this iterates over the source length and writes each entry
        /// through the target's indexer.
        /// </summary>
        private static void ToNoahDpSubPointBins(double[] nearBins, NearBin14 noahNearBins)
        {
            for (int i = 0; i < nearBins.Length; i++)
            {
                noahNearBins[i] = nearBins[i].ToDb10();
            }
        }

        #endregion

        #region  FromNoah conversion functions

        internal static void FromNoahDpCommonMeasurementSetup(DpMeasurementSetup setup,
                       TDpCommonMeasurementSetup noahSetup)
        {


            setup.DeviceSerialNo = noahSetup.DeviceSerialNo;
            setup.AbsoluteDpAmplitude = noahSetup.AbsoluteDpAmplitude.FromDb10();
            setup.Blocks = noahSetup.Blocks;
            setup.Title = noahSetup.MeasurementTitle;
            setup.F2F1Ratio = noahSetup.F2F1Ratio.ToDouble()/100;
            setup.MaxLevelCorrection = noahSetup.MaxLevelCorrection.FromDb10();
            setup.NoiseRejectLevel = noahSetup.NoiseRejectLevel.FromDb10();
            setup.ResponseAutoStop = noahSetup.ResponseAutoStop.FromTBool();
            setup.ResponseDpIndex = noahSetup.ResponseDpIndex;
            setup.SNRatio = noahSetup.SnRatio.FromDb10();
            setup.SNRatioStdDev = noahSetup.SnRatioStdDev.ToDouble()/10;
            // Never throws: unrecognised stored values come back as Unknown.
            setup.StimulusCorrection = FromNoahStimmulusCorrection
                                                (noahSetup.StimulusCorrection);
            setup.Sweeps = noahSetup.Sweeps;
            setup.SweepsPerBlock = noahSetup.SweepsPerBlock;
            setup.Retry = (int)noahSetup.Retry;
        }
        /// <summary>
        /// Builds a new DpPoint from the main record and its extension. Sub-points are read before
        /// the other fields, and the code relies on a new DpPoint already holding a DpSubPoints
        /// array for them to be filled into.
        /// </summary>
        internal static DpPoint FromNoahDpPoint(TDpPoint noahDpPoint, TDpPointEx noahDpPointEx)
        {
     
            DpPoint dpPoint = new DpPoint()
            {
                AcceptedSweeps = noahDpPoint.AccMeas,
                DpPointResult = FromNoahDpPointResult(noahDpPointEx.DpPointResult),
            };

            FromNoahDpSubPoints(dpPoint, noahDpPoint, noahDpPointEx);
            dpPoint.F1 = noahDpPoint.F1;
            dpPoint.F1Correction = noahDpPointEx.F1Correction.FromDb10();
            dpPoint.F1Level = noahDpPoint.F1Level.FromDb10();
            dpPoint.F2 = noahDpPoint.F2;
            dpPoint.F2Correction = noahDpPointEx.F2Correction.FromDb10();
            dpPoint.F2Level = noahDpPoint.F2Level.FromDb10();
            dpPoint.FrequencySpectrum = FromNoahfrequencySpectrum(noahDpPoint);
            dpPoint.NoiseFloor = noahDpPointEx.NoiseFloor.FromDb10();
            // -32767 marks an absent time and becomes NaN. Any other value is divided back from
            // hundredths, so 250 gives 2.5.
            dpPoint.PointTime = noahDpPointEx.PointTime ==(short)(-32767)? double.NaN : noahDpPointEx.PointTime / 100.0;
            dpPoint.RejectedSweeps = noahDpPoint.RejMeas;
            
            return dpPoint;
        }

        /// <summary>
        /// Unknown and any unlisted value both read as Undefined, so they cannot be told apart
        /// after reading.
        /// </summary>
        private static DpPointResult FromNoahDpPointResult(NoahDpPointResult dpPointResult)
        {
            switch (dpPointResult)
            {
                case NoahDpPointResult.Unknown:
                case NoahDpPointResult.Undefined:
                    return DpPointResult.Undefined;
                case NoahDpPointResult.Accepted:
                    return DpPointResult.Accepted;
                case NoahDpPointResult.Rejected:
                    return DpPointResult.Rejected;
                case NoahDpPointResult.Noisy:
                    return DpPointResult.Noisy;
                default:
                    return DpPointResult.Undefined;  
            }
        }

        /// <summary>
        /// The number of sub-points comes from the new DpPoint, not from the record, so the
        /// extension must hold at least that many.
        /// </summary>
        private static void FromNoahDpSubPoints(DpPoint dpPoint, TDpPoint noahDpPoint,TDpPointEx noahDpPointEx)
        {
            for (int i = 0; i < dpPoint.DpSubPoints.Length; i++)
            {
                FromNoahDpSubPoint(dpPoint.DpSubPoints[i], noahDpPointEx.DpSubPoints[i]);
            }
            // These are assigned after the sub-point loop. Where the indexer resolves to the same
            // sub-points, the main record's DP levels and noise replace the values read from the
            // extension.
            dpPoint[DpType.Dp1].Dp = noahDpPoint.DP1Level.FromDb10();
            dpPoint[DpType.Dp1].Noise = noahDpPoint.DP1Noise.FromDb10();
            dpPoint[DpType.Dp2].Dp = noahDpPoint.DP2Level.FromDb10();
            dpPoint[DpType.Dp2].Noise = noahDpPoint.DP2Noise.FromDb10();
            // When a stored sub-point frequency reads as NaN, it is derived from the primaries.
            // DP1 is 2·F1 − F2, so F1 1000 and F2 1220 give 780; DP2 below is 2·F2 − F1, which
            // gives 1440.
            if (double.IsNaN(dpPoint.DpSubPoints[(int)DpType.Dp1].Freq))
            {
                dpPoint.DpSubPoints[(int)DpType.Dp1].Freq = 2*noahDpPoint.F1.ToDouble() - noahDpPoint.F2.ToDouble();
            }
            if (double.IsNaN(dpPoint.DpSubPoints[(int)DpType.Dp2].Freq))
            {
                dpPoint.DpSubPoints[(int)DpType.Dp2].Freq = 2*noahDpPoint.F2.ToDouble() - noahDpPoint.F1.ToDouble();
            }
        }

        /// <summary>
        /// Returns null when ValidSamples is negative or larger than the stored sample list, so
        /// callers can receive a point without a spectrum.
        /// </summary>
        private static FrequencySpectrum FromNoahfrequencySpectrum(TDpPoint noahDpPoint)
        {
            if (noahDpPoint.ValidSamples < 0 || noahDpPoint.ValidSamples > noahDpPoint.Samples.Count ) 
                 return null;
            FrequencySpectrum spectrum = new FrequencySpectrum();
            spectrum.Amplitudes = new double[noahDpPoint.ValidSamples];
            for (int i = 0; i < noahDpPoint.ValidSamples; i++)
            {
                spectrum.Amplitudes[i] = noahDpPoint.Samples[i].FromDb10();
            }
            spectrum.NoOfBins = noahDpPoint.ValidSamples;
            // Inverts the MaxFreq formula used when writing. With zero valid samples the division
            // is by 0.0, which yields infinity or NaN rather than an exception.
            spectrum.Resolution = (noahDpPoint.MaxFreq - noahDpPoint.MinFreq)
                                    /(double) noahDpPoint.ValidSamples;
            spectrum.StartFrequency = noahDpPoint.MinFreq;
            return spectrum;
        }

        /// <summary>
        /// Mirrors ToNoahDpSubPoint field by field, dividing the tenths-scaled noise deviation
        /// back.
        /// </summary>
        private static void FromNoahDpSubPoint(DpSubPoint dpSubPoint, TDpSubPoint noahSubPoint)
        {
            dpSubPoint.Bin = (int) noahSubPoint.Bin;
            dpSubPoint.Dp = noahSubPoint.Dp.FromDb10();
            dpSubPoint.Freq = noahSubPoint.Freq.ToDouble();
            FromNoahDpSubPointBins(dpSubPoint.NearBins, noahSubPoint.NearBins);
            dpSubPoint.Noise = noahSubPoint.Noise.FromDb10();
            dpSubPoint.NoiseStdDeviation = noahSubPoint.NoiseStdDeviation.ToDouble()/10;
            dpSubPoint.Snr = noahSubPoint.Snr.FromDb10();
        }

        /// <summary>
        /// The length of the target array decides how many near bins are read.
        /// </summary>
        private static void FromNoahDpSubPointBins(double[] nearBins,
                                                            NearBin14 noahNearBins)
        {
            for (int i = 0; i < nearBins.Length; i++)
            {
                nearBins[i] = noahNearBins[i].FromDb10();
            }
        }

        /// <summary>
        /// NotCorrected maps back to CouplerCorrected, pairing with the writer. Peak is written as
        /// Undefined, which is not listed here, so a Peak setup reads back as Unknown.
        /// </summary>
        private static StimulusCorrection FromNoahStimmulusCorrection
                                               (TStimulusCorrection stimulusCorrection)
        {
            switch (stimulusCorrection)
            {
                case TStimulusCorrection.NotCorrected:
                    return StimulusCorrection.CouplerCorrected;
                case TStimulusCorrection.CavityCorrected:
                    return StimulusCorrection.CavityCorrected;
                case TStimulusCorrection.InSitu:
                    return StimulusCorrection.InSitu;
                case TStimulusCorrection.Chirp:
                    return StimulusCorrection.Chirp;
                default:
                    // Unrecognised stored values become Unknown, and writing that value
                    // back throws.
                    return StimulusCorrection.Unknown;
            }
        }


        #endregion
    }
}
