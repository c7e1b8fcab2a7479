/*
 * Updates each ear's live record from its latest probe and reference analysis.
 * CalculateMeasurementData handles both ears and, for each one, refreshes the peak curves, the
 * percentile curves (FFT spectra only), the RMS level and the insertion gain. It then copies the
 * probe and reference spectra of the active resolution into the live measurement data. Working
 * curves sit in _data per ear, and results go to entry 0 of the Live list in storage, which the
 * percentile, RMS and insertion-gain steps index directly. measurementResolution decides whether
 * the 21-point or the 161-point objects are used throughout, and -32767 marks a missing level or
 * band.
 */
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic.DspLibrary;
using BriteMex.Plugin.Rem.Logic.SoundControl;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.GuiTools;
using BriteMex.Modules.FftCurve.Interface;
using static BriteMex.Modules.FftCurve.Interface.CurveType.CurveTypes;
using BriteMex.Plugin.Rem.DataTypes;
using System;

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    public partial class DeviceManager : BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager.DeviceManagerBase, IDeviceManager, ISoundPresenter
    {
        #region Measurement handling

        private void CalculateMeasurementData()
        {
            foreach (Ear ear in Types.EarValues)
            {
                CalculatePeakCurves(ear);

                // Percentiles are read only for FFT spectra; for any other spectrum type the live
                // Peak, PeakRef, FallingPeak and FallingPeakRef curves keep whatever they held
                // before.
                if (this.measurementSpectrumType == SpectrumType.FFT)
                {
                    CalculatePercentiles(ear);
                }

                CalculateRms(ear);

                CalculateInsertionGain(ear);

                // Any resolution other than R21 takes the 161-point sources. The copy length is
                // the destination cB length, so each source FftPoints array must hold at least
                // that many points or Array.Copy throws.
                if (this.measurementResolution == Resolution.R21)
                {
                    Array.Copy(_data[ear].probe21.FftPoints, storage[ear].Record.LiveMeasurementData[MicIndex.Probe].cB.FftPoints, storage[ear].Record.LiveMeasurementData[MicIndex.Probe].cB.Length);
                    Array.Copy(_data[ear].ref21.FftPoints, storage[ear].Record.LiveMeasurementData[MicIndex.Reference].cB.FftPoints, storage[ear].Record.LiveMeasurementData[MicIndex.Reference].cB.Length);
                }
                else
                {
                    Array.Copy(_data[ear].probe161.FftPoints, storage[ear].Record.LiveMeasurementData[MicIndex.Probe].cB.FftPoints, storage[ear].Record.LiveMeasurementData[MicIndex.Probe].cB.Length);
                    Array.Copy(_data[ear].ref161.FftPoints, storage[ear].Record.LiveMeasurementData[MicIndex.Reference].cB.FftPoints, storage[ear].Record.LiveMeasurementData[MicIndex.Reference].cB.Length);
                }
            }
        }

        /// <summary>
        /// Writes the insertion gain into Reig161 of the live entry (which a save copies) as the open-ear
        /// baseline subtracted from the measured SPL (Recd161).
        /// </summary>
        private void CalculateInsertionGain(Ear ear)
        {
            // Insertion gain is worked out only for 21-band data with a detected OEG mode. Any
            // other case leaves Reig161 as it was.
            if (!appliedOeg.Equals(TAppliedReur.NotDetected) && measurementResolution == Resolution.R21)
            {
                switch (appliedOeg.AppliedReur)
                {
                    // All of these modes subtract the applied OEG curve from Recd161, so they
                    // differ from each other only in how they were detected.
                    case TAppliedReur.RsrNoSupport:
                    case TAppliedReur.RsrSupportVersZero200:
                    case TAppliedReur.RsrSupportNoReurVersOne:
                    case TAppliedReur.RsrSupportEgEqualsZero:
                    case TAppliedReur.RsrSupportSgEqualsZero:
                    case TAppliedReur.RsrSupportProgSource:
                    case TAppliedReur.RsrSupportFlatEg:
                        {
                            // With no applied OEG curve, Reig161 is left unchanged.
                            if (appliedOEGCurve != null)
                            {
                                SubtractCurves.CalculateREIG(appliedOEGCurve, storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.Recd161],
                                    storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.Reig161]);
                            }
                            break;
                        }
                    // In this mode the first LeftEar entry's Recd161 is preferred as the baseline.
                    // The applied OEG curve is used only when that list is empty, and with
                    // neither, Reig161 keeps its earlier contents.
                    case TAppliedReur.RsrSupportAttenuationProgr:
                        {
                            if (storage[ear].Record[TestType.LeftEar].Count > 0)
                            {
                                SubtractCurves.CalculateREIG(storage[ear].Record[TestType.LeftEar][0].Measurement[StorageCurveType.Recd161],
                                storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.Recd161],
                                storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.Reig161]);
                            }
                            else if (appliedOEGCurve != null)
                            {
                                SubtractCurves.CalculateREIG(appliedOEGCurve, storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.Recd161],
                                    storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.Reig161]);
                            }
                            break;
                        }
                    // Modes not listed above leave Reig161 unchanged even when OEG was detected at
                    // 21 bands.
                    default:
                        break;
                }
            }
        }

        #region FFT curve methods

        /// <summary>
        /// Clears all four published peak references before recomputing. The resolution not in use,
        /// or an active one whose probe curve is not Valid, therefore ends up with null rather than
        /// a curve left over from an earlier pass.
        /// </summary>
        private void CalculatePeakCurves(Ear ear)
        {
            fftCurvePeakSpl[ear] = null;
            fftCurveFallingPeakSpl[ear] = null;

            FftCurvePeakSpl21[ear] = null;
            FftCurveFallingPeakSpl21[ear] = null;

            if (this.measurementResolution == Resolution.R161 && _data[ear].probe161.Valid)
            {
                // The current probe curve is handed to the resolution's peak calculator, and the
                // calculator's Peak and FallingPeak are then loaded into the per-ear curves
                // through InitializeCurve before those curves are published.
                _data[ear].peakCalculator161.NewAverageCurve(_data[ear].probe161);

                _data[ear].peak161.InitializeCurve(_data[ear].peakCalculator161.Peak);
                _data[ear].fallingPeak161.InitializeCurve(_data[ear].peakCalculator161.FallingPeak);

                fftCurvePeakSpl[ear] = _data[ear].peak161;
                fftCurveFallingPeakSpl[ear] = _data[ear].fallingPeak161;
            }

            if (this.measurementResolution == Resolution.R21 && _data[ear].probe21.Valid)
            {
                _data[ear].peakCalculator21.NewAverageCurve(_data[ear].probe21);

                _data[ear].peak21.InitializeCurve(_data[ear].peakCalculator21.Peak);
                _data[ear].fallingPeak21.InitializeCurve(_data[ear].peakCalculator21.FallingPeak);

                FftCurvePeakSpl21[ear] = _data[ear].peak21;
                FftCurveFallingPeakSpl21[ear] = _data[ear].fallingPeak21;
            }
        }

        /// <summary>
        /// When calculatePercentiles is false nothing is written, at either resolution. The
        /// 21-point and 161-point branches differ only in which statistics objects they read.
        /// </summary>
        private void CalculatePercentiles(Ear ear)
        {
            if (this.measurementResolution == Resolution.R21)
            {
                if (calculatePercentiles)
                {
                    // The 30 call fills Peak and the 99 call below fills FallingPeak in the first
                    // live entry, which every record holds.
                    _data[ear].statisticsProbe21.ReadPercentileStatistics(30, storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.Peak].cB);

                    if (useReferenceMicrophone)
                    {
                        _data[ear].statisticsRef21.ReadPercentileStatistics(30, (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.PeakRef].cB));
                    }
                    else
                    {
                        // Without the reference microphone the reference-side curves come from
                        // ReferenceSignalInfo instead: Percentile_70 for PeakRef here and
                        // Percentile_01 for FallingPeakRef below, each copied for the
                        // destination's length.
                        Array.Copy(ReferenceSignalInfo[ear].Percentile_70.cB.FftPoints, (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.PeakRef].cB.FftPoints), (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.PeakRef].cB).Length);
                    }

                    _data[ear].statisticsProbe21.ReadPercentileStatistics(99, storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.FallingPeak].cB);

                    if (useReferenceMicrophone)
                    {
                        _data[ear].statisticsRef21.ReadPercentileStatistics(99, (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.FallingPeakRef].cB));
                    }
                    else
                    {
                        Array.Copy(ReferenceSignalInfo[ear].Percentile_01.cB.FftPoints, (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.FallingPeakRef].cB.FftPoints), (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.FallingPeakRef].cB).Length);
                    }
                }
            }
            else
            {
                // Any resolution other than R21 reads the 161-point statistics, with the same 30
                // and 99 calls and the same reference-microphone fallback.
                if (calculatePercentiles)
                {
                    _data[ear].statisticsProbe161.ReadPercentileStatistics(30, storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.Peak].cB);
                    
                    if (useReferenceMicrophone)
                    {
                        _data[ear].statisticsRef161.ReadPercentileStatistics(30, (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.PeakRef].cB));
                    }
                    else
                    {
                        Array.Copy(ReferenceSignalInfo[ear].Percentile_70.cB.FftPoints, (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.PeakRef].cB.FftPoints), (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.PeakRef].cB).Length);
                    }

                    _data[ear].statisticsProbe161.ReadPercentileStatistics(99, storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.FallingPeak].cB);
                    
                    if (useReferenceMicrophone)
                    {
                        _data[ear].statisticsRef161.ReadPercentileStatistics(99, (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.FallingPeakRef].cB));
                    }
                    else
                    {
                        Array.Copy(ReferenceSignalInfo[ear].Percentile_01.cB.FftPoints, (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.FallingPeakRef].cB.FftPoints), (storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.FallingPeakRef].cB).Length);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// MeasuredLevel comes from _rms applied to the live Ltass curve together with the entry's
        /// ASS_Type.
        /// </summary>
        private void CalculateRms(Ear ear)
        {
            if (this.calculateRMS)
            {
                storage[ear].Record[TestType.Live][0].MeasuredLevel = _rms.GetValue(storage[ear].Record[TestType.Live][0].Measurement[StorageCurveType.Ltass],
                    storage[ear].Record[TestType.Live][0].ASS_Type);
            }
            else
            {
                // With calculateRMS off, the level is set to -32767, the same missing-value mark
                // the band calculations use, rather than keeping the previous reading.
                storage[ear].Record[TestType.Live][0].MeasuredLevel = -32767;
            }
        }

        /// <summary>
        /// Computes per-band gain for the 21-point data as probe minus reference, for both the
        /// current curves and the Ltass curves. No band is computed unless both current curves are
        /// Valid.
        /// </summary>
        private void CalculateR21ClosedGain(Ear ear)
        {
            if (_data[ear].ref21.Valid && _data[ear].probe21.Valid)
            {
                for (int channelCnt = 0; channelCnt < 21; channelCnt++)
                {
                    // A band missing on either side yields -32767 rather than a difference. For
                    // example, probe 850 and reference 600 give 250, but probe -32767 and
                    // reference 600 give -32767.
                    bool invalid = (_data[ear].probe21[channelCnt] == -32767 ||
                        _data[ear].ref21[channelCnt] == -32767);

                    _data[ear].gain21[channelCnt] =
                        invalid ? -32767 : _data[ear].probe21[channelCnt] - _data[ear].ref21[channelCnt];

                    // The flag is reused for the Ltass pair, which is judged on its own values, so
                    // a band can be valid in one gain curve and missing in the other.
                    invalid = _data[ear].ltassProbe21.cB[channelCnt] == -32767 ||
                        _data[ear].ltassRef21.cB[channelCnt] == -32767;

                    _data[ear].ltassGain21.cB[channelCnt] =
                        invalid ? -32767 : _data[ear].ltassProbe21.cB[channelCnt] - _data[ear].ltassRef21.cB[channelCnt];
                }
            }

            _data[ear].gain21.Valid = true;
        }

        #endregion

    }
}
